/*
 * Runs the game's 2D interface in two scenes. In the scene named "Main" it drives the in-game
 * buttons, the countdown, and the completion and out-of-energy dialogs; in any other scene it
 * drives the start menu; the options, achievement and ranking panels are shared by both. Start
 * looks up the scene objects, hides every panel and wires each button to a handler, choosing which
 * panels and buttons to use from the active scene's name. Handlers read and write the PlayerData
 * singleton and call the Main component for game actions. Dialogs open and close through ShowPanel
 * and HidePanel, which also pause and resume the time bar. Most animations are timed with
 * InvokeRepeating by method name and end themselves with CancelInvoke, and several start the next
 * stage when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// InitMainMenuBtn finds buttons through this component's own transform, while Start reaches the
/// same ButtonContainer through the object named "Canvas", so the component has to sit on the
/// object that is ButtonContainer's parent.
/// </summary>
public class UIEvent : MonoBehaviour {

    #region Variables
    /// <summary>
    /// Found on the object named "Hanoi" in Start. ShowPanel and HidePanel call its time bar
    /// methods in every scene, so that object must exist in the start menu scene as well as in the
    /// game scene.
    /// </summary>
    private Main MainScript;
    /// <summary>
    /// Camera controller taken from Camera.main. Only ReInit uses it, to rescale MaxY for the
    /// current level.
    /// </summary>
    private CameraControl CameraControlScript;

    #region UIContainerControl
    /// <summary>
    /// Parent of every dialog. ShowPanel turns it on and HidePanel turns it off around the one
    /// panel that is tracked as visible.
    /// </summary>
    private GameObject PanelContainer;
    private GameObject ButtonContainer;
    private GameObject PanelOptions;
    private GameObject PanelAchievement;
    private GameObject PanelBackToMenu;
    private GameObject PanelAccident;
    private GameObject PanelCountDown;
    private GameObject PanelCompletedDialog;
    private GameObject PanelResetGame;
    private GameObject PanelExitGame;
    private GameObject PanelNewGame;
    private GameObject PanelCnmb;
    private GameObject PanelDonate;
    private GameObject PanelRanking;

    /// <summary>
    /// Shown by Event_ShowSceneLoader while the Loader coroutine loads another scene.
    /// </summary>
    private GameObject PanelSceneLoader;

    /// <summary>
    /// The dialog that ShowPanel opened last, and the one HidePanel closes. Only one is tracked, so
    /// opening a second dialog without calling HidePanel leaves the first one active but no longer
    /// tracked.
    /// </summary>
    private GameObject CurrentVisablePanel;
    /// <summary>
    /// Set by every plain close in HidePanel. It is read only when a back-to-menu dialog is
    /// cancelled, so that the accident dialog can be reopened.
    /// </summary>
    private GameObject PreviousPanel;

    private Image BtnRoll;
    private GameObject StepCounter;
    private Image TitleAccident;
    private Image TitleCompletedDialog;
    private GameObject Achievement_MaxCombo;
    private GameObject Achievement_PerfectCompleted;
    private GameObject Achievement_MoveTimes;
    private GameObject Achievement_UnlockTimes;
    private GameObject Achievement_WasteStep;
    private GameObject Achievement_WasteTime;

    private AudioSource Audio_ShowPanel;
    private AudioSource Audio_ButtonClick;
    private AudioSource Audio_ButtonOver;
    private AudioSource Audio_CounterDown;
    private AudioSource Audio_CounterDownOver;
    private AudioSource Audio_Warning;
    private AudioSource Audio_Counter;

    /// <summary>
    /// Filled from the PlayerData enums when the options panel opens. Only their Length is used, as
    /// the wrap-around bound of the language, difficulty and disk-info selectors.
    /// </summary>
    private Array languageTypeArray;
    private Array difficultyTypeArray;
    private Array diskInfoTypeArray;
	/// <summary>
	/// The ranking category shown in front. It starts at Level, the enum's default, and
	/// SwitchRankType cycles it Level, MoveTimes, Time, then back to Level.
	/// </summary>
	private enum RankType
	{
		Level,
		MoveTimes,
		Time
	};
    /// <summary>
    /// Captured when the options panel opens. Event_OnClick_Options_Ok compares the level and
    /// difficulty with the edited values to decide whether to rebuild the level. InitMainMenu
    /// compares the language to decide whether to reload the menu sprites; before options are first
    /// opened, that value is 0.
    /// </summary>
    private int originalOptionsLevel;
    private int originalOptionsLanguage;
    private int originalOptionsDifficulty;
    private int originalOptionsDiskInfo;
    /// <summary>
    /// Working copies changed by the options controls. Apart from disk info, none of them reaches
    /// PlayerData until OK is pressed; Cancel simply closes the panel.
    /// </summary>
    private float optionsSoundVolume;
    private float optionsMusicVolume;
    private int optionsLevel;
    private int optionsDifficulty;
    private int optionsDiskInfo;
    private int optionsLanguage;
    private RankType CurrentRankType;
    /// <summary>
    /// Set just before leaving for the start scene. Cleared when a cancelled back-to-menu dialog
    /// returns to the accident dialog.
    /// </summary>
    [HideInInspector]
    public bool BackMainMenuing;
    #endregion

    #region CompletedDialog Animation Variables
    /// <summary>
    /// Seconds left in the pre-game countdown. PrepareCountDown runs it down to -1; after that,
    /// ShowCountDownPanel does nothing until the value is set above zero again.
    /// </summary>
    [HideInInspector]
    public int PrepareCountDownNumber = 3;
    /// <summary>
    /// The values the six achievement bars show while counting up. Each one is reset to 0 when its
    /// animation ends, so the next opening counts from zero again.
    /// </summary>
    private int maxComboAnimationCounter;
    private int perfectCompletedAnimationCounter;
    private int moveTimesAnimationCounter;
    private int unlockTimesAnimationCounter;
    private int wasteStepAnimationCounter;
    private int wasteTimeAnimationCounter;
    /// <summary>
    /// Set by ShowCompletedDialogPanel from the step count. It decides the size of the random style
    /// rewards in the three chained reward stages.
    /// </summary>
    private bool isPerfect;
    /// <summary>
    /// The step number shown by the completion counter while it runs up to the level's ElapsedStep.
    /// </summary>
    private int animationElapsedStep;
    /// <summary>
    /// Shared time value of the three chained reward animations. Each stage puts it back to 0 when
    /// it ends, so the next stage starts its curves from the beginning.
    /// </summary>
    private float animationStyleTimeCount;
    #endregion

    #region ClearData
    /// <summary>
    /// Counts calls to ClearData. The data is wiped only on the fourth call.
    /// </summary>
    private int clearDataCount;
    #endregion

    #region TipStyleAnimation Variables 
    /// <summary>
    /// Shared by the three tip pulse animations. Each tick of any of them advances it, and each of
    /// them resets it to 0 when it finishes.
    /// </summary>
    private float animationTipTimeCount;
    #endregion

    #region MainMenu Variables
    private Image SoundVolumeImage;
    private Image MusicVolumeImage;
    private Text LevelText;
    private Image LanguageTypeImage;
    private Image LevelLockedImage;
    private Image DifficultyLockedImage;
    private Image DifficultyTypeImage;
    private Image DiskInfoTypeImage;

    #endregion

    #endregion

    #region Properties
    /// <summary>
    /// Turns the language index into the suffix used in sprite paths: 0 gives "Eng", 1 gives "Chs",
    /// and any other value falls back to "Eng". It reads optionsLanguage, which InitMainMenu and
    /// the options panel copy from PlayerData.Language and the language selector changes.
    /// </summary>
    private string LanguageType
    {
        get
        {
            string result = "Eng";

            switch (optionsLanguage)
            {
                case 0:
                    result = "Eng";
                    break;
                case 1:
                    result = "Chs";
                    break;
                default:
                    break;
            }

            return result;
        }
    }
    #endregion

    #region StartMethod
    // Use this for initialization
    void Start()
    {
        // GameObject.Find returns null when no object has the name, and the next call would then
        // throw, so both "Hanoi" and "Canvas" must be present in any scene that uses this
        // component.
        MainScript = GameObject.Find("Hanoi").GetComponent<Main>();
        CameraControlScript = Camera.main.GetComponent<CameraControl>();
        GameObject Canvas = GameObject.Find("Canvas");
        ButtonContainer = Canvas.transform.Find("ButtonContainer").gameObject;
        PanelContainer = Canvas.transform.Find("PanelContainer").gameObject;
        PanelContainer.SetActive(false);

        // The order matters. InitMainMenu runs before any options are opened, while
        // originalOptionsLanguage is still 0, so the menu button sprites are reloaded here only
        // when the saved language is not 0.
        InitMainMenu();
        PanelInit();

        //btn event binding
        BtnBindEvent();
        AudioInit();
    }

    /// <summary>
    /// The countdown and warning sounds are fetched only in the "Main" scene. In other scenes those
    /// fields stay null, so PrepareCountDown and PlayWarning may only run in the game scene. The
    /// counter, panel and button sounds are fetched in every scene.
    /// </summary>
    private void AudioInit()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            Audio_CounterDown = Audios.Instance.GetAudio(Audios.Name.CounterDown.ToString());
            Audio_CounterDownOver = Audios.Instance.GetAudio(Audios.Name.CounterDownOver.ToString());
            Audio_Warning = Audios.Instance.GetAudio(Audios.Name.Warning.ToString(), true, true);
        }
        Audio_Counter = Audios.Instance.GetAudio(Audios.Name.Counter.ToString(), true, true);
        Audio_ShowPanel = Audios.Instance.GetAudio(Audios.Name.ShowPanel.ToString());
        Audio_ButtonClick = Audios.Instance.GetAudio(Audios.Name.ButtonClick.ToString());
        Audio_ButtonOver = Audios.Instance.GetAudio(Audios.Name.ButtonOver.ToString());
    }

    /// <summary>
    /// Each button is found by its path under one of the two containers and given a listener. The
    /// paths must match the scene hierarchy exactly: Transform.Find returns null for a wrong path,
    /// and the following GetComponent call then throws. Listeners are added rather than replaced,
    /// so binding twice would run every handler twice per click.
    /// </summary>
    private void BtnBindEvent()
    {
        //bind selected element onclick event
        Button btn;

        // Game scene bindings: the HUD buttons, the completion and accident dialogs, and the
        // back-to-menu and reset confirm dialogs. The accident dialog's back button goes straight
        // to Event_OnClick_BackMainMenu_Ok without asking for confirmation.
        if (SceneManager.GetActiveScene().name == "Main")
        {
            btn = ButtonContainer.transform.Find("Options/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowOptions);
            btn = ButtonContainer.transform.Find("Achievement/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowAchievement);
            btn = ButtonContainer.transform.Find("Ranking/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowRanking);
            btn = ButtonContainer.transform.Find("Roll/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_Roll);
            btn = ButtonContainer.transform.Find("BackMainMenu/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowBackMainMenu);
            btn = ButtonContainer.transform.Find("ResetGame/Button").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowResetGame);

            btn = PanelContainer.transform.Find("CompletedDialog/ReChallengeBtn").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ReChallenge);
            btn = PanelContainer.transform.Find("CompletedDialog/NextChallengeBtn").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_NextChallenge);

            btn = PanelContainer.transform.Find("Accident/ReChallengeBtn").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ReChallenge);
            btn = PanelContainer.transform.Find("Accident/BackToMenuBtn").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_BackMainMenu_Ok);

            btn = PanelContainer.transform.Find("BackToMenu/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_BackMainMenu_Ok(); });
            btn = PanelContainer.transform.Find("BackToMenu/Btn_Cancel").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_Cancel(); });

            btn = PanelContainer.transform.Find("ResetGame/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(() => { Event_OnClick_ResetGame_Ok(); });
            btn = PanelContainer.transform.Find("ResetGame/Btn_Cancel").GetComponent<Button>();
            btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

            btn = ButtonContainer.transform.Find("Forzen/Button").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_ForzenEnergy(); });
            // Sets the starting interactable state and the count label of the Forzen button from
            // PlayerData.ForzenBall. The bool it returns is not needed here. The Recover button is
            // set up the same way just below.
            ForzenButtonIsActive();

            btn = ButtonContainer.transform.Find("Recover/Button").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_RecoverEnergy(); });
            RecoverButtonIsActive();

            btn = ButtonContainer.transform.Find("StyleColor/Button").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_RandomStyleColor(); });
            btn = ButtonContainer.transform.Find("StyleDisk/Button").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_RandomStyleDisk(); });
            btn = ButtonContainer.transform.Find("StyleMountain/Button").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_RandomStyleMountain(); });
        }
        else
        {
            // Start menu bindings for every scene other than "Main". Start, Continue and the
            // new-game dialog can each end in a scene load; the other buttons open dialogs.
            btn = ButtonContainer.transform.Find("Start").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_StartGame);
            btn = ButtonContainer.transform.Find("Continue").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_Continue);
            btn = ButtonContainer.transform.Find("Achievement").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowAchievement);
            btn = ButtonContainer.transform.Find("Ranking").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_Ranking);
            btn = ButtonContainer.transform.Find("Options").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowOptions);
            btn = ButtonContainer.transform.Find("Exit").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowExitConfirm);
            btn = ButtonContainer.transform.Find("CNMB").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ShowCnmb);
            btn = ButtonContainer.transform.Find("Donate/BtnDonate").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_Donate);

            btn = PanelContainer.transform.Find("Cnmb/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

            btn = PanelContainer.transform.Find("Donate/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

            btn = PanelContainer.transform.Find("NewGame/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_NewGame_Ok);
            btn = PanelContainer.transform.Find("NewGame/Btn_Cancel").GetComponent<Button>();
            btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

            btn = PanelContainer.transform.Find("ExitConfirm/Btn_Ok").GetComponent<Button>();
            btn.onClick.AddListener(Event_OnClick_ExitGame_Ok);
            btn = PanelContainer.transform.Find("ExitConfirm/Btn_Cancel").GetComponent<Button>();
            btn.onClick.AddListener(()=> { Event_OnClick_Cancel(); });
        }

        // Bindings shared by both scenes. The volume arrows step by 0.1 and rely on the bar image
        // to keep the value in 0..1. The other arrows step the index by one, wrapping for
        // language, difficulty and disk info and clamping for the level.
        btn = PanelContainer.transform.Find("Options/ItemSound/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_SoundVolume(-0.1f); });
        btn = PanelContainer.transform.Find("Options/ItemSound/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_SoundVolume(0.1f); });

        btn = PanelContainer.transform.Find("Options/ItemMusic/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_MusicVolume(-0.1f); });
        btn = PanelContainer.transform.Find("Options/ItemMusic/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_MusicVolume(0.1f); });

        btn = PanelContainer.transform.Find("Options/ItemLanguage/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Language(-1); });
        btn = PanelContainer.transform.Find("Options/ItemLanguage/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Language(1); });

        btn = PanelContainer.transform.Find("Options/ItemLevel/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Level(-1); });
        btn = PanelContainer.transform.Find("Options/ItemLevel/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Level(1); });

        btn = PanelContainer.transform.Find("Options/ItemDifficulty/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Difficulty(-1); });
        btn = PanelContainer.transform.Find("Options/ItemDifficulty/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Difficulty(1); });

        btn = PanelContainer.transform.Find("Options/ItemDiskInfo/BtnLeft").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_DiskInfo(-1); });
        btn = PanelContainer.transform.Find("Options/ItemDiskInfo/BtnRight").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_DiskInfo(1); });

        btn = PanelContainer.transform.Find("Options/Btn_Ok").GetComponent<Button>();
        btn.onClick.AddListener(Event_OnClick_Options_Ok);
        btn = PanelContainer.transform.Find("Options/Btn_Cancel").GetComponent<Button>();
        btn.onClick.AddListener(()=> { Event_OnClick_Cancel(); });

        btn = PanelContainer.transform.Find("Achievement/Btn_Cancel").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

        btn = PanelContainer.transform.Find("Ranking/Btn_Cancel").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_Cancel(); });

        // Btn_Rank only logs. The three category buttons share one handler, so a click on any of
        // them moves the category cycle one step on, whichever button was clicked.
        btn = PanelContainer.transform.Find("Ranking/Btn_Rank").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_GetRankSort(); });
        btn = PanelContainer.transform.Find("Ranking/Btn_Level").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_GetRankData(); });
        btn = PanelContainer.transform.Find("Ranking/Btn_Time").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_GetRankData(); });
        btn = PanelContainer.transform.Find("Ranking/Btn_MoveTimes").GetComponent<Button>();
        btn.onClick.AddListener(() => { Event_OnClick_GetRankData(); });
    }

    /// <summary>
    /// Finds each dialog under PanelContainer and hides it. Panels that belong to the other scene
    /// stay null, so their show handlers must only be reached in their own scene. Ranking,
    /// Achievement, Options and SceneLoader are set up in both scenes.
    /// </summary>
    private void PanelInit()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            PanelBackToMenu = PanelContainer.transform.Find("BackToMenu").gameObject;
            PanelBackToMenu.SetActive(false);

            PanelResetGame = PanelContainer.transform.Find("ResetGame").gameObject;
            PanelResetGame.SetActive(false);

            PanelAccident = PanelContainer.transform.Find("Accident").gameObject;
            PanelAccident.SetActive(false);

            PanelCountDown = PanelContainer.transform.Find("CountDown").gameObject;
            PanelCountDown.SetActive(false);

            PanelCompletedDialog = PanelContainer.transform.Find("CompletedDialog").gameObject;
            PanelCompletedDialog.SetActive(false);
        }
        else
        {
            PanelExitGame = PanelContainer.transform.Find("ExitConfirm").gameObject;
            PanelExitGame.SetActive(false);

            PanelNewGame = PanelContainer.transform.Find("NewGame").gameObject;
            PanelNewGame.SetActive(false);

            PanelCnmb = PanelContainer.transform.Find("Cnmb").gameObject;
            PanelCnmb.SetActive(false);

            PanelDonate = PanelContainer.transform.Find("Donate").gameObject;
            PanelDonate.SetActive(false);
        }

        PanelRanking = PanelContainer.transform.Find("Ranking").gameObject;
        PanelRanking.SetActive(false);

        PanelAchievement = PanelContainer.transform.Find("Achievement").gameObject;
        PanelAchievement.SetActive(false);
        PanelOptions = PanelContainer.transform.Find("Options").gameObject;
        PanelOptions.SetActive(false);

        PanelSceneLoader = PanelContainer.transform.Find("SceneLoader").gameObject;
        PanelSceneLoader.SetActive(false);
    }
    #endregion

    #region EventHandels
    /// <summary>
    /// Spends one Forzen ball and marks energy as frozen for 60 seconds, swapping the energy bar
    /// sprite until UnForzen restores it. A click while energy is already frozen returns at once,
    /// so no ball is spent. The cooldown overlay starts only if at least one ball is left; when the
    /// last ball is spent, ForzenButtonIsActive disables the button instead.
    /// </summary>
    public void Event_OnClick_ForzenEnergy()
    {
        if (PlayerData.Instance.EnergyForzen)
        {
            return;
        }

        PlayerData.Instance.ForzenBall--;

        Image image = ButtonContainer.transform.Find("Energy/Value").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_Btn_Roll_Energy_Forzen", typeof(Sprite)) as Sprite;

        MainScript.Audio_Forzen.volume = PlayerData.Instance.SoundVolume;
        MainScript.Audio_Forzen.Play();

        PlayerData.Instance.EnergyForzen = true;
        // The timed call is made by name, so renaming UnForzen would silently stop the frozen
        // state from ever ending.
        Invoke("UnForzen", 60f);

        //add forzen cooldown
        if (ForzenButtonIsActive())
        {
            Image cooldown = ButtonContainer.transform.Find("Forzen/CoolDown").GetComponent<Image>();
            cooldown.gameObject.SetActive(true);
            cooldown.fillAmount = 1;
            // ForzenCoolDown takes 1/6000 off the fill on each call. At the nominal 0.02 s
            // interval that empties a full overlay in 6000 × 0.02 = 120 s.
            InvokeRepeating("ForzenCoolDown", 0, 0.02f); //0.02*60=1.2
        }
    }

    /// <summary>
    /// Updates the Forzen button from the stored ball count: it is interactable only with at least
    /// one ball, and its label shows the count. Returns the same test so that callers can decide
    /// whether to start a cooldown.
    /// </summary>
    public bool ForzenButtonIsActive()
    {
        Button forzenButton = ButtonContainer.transform.Find("Forzen/Button").GetComponent<Button>();
        forzenButton.interactable = PlayerData.Instance.ForzenBall > 0;
        Text forzenText = ButtonContainer.transform.Find("Forzen/Text").GetComponent<Text>();
        forzenText.text = PlayerData.Instance.ForzenBall.ToString();

        return PlayerData.Instance.ForzenBall > 0;
    }

    /// <summary>
    /// Clears the frozen flag and puts back the normal energy sprite. CancelInvoke drops any
    /// pending timed call, so an early call does not leave a second one still scheduled.
    /// </summary>
    public void UnForzen()
    {
        PlayerData.Instance.EnergyForzen = false;

        Image image = ButtonContainer.transform.Find("Energy/Value").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_Btn_Roll_Energy", typeof(Sprite)) as Sprite;

        CancelInvoke("UnForzen");
    }

    /// <summary>
    /// Follows the same pattern as the Forzen handler. It returns while PlayerData reports that a
    /// recovery is in progress; otherwise it spends one Recover ball, asks Main to restore energy,
    /// and starts the same 120 s overlay if another ball remains.
    /// </summary>
    public void Event_OnClick_RecoverEnergy()
    {
        if (PlayerData.Instance.EnergyRecovering)
        {
            return;
        }

        PlayerData.Instance.RecoverBall--;

        MainScript.RecoverEnergy();

        //add recover cooldown
        if (RecoverButtonIsActive())
        {
            Image cooldown = ButtonContainer.transform.Find("Recover/CoolDown").GetComponent<Image>();
            cooldown.gameObject.SetActive(true);
            cooldown.fillAmount = 1;
            InvokeRepeating("RecoverCoolDown", 0, 0.02f); //0.02*60=1.2
        }
    }

    /// <summary>
    /// Same as ForzenButtonIsActive, but for the Recover ball count, button and label.
    /// </summary>
    public bool RecoverButtonIsActive()
    {
        Button recoverButton = ButtonContainer.transform.Find("Recover/Button").GetComponent<Button>();
        recoverButton.interactable = PlayerData.Instance.RecoverBall > 0;
        Text recoverText = ButtonContainer.transform.Find("Recover/Text").GetComponent<Text>();
        recoverText.text = PlayerData.Instance.RecoverBall.ToString();

        return PlayerData.Instance.RecoverBall > 0;
    }

    /// <summary>
    /// Plays the hover sound at the saved sound volume, but only for an interactable button and
    /// never when running on Android.
    /// </summary>
    public void Event_OnOver(Button overBtn)
    {
        if (overBtn.interactable && Application.platform != RuntimePlatform.Android)
        {
            Audio_ButtonOver.volume = PlayerData.Instance.SoundVolume;
            Audio_ButtonOver.Play();
        }
    }

    /// <summary>
    /// Called repeatedly by the Forzen handler. Image.fillAmount is clamped to 0..1, so the fill
    /// lands exactly on 0 and the check then hides the overlay and stops the repeat.
    /// </summary>
    private void ForzenCoolDown()
    {
        Image cooldown = ButtonContainer.transform.Find("Forzen/CoolDown").GetComponent<Image>();

        cooldown.fillAmount -= 0.00016666666f;//0.02/120

        if (cooldown.fillAmount <= 0)
        {
            cooldown.gameObject.SetActive(false);
            CancelInvoke("ForzenCoolDown");
        }
    }

    /// <summary>
    /// Same countdown as ForzenCoolDown, at the same rate, applied to the Recover overlay.
    /// </summary>
    private void RecoverCoolDown()
    {
        Image cooldown = ButtonContainer.transform.Find("Recover/CoolDown").GetComponent<Image>();

        cooldown.fillAmount -= 0.00016666666f;//0.02/120

        if (cooldown.fillAmount <= 0)
        {
            cooldown.gameObject.SetActive(false);
            CancelInvoke("RecoverCoolDown");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Loads the title sprite from the type and language, for example
    /// "Texture/UI/UI_Achievement_Title_MaxCombo_Eng", starts the shared counter sound, and starts
    /// the count-up that matches the object passed in. The match compares against the six
    /// achievement fields by reference, so those fields must be assigned first, as
    /// Event_OnClick_ShowAchievement does.
    /// </summary>
    private void Achievement_Init(GameObject achievementType, string typeString, string languageType, int currentCompleted, int completedTarget)
    {
        Image image = achievementType.transform.Find("Title").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_Achievement_Title_" + typeString + "_" + languageType, typeof(Sprite)) as Sprite;
        image.SetNativeSize();

        // AudioSource.Play restarts the sound, so each of the six calls starts it again.
        // DisableAudioCounter stops it only after the last bar has finished.
        Audio_Counter.volume = PlayerData.Instance.SoundVolume;
        Audio_Counter.Play();

        if (achievementType == Achievement_MaxCombo)
        {
            InvokeRepeating("AnimationAchievement_MaxCombo", 0, 0.005f);
        }
        if (achievementType == Achievement_PerfectCompleted)
        {
            InvokeRepeating("AnimationAchievement_PerfectCompleted", 0, 0.005f);
        }
        if (achievementType == Achievement_MoveTimes)
        {
            InvokeRepeating("AnimationAchievement_MoveTimes", 0, 0.005f);
        }
        if (achievementType == Achievement_UnlockTimes)
        {
            InvokeRepeating("AnimationAchievement_UnlockTimes", 0, 0.005f);
        }
        if (achievementType == Achievement_WasteStep)
        {
            InvokeRepeating("AnimationAchievement_WasteStep", 0, 0.005f);
        }
        if (achievementType == Achievement_WasteTime)
        {
            InvokeRepeating("AnimationAchievement_WasteTime", 0, 0.005f);
        }
    }

    /// <summary>
    /// Stops the counter sound only when none of the six achievement count-ups is still scheduled.
    /// Each count-up cancels itself before calling this, so the one that is finishing is not
    /// counted as still running.
    /// </summary>
    private void DisableAudioCounter()
    {
        if (IsInvoking("AnimationAchievement_MaxCombo") || IsInvoking("AnimationAchievement_PerfectCompleted") ||
            IsInvoking("AnimationAchievement_MoveTimes") || IsInvoking("AnimationAchievement_UnlockTimes") ||
            IsInvoking("AnimationAchievement_WasteStep") || IsInvoking("AnimationAchievement_WasteTime"))
        {
            return;
        }
        else
        {
            Audio_Counter.Stop();
        }
    }

    /// <summary>
    /// Draws one frame of an achievement bar: fill is current / target and the label reads "current
    /// / target". For example, 250 of 1000 gives a quarter-full bar and "250 / 1000". The division
    /// is done in float, so a target of 0 does not throw.
    /// </summary>
    private void AnimationAchievement(GameObject achievementType, int currentCompleted, int completedTarget)
    {
        Image fill = achievementType.transform.Find("Fill").GetComponent<Image>();
        fill.fillAmount = (float)currentCompleted / completedTarget;
        Text level = achievementType.transform.Find("Level").GetComponent<Text>();
        level.text = currentCompleted.ToString() + " / " + completedTarget.ToString();
    }

    /// <summary>
    /// Runs every 0.005 s after Achievement_Init. Each tick draws the counter and then adds
    /// MaxCombo / 1000 (integer division), or 1 when that is below 1. So a total of 3000 climbs by
    /// 3 over about 1000 ticks, and a total of 500 climbs by 1 over 500 ticks. Once the counter
    /// reaches the total, it resets to 0, cancels its own repeat and may stop the sound.
    /// </summary>
    private void AnimationAchievement_MaxCombo()
    {
        AnimationAchievement(Achievement_MaxCombo, maxComboAnimationCounter, PlayerData.Instance.MaxComboTarget);
        if (maxComboAnimationCounter < PlayerData.Instance.MaxCombo)
        {
            maxComboAnimationCounter += (PlayerData.Instance.MaxCombo / 1000 < 1 ? 1 : PlayerData.Instance.MaxCombo / 1000);
        }
        else
        {
            maxComboAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_MaxCombo");
            DisableAudioCounter();
        }

    }

    /// <summary>
    /// Same count-up as the MaxCombo bar, driven by PrefectCompleted and drawn against
    /// PrefectCompletedTarget.
    /// </summary>
    private void AnimationAchievement_PerfectCompleted()
    {
        AnimationAchievement(Achievement_PerfectCompleted, perfectCompletedAnimationCounter, PlayerData.Instance.PrefectCompletedTarget);
        if (perfectCompletedAnimationCounter < PlayerData.Instance.PrefectCompleted)
        {
            perfectCompletedAnimationCounter += (PlayerData.Instance.PrefectCompleted / 1000 < 1 ? 1 : PlayerData.Instance.PrefectCompleted / 1000);
        }
        else
        {
            perfectCompletedAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_PerfectCompleted");
            DisableAudioCounter();
        }
    }

    /// <summary>
    /// Same count-up, driven by the stored MoveTimes total, which Event_OnClick_ShowAchievement has
    /// just increased by the level's unsaved moves.
    /// </summary>
    private void AnimationAchievement_MoveTimes()
    {
        AnimationAchievement(Achievement_MoveTimes, moveTimesAnimationCounter, PlayerData.Instance.MoveTimesTarget);
        if (moveTimesAnimationCounter < PlayerData.Instance.MoveTimes)
        {
            moveTimesAnimationCounter += (PlayerData.Instance.MoveTimes / 1000 < 1 ? 1 : PlayerData.Instance.MoveTimes / 1000);
        }
        else
        {
            moveTimesAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_MoveTimes");
            DisableAudioCounter();
        }
    }

    /// <summary>
    /// Same count-up, driven by the stored UnlockTimes total and drawn against UnlockTimesTarget.
    /// </summary>
    private void AnimationAchievement_UnlockTimes()
    {
        AnimationAchievement(Achievement_UnlockTimes, unlockTimesAnimationCounter, PlayerData.Instance.UnlockTimesTarget);
        if (unlockTimesAnimationCounter < PlayerData.Instance.UnlockTimes)
        {
            unlockTimesAnimationCounter += (PlayerData.Instance.UnlockTimes / 1000 < 1 ? 1 : PlayerData.Instance.UnlockTimes / 1000);
        }
        else
        {
            unlockTimesAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_UnlockTimes");
            DisableAudioCounter();
        }
    }

    /// <summary>
    /// Same count-up, driven by the stored WasteStep value and drawn against WasteStepTarget.
    /// </summary>
    private void AnimationAchievement_WasteStep()
    {
        AnimationAchievement(Achievement_WasteStep, wasteStepAnimationCounter, PlayerData.Instance.WasteStepTarget);
        if (wasteStepAnimationCounter < PlayerData.Instance.WasteStep)
        {
            wasteStepAnimationCounter += (PlayerData.Instance.WasteStep / 1000 < 1 ? 1 : PlayerData.Instance.WasteStep / 1000);
        }
        else
        {
            wasteStepAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_WasteStep");
            DisableAudioCounter();
        }
    }

    /// <summary>
    /// Same count-up, driven by the whole Days value of WasteTime and drawn against
    /// WasteTimeTarget.
    /// </summary>
    private void AnimationAchievement_WasteTime()
    {
        AnimationAchievement(Achievement_WasteTime, wasteTimeAnimationCounter, PlayerData.Instance.WasteTimeTarget);
        if (wasteTimeAnimationCounter < PlayerData.Instance.WasteTime.Days)
        {
            wasteTimeAnimationCounter += (PlayerData.Instance.WasteTime.Days / 1000 < 1 ? 1 : PlayerData.Instance.WasteTime.Days / 1000);
        }
        else
        {
            wasteTimeAnimationCounter = 0;
            CancelInvoke("AnimationAchievement_WasteTime");
            DisableAudioCounter();
        }
    }

    /// <summary>
    /// Opens the countdown panel and ticks PrepareCountDown once per second. The IsInvoking check
    /// stops a second call from starting a parallel countdown that would decrement twice per
    /// second. Once the number has run out, the method returns without showing the panel.
    /// </summary>
    public void ShowCountDownPanel()
    {
        if (PrepareCountDownNumber <= 0)
        {
            return;
        }
        ShowPanel(PanelCountDown);

        if (!IsInvoking("PrepareCountDown"))
        {
            InvokeRepeating("PrepareCountDown", 0, 1f);
        }
    }

    /// <summary>
    /// Grades the finished level. Steps at or below BestStep count as "Perfect" and add one to
    /// PrefectCompleted; anything above is "Good". With a best of 7, for example, 7 steps is
    /// Perfect and 8 is Good. MaxCombo goes up on every completion whatever the grade. The grade's
    /// title sprite is loaded, for example "Texture/UI/UI_CompletedDialog_Title_Perfect_Chs", and
    /// the step counter animation starts; it leads into the reward stages.
    /// </summary>
    public void ShowCompletedDialogPanel()
    {
        ShowPanel(PanelCompletedDialog);

        string title = string.Empty; //Good,Perfect

        if (PlayerData.Instance.CurrentLevelData.ElapsedStep <= PlayerData.Instance.BestStep)
        {
            title = "Perfect";
            isPerfect = true;
            PlayerData.Instance.PrefectCompleted++;
        }
        else
        {
            title = "Good";
            isPerfect = false;
        }

        //check max combo
        PlayerData.Instance.MaxCombo++;

        //init text
        TitleCompletedDialog = PanelContainer.transform.Find("CompletedDialog/Title_CompletedDialog").GetComponent<Image>();
        TitleCompletedDialog.sprite = Resources.Load("Texture/UI/UI_CompletedDialog_Title_" + title + "_" + LanguageType, typeof(Sprite)) as Sprite;
        TitleCompletedDialog.SetNativeSize();


        // The displayed count starts from 0 on every completion.
        animationElapsedStep = 0;

        Audio_Counter.volume = PlayerData.Instance.SoundVolume;
        Audio_Counter.Play();
        StepCounter = PanelContainer.transform.Find("CompletedDialog/StepCounter").gameObject;
        // Ticks every 0.005 s until the shown count passes ElapsedStep.
        InvokeRepeating("AnimationCounterCompletedData", 0, 0.005f);
    }

    /// <summary>
    /// Shows the out-of-energy dialog with its title in the current language. ShowPanel has already
    /// paused the time bar.
    /// </summary>
    public void ShowAccidentPanel()
    {
        ShowPanel(PanelAccident);

        TitleAccident = PanelContainer.transform.Find("Accident/Title_Accident").GetComponent<Image>();
        TitleAccident.sprite = Resources.Load("Texture/UI/UI_TipDialog_OutOfEnergy_" + LanguageType, typeof(Sprite)) as Sprite;
        TitleAccident.SetNativeSize();
    }

    /// <summary>
    /// Writes the number first and decrements afterwards. Starting from 3, the first three ticks
    /// show 3, 2 and 1 with the countdown sound. On the fourth tick, one second later, it writes 0
    /// and goes to -1, which ends the repeat, restarts the time bar, closes the panel and plays the
    /// closing sound, all in the same tick.
    /// </summary>
    public void PrepareCountDown()
    {
        //update title(dialog by serial)
        Text CountDownTitle = PanelCountDown.transform.Find("Title").GetComponent<Text>();
        CountDownTitle.text = PrepareCountDownNumber.ToString();
        PrepareCountDownNumber--; //3,2,1,0

        if (PrepareCountDownNumber <= -1)
        {
            CancelInvoke("PrepareCountDown");
            MainScript.StartTimeBarUpdate();
            // Closes with isCancel true. This does not hit the accident return path in HidePanel,
            // because the tracked panel is the countdown.
            Event_OnClick_Cancel();

            Audio_CounterDownOver.volume = PlayerData.Instance.SoundVolume;
            Audio_CounterDownOver.Play();
        }
        else
        {
            Audio_CounterDown.volume = PlayerData.Instance.SoundVolume;
            Audio_CounterDown.Play();
        }
    }

    /// <summary>
    /// Fills a star according to how far a count is above the best: 1 - (count - best) / best. For
    /// example, a count of 12 with a best of 10 gives 0.8 and "12 / 10". A count at twice the best
    /// or more ends at 0 after the image's clamp to 0..1.
    /// </summary>
    private void CounterCompletedData(Transform theCounter, int counterValue, int bestValue)
    {
        Text CounterText = theCounter.Find("Counter").GetComponent<Text>();
        Image CounterImage = theCounter.Find("StarFill").GetComponent<Image>();

        CounterText.text = counterValue.ToString() + " / " + bestValue.ToString();
        CounterImage.fillAmount = 1 - ((float)counterValue - bestValue) / bestValue;
    }

    /// <summary>
    /// Step and direction of the star's bouncing fill while the count-up runs. It is a field so the
    /// bounce carries over from tick to tick, turning down at 1 and up at 0.
    /// </summary>
    private float fillx = 0.02f;
    /// <summary>
    /// Runs every 0.005 s. While the shown count has not passed ElapsedStep, it adds ElapsedStep /
    /// 1000 (integer division, at least 1) and moves the star fill by 0.02 per tick. Both dialog
    /// buttons are disabled on every tick, and only the last reward stage enables them again.
    /// </summary>
    private void AnimationCounterCompletedData()
    {
        //set button dialog is uninteractable
        StepCounter.transform.parent.Find("ReChallengeBtn").GetComponent<Button>().interactable = false;
        StepCounter.transform.parent.Find("NextChallengeBtn").GetComponent<Button>().interactable = false;

        Image CounterImage = StepCounter.transform.Find("StarFill").GetComponent<Image>();

        // The test is <=, so the count is raised once more after it equals ElapsedStep. The else
        // branch then snaps it back: with 5 steps the count goes 0, 1 … 5, 6, then is set to 5.
        if (animationElapsedStep <= PlayerData.Instance.CurrentLevelData.ElapsedStep)
        {
            animationElapsedStep += (PlayerData.Instance.CurrentLevelData.ElapsedStep / 1000 < 1 ? 1 : PlayerData.Instance.CurrentLevelData.ElapsedStep / 1000);

            #region Animation Star Fill 带有水位线的动画
            if (CounterImage.fillAmount >= 1)
            {
                fillx = -0.02f;
            }
            if (CounterImage.fillAmount <= 0)
            {
                fillx = +0.02f;
            }

            CounterImage.fillAmount += fillx;
            #endregion
        }
        else
        {
            animationElapsedStep = PlayerData.Instance.CurrentLevelData.ElapsedStep;
            CancelInvoke("AnimationCounterCompletedData");

            // Final star fill. Above the best, fill drops in proportion to the excess: 15 steps
            // with a best of 10 gives 1 - 5/10 = 0.5. At or below the best, fill is steps / best,
            // so 10 of 10 gives a full star.
            if ((float)PlayerData.Instance.CurrentLevelData.ElapsedStep / PlayerData.Instance.BestStep > 1)
            {
                CounterImage.fillAmount = 1 - (float)(animationElapsedStep - PlayerData.Instance.BestStep) / PlayerData.Instance.BestStep;
            }
            else
            {
                CounterImage.fillAmount = (float)animationElapsedStep / PlayerData.Instance.BestStep;
            }

            #region StyleColor AddProcess
            StepCounter.transform.parent.Find("StyleColor/Scale").gameObject.SetActive(true);
            StepCounter.transform.parent.Find("StyleColor/Scale").GetComponent<Image>().CrossFadeAlpha(0, 0.5f, false);
            // First reward, the StyleColor uses. A Perfect gives 3 to 6, because Random.Range with
            // ints excludes its upper bound; any other grade gives 1 or 2; below level 10 it gives
            // none. The amount is added to the stored count immediately, and the next stage
            // animates the badge.
            int count = 0;
            if (isPerfect)
            {
                count = UnityEngine.Random.Range(3, 7);
            }
            else
            {
                count = UnityEngine.Random.Range(1, 3);  //1,2
            }
            //first level,dont random add style
            if (PlayerData.Instance.CurrentLevel < 10)
            {
                count = 0;
            }
            StepCounter.transform.parent.Find("StyleColor/Counter").GetComponent<Text>().text = "+" + count.ToString();
            PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleColor, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleColor) + count);
            // The colour badge stage runs every 0.01 s and hands over to the mountain stage when
            // it finishes.
            InvokeRepeating("AnimationStyleColor", 0, 0.01f);
            #endregion
        }

        Text StepCounterString = StepCounter.transform.Find("Counter").GetComponent<Text>();
        StepCounterString.text = animationElapsedStep.ToString() + " / " + PlayerData.Instance.BestStep.ToString();
    }

    /// <summary>
    /// Each tick adds 0.1 to the shared time, growing the badge from 1 to 1.2 and shrinking the
    /// "+n" label from 3 to 1. Vector3.Lerp clamps t to 0..1, and t is time + 0.1, so both reach
    /// their end sizes around the tenth tick and hold there until the stage ends at 1.5, about
    /// fifteen ticks in.
    /// </summary>
    private void AnimationStyleColor()
    {
        //control scale 
        StepCounter.transform.parent.Find("StyleColor/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), animationStyleTimeCount + 0.1f);
        StepCounter.transform.parent.Find("StyleColor/Counter").GetComponent<RectTransform>().localScale = Vector3.Lerp(new Vector3(3, 3, 3), Vector3.one, animationStyleTimeCount + 0.1f);

        //update tip count
        animationStyleTimeCount += 0.1f;

        // At the end of the stage it hides the colour badge, shows the mountain badge and draws a
        // second amount: 0 to 2 for a Perfect, 0 or 1 otherwise, none below level 10. This amount
        // is written to the StyleColor label and added to the StyleColor count before the mountain
        // stage starts.
        if (animationStyleTimeCount >= 1.5f)
        {
            StepCounter.transform.parent.Find("StyleColor/Scale").gameObject.SetActive(false);

            StepCounter.transform.parent.Find("StyleMountain/Scale").gameObject.SetActive(true);
            animationStyleTimeCount = 0;
            int count = 0;
            if (isPerfect)
            {
                count = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                count = UnityEngine.Random.Range(0, 2);  //0,1
            }
            //first level,dont random add style
            if (PlayerData.Instance.CurrentLevel < 10)
            {
                count = 0;
            }
            StepCounter.transform.parent.Find("StyleColor/Counter").GetComponent<Text>().text = "+" + count.ToString();
            PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleColor, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleColor) + count);

            CancelInvoke("AnimationStyleColor");
            InvokeRepeating("AnimationStyleMountain", 0, 0.01f);
        }
    }

    /// <summary>
    /// Same timing and scale curves, applied to the mountain badge. At 1.5 it shows the disk badge,
    /// draws 0 to 2 for a Perfect or 0 to 1 otherwise (none below level 10), adds that to the
    /// StyleMountain count, and starts the disk stage.
    /// </summary>
    private void AnimationStyleMountain()
    {
        //control scale 
        StepCounter.transform.parent.Find("StyleMountain/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), animationStyleTimeCount + 0.1f);
        StepCounter.transform.parent.Find("StyleMountain/Counter").GetComponent<RectTransform>().localScale = Vector3.Lerp(new Vector3(3, 3, 3), Vector3.one, animationStyleTimeCount + 0.1f);

        //update tip count
        animationStyleTimeCount += 0.1f;

        if (animationStyleTimeCount >= 1.5f)
        {
            animationStyleTimeCount = 0;

            StepCounter.transform.parent.Find("StyleMountain/Scale").gameObject.SetActive(false);
            StepCounter.transform.parent.Find("StyleDisk/Scale").gameObject.SetActive(true);
            StepCounter.transform.parent.Find("StyleMountain/Scale").GetComponent<Image>().CrossFadeAlpha(0, 0.5f, false);
            int count = 0;
            if (isPerfect)
            {
                count = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                count = UnityEngine.Random.Range(0, 2);  //0,1
            }
            //first level,dont random add style
            if (PlayerData.Instance.CurrentLevel < 10)
            {
                count = 0;
            }
            StepCounter.transform.parent.Find("StyleMountain/Counter").GetComponent<Text>().text = "+" + count.ToString();
            PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleMountain, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleMountain) + count);

            CancelInvoke("AnimationStyleMountain");
            InvokeRepeating("AnimationStyleDisk", 0, 0.01f);
        }
    }

    /// <summary>
    /// Last reward stage, with the same curves on the disk badge. At 1.5 it adds 0 to 2 for a
    /// Perfect or 0 to 1 otherwise to the StyleDisk count, stops the counter sound, and enables
    /// both dialog buttons again.
    /// </summary>
    private void AnimationStyleDisk()
    {
        //control scale 
        StepCounter.transform.parent.Find("StyleDisk/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), animationStyleTimeCount + 0.1f);
        StepCounter.transform.parent.Find("StyleDisk/Counter").GetComponent<RectTransform>().localScale = Vector3.Lerp(new Vector3(3, 3, 3), Vector3.one, animationStyleTimeCount + 0.1f);

        //update tip count
        animationStyleTimeCount += 0.1f;

        if (animationStyleTimeCount >= 1.5f)
        {
            animationStyleTimeCount = 0;
            StepCounter.transform.parent.Find("StyleDisk/Scale").gameObject.SetActive(false);
            StepCounter.transform.parent.Find("StyleDisk/Scale").GetComponent<Image>().CrossFadeAlpha(0, 0.5f, false);

            int count = 0;
            if (isPerfect)
            {
                count = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                count = UnityEngine.Random.Range(0, 2);  //0,1
            }
            //first level,dont random add style
            if (PlayerData.Instance.CurrentLevel < 10)
            {
                count = 0;
            }
            StepCounter.transform.parent.Find("StyleDisk/Counter").GetComponent<Text>().text = "+" + count.ToString();
            PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleDisk, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleDisk) + count);

            CancelInvoke("AnimationStyleDisk");

            Audio_Counter.Stop();

            StepCounter.transform.parent.Find("ReChallengeBtn").GetComponent<Button>().interactable = true;
            StepCounter.transform.parent.Find("NextChallengeBtn").GetComponent<Button>().interactable = true;

            // ProcessMiscData runs before SaveData, so whatever it changes goes into the same save
            // as the reward counts.
            PlayerData.Instance.ProcessMiscData(true);
            PlayerData.Instance.SaveData();
        }
    }

    /// <summary>
    /// Rebuilds the current level, but only in the game scene; elsewhere it returns at once. It
    /// closes any open dialog, rebuilds the towers through InitHanoi, restarts the time bar and
    /// calls UnlockDisk(false). The callers set ContinueGame to false around this call.
    /// </summary>
    public void ReInit()
    {
        if (SceneManager.GetActiveScene().name != "Main")
        {
            return;
        }
        HidePanel();

        //init hanoi box
        MainScript.InitHanoi();

        //timebar update start
        MainScript.StartTimeBarUpdate();

        //unlock disk
        MainScript.UnlockDisk(false);
        // The camera's height limit scales with the level as MaxY × level / 32, never below 15.
        // The product starts from whatever MaxY the previous call left: with MaxY 64 at level 16,
        // one call gives 32 and a second call gives 16. At level 32 the value stays unchanged.
        float maxy = CameraControlScript.MaxY *(PlayerData.Instance.CurrentLevel/32f);
        if (maxy < 15)
        {
            maxy = 15;
        }       
        CameraControlScript.MaxY = maxy;
    }

    /// <summary>
    /// Loads one options row title into ItemTitle/Title_&lt;type&gt;. For example, "Sound" in
    /// English loads "Texture/UI/UI_Options_Title_Eng_Sound", with the language before the type,
    /// unlike the achievement titles.
    /// </summary>
    private void OptionPanelTitleProcess(string type)
    {
        Image imageTitle = PanelOptions.transform.Find("ItemTitle/Title_" + type).GetComponent<Image>();
        imageTitle.sprite = Resources.Load("Texture/UI/UI_Options_Title_" + LanguageType + "_" + type, typeof(Sprite)) as Sprite;
        imageTitle.SetNativeSize();
    }

    /// <summary>
    /// Switches the Roll button between its locked and normal sprites. The Image is looked up again
    /// on every call and resized to the new sprite's native size.
    /// </summary>
    public void SetRollLocked(bool locked)
    {
        string imageName = string.Empty;
        if (locked == true)
        {
            imageName = "Texture/UI/UI_Btn_RollLocked";
        }
        else
        {
            imageName = "Texture/UI/UI_Btn_Roll";
        }
        BtnRoll = ButtonContainer.transform.Find("Roll/Button").GetComponent<Image>();
        BtnRoll.sprite = Resources.Load(imageName, typeof(Sprite)) as Sprite;
        BtnRoll.SetNativeSize();
    }

    /// <summary>
    /// Usable only in the game scene, where Audio_Warning is fetched. The sound restarts from the
    /// beginning at the saved sound volume.
    /// </summary>
    public void PlayWarning()
    {
        Audio_Warning.volume = PlayerData.Instance.SoundVolume;
        Audio_Warning.Play();
    }

    public void StopWarning()
    {
        if (Audio_Warning.isPlaying)
        {
            Audio_Warning.Stop();
        }
    }

    #region Panel Process Start
    /// <summary>
    /// Sets the static Main.PanelIsVisible, plays the open sound (except for the countdown), turns
    /// on the container and the panel, and pauses the time bar. It does not close a panel that is
    /// already open, so handlers that switch dialogs call HidePanel first.
    /// </summary>
    private void ShowPanel(GameObject thePanel)
    {
        Main.PanelIsVisible = true;
        if (thePanel != PanelCountDown)
        {
            Audio_ShowPanel.volume = PlayerData.Instance.SoundVolume;
            Audio_ShowPanel.enabled = true;
            Audio_ShowPanel.Play();
        }
        PanelContainer.SetActive(true);
        CurrentVisablePanel = thePanel;
        CurrentVisablePanel.SetActive(true);
        MainScript.StopTimeBarUpdate();
    }

    /// <summary>
    /// Closes the tracked panel and the container, clears the visible flag and
    /// CameraControl.inPress, and restarts the time bar. With isCancel true, a back-to-menu dialog
    /// that was opened over the accident dialog reopens the accident dialog instead of closing
    /// everything. StartTimeBarUpdate runs at the end on both paths.
    /// </summary>
    private void HidePanel(bool isCancel = false)
    {
        if (CurrentVisablePanel == PanelAchievement)
        {
            // The shared counter sound is stopped so that closing the panel during a count-up
            // silences it.
            Audio_Counter.Stop();
        }

        //cancelling back-to-menu opened from the accident dialog returns to that dialog
        if (isCancel && PreviousPanel && PreviousPanel == PanelAccident && CurrentVisablePanel == PanelBackToMenu)
        {
            CurrentVisablePanel.SetActive(false);
            ShowPanel(PreviousPanel);
            BackMainMenuing = false;
        }
        else
        {
            if (CurrentVisablePanel)
            {
                // The closed panel is remembered so that a back-to-menu dialog opened next can
                // return to it on cancel; a panel that was already hidden leaves none.
                PreviousPanel = CurrentVisablePanel.activeSelf ? CurrentVisablePanel : null;
                CurrentVisablePanel.SetActive(false);
            }
            PanelContainer.SetActive(false);
            Main.PanelIsVisible = false;
            // Clears the static press flag on the camera controller each time the dialogs close.
            CameraControl.inPress = false;
        }
        MainScript.StartTimeBarUpdate();

    }

    #endregion

    #region MainMenu
    /// <summary>
    /// Copies the saved language into optionsLanguage. Only when it differs from the language
    /// recorded when options were last opened, and the "Start" scene is loaded, does it reload the
    /// six menu button sprites. After options OK, that means only when the language was actually
    /// changed.
    /// </summary>
    public void InitMainMenu()
    {
        optionsLanguage = PlayerData.Instance.Language;

        //init text
        if (originalOptionsLanguage != optionsLanguage)
        {
            if (SceneManager.GetSceneByName("Start").isLoaded)
            {
                InitMainMenuBtn("Start", LanguageType);
                InitMainMenuBtn("Continue", LanguageType);
                InitMainMenuBtn("Achievement", LanguageType);
                InitMainMenuBtn("Ranking", LanguageType);
                InitMainMenuBtn("Options", LanguageType);
                InitMainMenuBtn("Exit", LanguageType);
            }
        }
    }

    /// <summary>
    /// For example, "Exit" in "Chs" loads "Texture/UI/UI_MainMenu_Chs_Exit" onto
    /// ButtonContainer/Exit under this object and resizes the button to the sprite's native size.
    /// </summary>
    private void InitMainMenuBtn(string btnType, string languageType)
    {
        string spriteName = "Texture/UI/UI_MainMenu_" + languageType + "_" + btnType;
        Image btnImage = transform.Find("ButtonContainer/" + btnType).GetComponent<Image>();
        btnImage.sprite = Resources.Load(spriteName, typeof(Sprite)) as Sprite;
        btnImage.SetNativeSize();
    }
    #endregion

    /// <summary>
    /// Needs four calls: the counter reaches 1, 2 and 3, and on the fourth call 4 &gt; 3 resets it,
    /// clears PlayerData and closes the open panel. Closing the panel by other means does not reset
    /// the counter, so earlier calls still count.
    /// </summary>
    public void ClearData()
    {
        clearDataCount++;

        if (clearDataCount > 3)
        {
            clearDataCount = 0;
            PlayerData.Instance.ClearData();
            HidePanel(true);
        }
    }

    /// <summary>
    /// Updates a style button from its stored count. The group is found by the enum name
    /// (StyleColor → ButtonContainer/StyleColor) and the pulse method by "AnimationTip" plus that
    /// name, so every key passed here needs both a matching child and a matching method. The tip
    /// badge and the button are active only while the count is above 0.
    /// </summary>
    public void UpdateRandomCount(PlayerData.MiscKey type, bool animation = false)
    {
        Transform typeParent = ButtonContainer.transform.Find(type.ToString());
        bool canactive = PlayerData.Instance.GetStyleCount(type) > 0;
        typeParent.Find("Tip").gameObject.SetActive(canactive);
        // The scale child is turned back on here because the tip pulse hides it when the pulse
        // ends.
        typeParent.Find("Tip/Scale").GetComponent<Image>().gameObject.SetActive(true);
        if (animation)
        {
            InvokeRepeating("AnimationTip" + type.ToString(), 0, 0.01f);
        }
        typeParent.Find("Button").GetComponent<Button>().interactable = canactive;
        typeParent.Find("Tip/Text").GetComponent<Text>().text = PlayerData.Instance.GetStyleCount(type).ToString();
    }

    /// <summary>
    /// Runs every 0.01 s, growing the badge from scale 1 to 1.5 as the shared time rises by 0.1 per
    /// tick. After about ten ticks the time reaches 1; the badge is then hidden, its scale is set
    /// back to 1 and the repeat is cancelled.
    /// </summary>
    private void AnimationTipStyleColor()
    {
        //control scale 
        ButtonContainer.transform.Find("StyleColor/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), animationTipTimeCount);

        //update tip count
        animationTipTimeCount += 0.1f;

        if (animationTipTimeCount >= 1f)
        {
            animationTipTimeCount = 0;
            ButtonContainer.transform.Find("StyleColor/Tip/Scale").GetComponent<Image>().gameObject.SetActive(false);
            ButtonContainer.transform.Find("StyleColor/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.one;
            CancelInvoke("AnimationTipStyleColor");
        }
    }

    /// <summary>
    /// Same pulse as the StyleColor tip, applied to the StyleMountain tip.
    /// </summary>
    private void AnimationTipStyleMountain()
    {
        //control scale 
        ButtonContainer.transform.Find("StyleMountain/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), animationTipTimeCount);

        //update tip count
        animationTipTimeCount += 0.1f;

        if (animationTipTimeCount >= 1f)
        {
            animationTipTimeCount = 0;
            ButtonContainer.transform.Find("StyleMountain/Tip/Scale").GetComponent<Image>().gameObject.SetActive(false);
            ButtonContainer.transform.Find("StyleMountain/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.one;
            CancelInvoke("AnimationTipStyleMountain");
        }
    }

    /// <summary>
    /// Same pulse as the StyleColor tip, applied to the StyleDisk tip.
    /// </summary>
    private void AnimationTipStyleDisk()
    {
        //control scale 
        ButtonContainer.transform.Find("StyleDisk/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, new Vector3(1.5f, 1.5f, 1.5f), animationTipTimeCount);
        
        //update tip count
        animationTipTimeCount += 0.1f;

        if (animationTipTimeCount >= 1f)
        {
            animationTipTimeCount = 0;
            ButtonContainer.transform.Find("StyleDisk/Tip/Scale").GetComponent<Image>().gameObject.SetActive(false);
            ButtonContainer.transform.Find("StyleDisk/Tip/Scale").GetComponent<RectTransform>().localScale = Vector3.one;
            CancelInvoke("AnimationTipStyleDisk");
        }
    }
    #endregion

    #region Event Handels

    #region Options
    /// <summary>
    /// Copies the saved settings into the working fields, records the originals that OK compares
    /// against, looks up the panel's controls, and sets the lock icons. It then loads the value
    /// labels and row titles in the current language and opens the panel. The element lookups must
    /// happen here before any arrow handler runs, because those handlers use these fields.
    /// </summary>
    public void Event_OnClick_ShowOptions()
    {
        //init difficulty
        languageTypeArray = Enum.GetValues(typeof(PlayerData.LanguageType));
        difficultyTypeArray = Enum.GetValues(typeof(PlayerData.DifficultyType));
        diskInfoTypeArray = Enum.GetValues(typeof(PlayerData.DiskInfoType));

        optionsSoundVolume = PlayerData.Instance.SoundVolume;
        optionsMusicVolume = PlayerData.Instance.MusicVolume;
        optionsLevel = PlayerData.Instance.CurrentLevel;
        optionsLanguage = PlayerData.Instance.Language;
        optionsDifficulty = PlayerData.Instance.Difficulty;
        optionsDiskInfo = PlayerData.Instance.DiskInfo;
        originalOptionsLevel = optionsLevel;
        originalOptionsLanguage = optionsLanguage;
        originalOptionsDifficulty=optionsDifficulty;

        SoundVolumeImage = PanelContainer.transform.Find("Options/ItemSound/SoundVolume").GetComponent<Image>();
        MusicVolumeImage = PanelContainer.transform.Find("Options/ItemMusic/MusicVolume").GetComponent<Image>();
        LanguageTypeImage = PanelContainer.transform.Find("Options/ItemLanguage/LanguageType").GetComponent<Image>();
        DifficultyTypeImage = PanelContainer.transform.Find("Options/ItemDifficulty/DifficultyType").GetComponent<Image>();
        LevelText = PanelContainer.transform.Find("Options/ItemLevel/LevelNumber").GetComponent<Text>();
        DifficultyLockedImage = PanelContainer.transform.Find("Options/ItemDifficulty/DifficultyLocked").GetComponent<Image>();
        LevelLockedImage = PanelContainer.transform.Find("Options/ItemLevel/LevelLocked").GetComponent<Image>();
        DiskInfoTypeImage = PanelContainer.transform.Find("Options/ItemDiskInfo/DiskInfoType").GetComponent<Image>();

        // The level lock shows when the level is above UnlockedLevel. The difficulty lock shows
        // when Hard (index 1) is chosen on a level not below UnlockedLevel: with UnlockedLevel 5,
        // Hard shows the lock at level 5 but not at level 4.
        LevelLockedImage.gameObject.SetActive(!(PlayerData.Instance.CurrentLevel <= PlayerData.Instance.UnlockedLevel));
        DifficultyLockedImage.gameObject.SetActive(PlayerData.Instance.CurrentLevel > PlayerData.Instance.UnlockedLevel - 1 && optionsDifficulty == 1);
        SoundVolumeImage.fillAmount = optionsSoundVolume;
        MusicVolumeImage.fillAmount = optionsMusicVolume;
        LevelText.text = PlayerData.Instance.CurrentLevel.ToString();
        LoadLanguageType(optionsLanguage);
        LoadDifficultyType(optionsDifficulty);
        LoadDiskInfoType(optionsDiskInfo);

        OptionPanelTitleProcess("Sound");
        OptionPanelTitleProcess("Music");
        OptionPanelTitleProcess("Level");
        OptionPanelTitleProcess("Language");
        OptionPanelTitleProcess("Difficulty");
        OptionPanelTitleProcess("DiskInfo");

        ShowPanel(PanelOptions);
    }

    /// <summary>
    /// The bar image holds the value. Adding ±0.1 to fillAmount and reading it back keeps the
    /// volume in 0..1 because the image clamps it, so 0.95 + 0.1 reads back as 1. The click plays
    /// at the new volume so the change can be heard.
    /// </summary>
    public void Event_OnClick_SoundVolume(float value)
    {
        SoundVolumeImage.fillAmount += value;

        optionsSoundVolume = SoundVolumeImage.fillAmount;

        Audio_ButtonClick.volume = optionsSoundVolume;
        Audio_ButtonClick.Play();
    }

    /// <summary>
    /// Same clamping through the bar image as the sound volume. The background music volume changes
    /// live through BGMControl.BGM; the click plays at whatever volume it was last given.
    /// </summary>
    public void Event_OnClick_MusicVolume(float value)
    {
        MusicVolumeImage.fillAmount += value;

        optionsMusicVolume = MusicVolumeImage.fillAmount;

        BGMControl.BGM.volume = optionsMusicVolume;
        Audio_ButtonClick.Play();
    }

    /// <summary>
    /// Wraps at both ends: with two language values, 1 + 1 becomes 0 and 0 - 1 becomes 1. Only the
    /// preview label changes, and that label is drawn in the saved language because
    /// LoadLanguageType reads PlayerData.Language.
    /// </summary>
    public void Event_OnClick_Language(int value)
    {
        int requireIndex = optionsLanguage;

        requireIndex += value;

        if (requireIndex < 0)
        {
            requireIndex = languageTypeArray.Length - 1;
        }
        else if (requireIndex > languageTypeArray.Length - 1)
        {
            requireIndex = 0;
        }

        optionsLanguage = requireIndex;

        LoadLanguageType(requireIndex);

        Audio_ButtonClick.volume = optionsSoundVolume;
        Audio_ButtonClick.Play();
    }

    public void Event_OnClick_Level(int value)
    {
        // The level is read back from the label, which always holds the last accepted value, and
        // is held within MinLevel..MaxLevel.
        int requireLevel = int.Parse(LevelText.text) + value;

        if (requireLevel < PlayerData.MinLevel)
        {
            requireLevel = PlayerData.MinLevel;
        }

        if (requireLevel > PlayerData.MaxLevel)
        {
            requireLevel = PlayerData.MaxLevel;
        }

        // The lock icons are recomputed for the new level with the same rules as when the panel
        // opened.
        LevelLockedImage.gameObject.SetActive(!(requireLevel <= PlayerData.Instance.UnlockedLevel));
        DifficultyLockedImage.gameObject.SetActive(requireLevel > PlayerData.Instance.UnlockedLevel - 1 && optionsDifficulty == 1);

        LevelText.text = requireLevel.ToString();

        optionsLevel = requireLevel;

        Audio_ButtonClick.volume = optionsSoundVolume;
        Audio_ButtonClick.Play();
    }

    /// <summary>
    /// Wraps like the language selector, over the length of the difficulty enum.
    /// </summary>
    public void Event_OnClick_Difficulty(int value)
    {
        int requireIndex = optionsDifficulty;

        requireIndex += value;

        if (requireIndex < 0)
        {
            requireIndex = difficultyTypeArray.Length - 1;
        }
        else if (requireIndex > difficultyTypeArray.Length - 1)
        {
            requireIndex = 0;
        }

        optionsDifficulty = requireIndex;

        LoadDifficultyType(requireIndex);

        Audio_ButtonClick.volume = optionsSoundVolume;
        Audio_ButtonClick.Play();

        // The level comes from the label, so the lock follows the level shown even if it was never
        // confirmed.
        int level = int.Parse(LevelText.text);
        DifficultyLockedImage.gameObject.SetActive(level > PlayerData.Instance.UnlockedLevel - 1 && optionsDifficulty == 1);
    }

    /// <summary>
    /// Wraps over the length of the disk-info enum. Unlike the other selectors, the choice is
    /// written to PlayerData.DiskInfo at once, so it stays even if the panel is cancelled.
    /// </summary>
    public void Event_OnClick_DiskInfo(int value)
    {
        int requireIndex = optionsDiskInfo;

        requireIndex += value;

        if (requireIndex < 0)
        {
            requireIndex = diskInfoTypeArray.Length - 1;
        }
        else if (requireIndex > diskInfoTypeArray.Length - 1)
        {
            requireIndex = 0;
        }

        optionsDiskInfo = requireIndex;

        LoadDiskInfoType(requireIndex);

        Audio_ButtonClick.volume = optionsSoundVolume;
        Audio_ButtonClick.Play();

        //apply directly
        PlayerData.Instance.DiskInfo = requireIndex;
    }

    /// <summary>
    /// Builds the sprite path from the saved language's letter and the option's name: index 2 in
    /// English loads "Texture/UI/UI_Options_DiskInfo_E_Count". A language outside 0..1 or an index
    /// outside 0..3 leaves that part of the path empty.
    /// </summary>
    public void LoadDiskInfoType(int value)
    {
        string imageName = string.Empty;
        string languageName = string.Empty;
        string diskInfoName = string.Empty;

        switch (PlayerData.Instance.Language)
        {
            case 0:
                languageName = "E";
                break;
            case 1:
                languageName = "C";
                break;
            default:
                break;
        }

        switch (value)
        {
            case 0:
                diskInfoName = "SerialCount";
                break;
            case 1:
                diskInfoName = "Serial";
                break;
            case 2:
                diskInfoName = "Count";
                break;
            case 3:
                diskInfoName = "Close";
                break;
            default:
                break;
        }

        imageName = "Texture/UI/UI_Options_DiskInfo_" + languageName + "_" + diskInfoName;

        DiskInfoTypeImage.sprite = Resources.Load(imageName, typeof(Sprite)) as Sprite;
        DiskInfoTypeImage.SetNativeSize();
    }

    /// <summary>
    /// Same scheme as LoadDiskInfoType. Index 1 shown in English loads
    /// "Texture/UI/UI_Options_Language_E_Chinese".
    /// </summary>
    public void LoadLanguageType(int value)
    {
        string imageName = string.Empty;
        string languageName = string.Empty;
        string languageTypeName = string.Empty;

        switch (PlayerData.Instance.Language)
        {
            case 0:
                languageName = "E";
                break;
            case 1:
                languageName = "C";
                break;
            default:
                break;
        }

        switch (value)
        {
            case 0:
                languageTypeName = "English";
                break;
            case 1:
                languageTypeName = "Chinese";
                break;
            default:
                break;
        }

        imageName = "Texture/UI/UI_Options_Language_" + languageName + "_" + languageTypeName;

        LanguageTypeImage.sprite = Resources.Load(imageName, typeof(Sprite)) as Sprite;
        LanguageTypeImage.SetNativeSize();
    }

    /// <summary>
    /// Same scheme: index 0 is Normal and index 1 is Hard, so Hard shown in Chinese loads
    /// "Texture/UI/UI_Options_Difficulty_C_Hard".
    /// </summary>
    private void LoadDifficultyType(int value)
    {
        string imageName = string.Empty;
        string languageName = string.Empty;
        string difficultyName = string.Empty;

        switch (PlayerData.Instance.Language)
        {
            case 0:
                languageName = "E";
                break;
            case 1:
                languageName = "C";
                break;
            default:
                break;
        }

        switch (value)
        {
            case 0:
                difficultyName = "Normal";
                break;
            case 1:
                difficultyName = "Hard";
                break;
            default:
                break;
        }

        imageName = "Texture/UI/UI_Options_Difficulty_" + languageName + "_" + difficultyName;

        DifficultyTypeImage.sprite = Resources.Load(imageName, typeof(Sprite)) as Sprite;
        DifficultyTypeImage.SetNativeSize();
    }

    /// <summary>
    /// Applies the edited settings. Volumes and language are always written. Level and difficulty
    /// are written only when unlocked. The data is saved, the level is rebuilt if its level or
    /// difficulty changed, the menu is relabelled, the disk labels are refreshed in the game scene,
    /// and the panel closes.
    /// </summary>
    public void Event_OnClick_Options_Ok()
    {
        //mian menu
        PlayerData.Instance.SoundVolume = optionsSoundVolume;
        PlayerData.Instance.MusicVolume = optionsMusicVolume;
        PlayerData.Instance.Language = optionsLanguage;

        //set options
        if (BGMControl.BGM != null)
        {
            BGMControl.BGM.volume = PlayerData.Instance.MusicVolume;
        }
        // A level above UnlockedLevel is dropped without notice. TheLastLevel is updated only when
        // this runs in the game scene.
        if (optionsLevel <= PlayerData.Instance.UnlockedLevel)
        {
            PlayerData.Instance.CurrentLevel = optionsLevel;
            if (SceneManager.GetActiveScene().name == "Main")
            {
                PlayerData.Instance.TheLastLevel = optionsLevel;
            }
        }

        // Difficulty is kept only on levels strictly below UnlockedLevel. With UnlockedLevel 5,
        // level 4 keeps Hard but level 5 falls back to 0. This applies even when the level itself
        // was not changed.
        if (optionsLevel <= PlayerData.Instance.UnlockedLevel - 1)
        {
            PlayerData.Instance.Difficulty = optionsDifficulty;
        }
        else
        {
            PlayerData.Instance.Difficulty = 0;
        }

        PlayerData.Instance.SaveData();

        //reloadlevel
        if (originalOptionsLevel != optionsLevel && optionsLevel <= PlayerData.Instance.UnlockedLevel ||
            originalOptionsDifficulty != optionsDifficulty && optionsLevel <= PlayerData.Instance.UnlockedLevel-1)
        {
            // Rebuilds when the level moved to an unlocked one, or when the difficulty changed on
            // a level below UnlockedLevel. ReInit returns at once outside the game scene, so from
            // the start menu only the saved values change.
            PlayerData.Instance.ContinueGame = false;
            ReInit();
            PlayerData.Instance.ContinueGame = true;
        }

        // InitMainMenu picks up the newly saved language and relabels the menu only if it differs
        // from the language recorded when the panel opened.
        InitMainMenu();

        if (SceneManager.GetSceneByName("Main").isLoaded)
        {
            // In the game scene, each of the three stacks is passed to GetDiskInfo after the new
            // settings are saved.
            MainScript.GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackA);
            MainScript.GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackB);
            MainScript.GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackC);
        }

        // Passes isCancel false, so closing after OK never takes the accident return path.
        Event_OnClick_Cancel(false);
    }
    #endregion

    #region Rank
    /// <summary>
    /// Game scene entry; it only opens the ranking panel, as Event_OnClick_Ranking does in the
    /// menu.
    /// </summary>
    public void Event_OnClick_ShowRanking()
    {
        ShowPanel(PanelRanking);
    }
    #endregion

    /// <summary>
    /// Shows the loader panel and runs a new Loader's LoadScene coroutine on this component,
    /// passing this transform.
    /// </summary>
    public void Event_ShowSceneLoader(string sceneName)
    {
        ShowPanel(PanelSceneLoader);
        StartCoroutine(new Loader().LoadScene(sceneName, transform));
    }

    #region Achievement
    /// <summary>
    /// Folds the level's unsaved moves, unlocks and elapsed time into the lifetime totals, then
    /// resets the unsaved counters, so opening the panel again does not add them twice. It then
    /// sets up and starts the six achievement bars and opens the panel.
    /// </summary>
    public void Event_OnClick_ShowAchievement()
    {
        PlayerData.Instance.MoveTimes += PlayerData.Instance.CurrentLevelData.UnSavedElapsedStep;
        PlayerData.Instance.UnlockTimes += PlayerData.Instance.CurrentLevelData.UnSavedUnlockTimes;
        // Steps over the best for the current level, floored at 0: 14 steps against a best of 10
        // gives 4, and 8 against 10 gives 0. The value is passed for the WasteStep entry but not
        // stored.
        int elapsedStep = PlayerData.Instance.CurrentLevelData.ElapsedStep - PlayerData.Instance.BestStep;
        if (elapsedStep < 0)
        {
            elapsedStep = 0;
        }

        PlayerData.Instance.WasteTime = PlayerData.Instance.WasteTime.SumTime(PlayerData.Instance.WasteTime, PlayerData.Instance.CurrentLevelData.UnSavedElapsedTime);
        PlayerData.Instance.CurrentLevelData.UnSavedReset();

        // These fields must be assigned before Achievement_Init, which chooses the count-up by
        // comparing against them.
        Achievement_MaxCombo = PanelAchievement.transform.Find("MaxCombo").gameObject;
        Achievement_PerfectCompleted = PanelAchievement.transform.Find("PerfectCompleted").gameObject;
        Achievement_MoveTimes = PanelAchievement.transform.Find("MoveTimes").gameObject;
        Achievement_UnlockTimes = PanelAchievement.transform.Find("UnlockTimes").gameObject;
        Achievement_WasteStep = PanelAchievement.transform.Find("WasteStep").gameObject;
        Achievement_WasteTime = PanelAchievement.transform.Find("WasteTime").gameObject;

        Achievement_Init(Achievement_MaxCombo, "MaxCombo", LanguageType, PlayerData.Instance.MaxCombo, PlayerData.Instance.MaxComboTarget);
        Achievement_Init(Achievement_PerfectCompleted, "PerfectCompleted", LanguageType, PlayerData.Instance.PrefectCompleted, PlayerData.Instance.PrefectCompletedTarget);
        Achievement_Init(Achievement_MoveTimes, "MoveTimes", LanguageType, PlayerData.Instance.MoveTimes, PlayerData.Instance.MoveTimesTarget);
        Achievement_Init(Achievement_UnlockTimes, "UnlockTimes", LanguageType, PlayerData.Instance.UnlockTimes, PlayerData.Instance.UnlockTimesTarget);
        Achievement_Init(Achievement_WasteStep, "WasteStep", LanguageType, PlayerData.Instance.WasteStep + elapsedStep, PlayerData.Instance.WasteStepTarget);
        Achievement_Init(Achievement_WasteTime, "WasteTime", LanguageType, PlayerData.Instance.WasteTime.SumTime(PlayerData.Instance.WasteTime, PlayerData.Instance.CurrentLevelData.ElapsedTime).Days, PlayerData.Instance.WasteTimeTarget);

        ShowPanel(PanelAchievement);
    }

    /// <summary>
    /// Flips the static Main.RollLocked flag and updates the Roll sprite to match.
    /// </summary>
    public void Event_OnClick_Roll()
    {
        if (Main.RollLocked == false)
        {
            Main.RollLocked = true;
        }
        else
        {
            Main.RollLocked = false;
        }

        SetRollLocked(Main.RollLocked);
    }
    #endregion

    #region Credit
    /// <summary>
    /// Loads the Cnmb panel's title in the current language, then opens the panel.
    /// </summary>
    public void Event_OnClick_ShowCnmb()
    {
        Image image = PanelCnmb.transform.Find("Title").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_Panel_Cnmb_Info_" + LanguageType, typeof(Sprite)) as Sprite;
        image.SetNativeSize();

        ShowPanel(PanelCnmb);
    }
    #endregion

    #region Donate
    /// <summary>
    /// Opens the panel, then adds a click listener to each of the three buttons that passes the
    /// button and its type string to Event_Onclick_SwitchPayment.
    /// </summary>
    public void Event_OnClick_Donate()
    {
        ShowPanel(PanelDonate);

		Button qqBtn = PanelContainer.transform.Find ("Donate/Btn_QQ").GetComponent<Button> ();
		qqBtn.onClick.AddListener (() => {
			Event_Onclick_SwitchPayment(qqBtn, "QQ");
		});
		Button wxBtn = PanelContainer.transform.Find ("Donate/Btn_WX").GetComponent<Button> ();
		wxBtn.onClick.AddListener (() => {
			Event_Onclick_SwitchPayment(wxBtn, "WX");
		});
		Button alBtn = PanelContainer.transform.Find ("Donate/Btn_AL").GetComponent<Button> ();
		alBtn.onClick.AddListener (() => {
			Event_Onclick_SwitchPayment(alBtn, "AL");
		});
    }
    /// <summary>
    /// Activates the QR image that matches the type string ("QQ", "WX" or "AL") and hides the other
    /// two. Any other string leaves all three as they were. The arrow then moves horizontally to
    /// the clicked button's x and keeps its own height.
    /// </summary>
    public void Event_Onclick_SwitchPayment(Button _evtBtn,string _type)
    {
		Transform arrow=PanelContainer.transform.Find ("Donate/Arrow");
		GameObject qq = PanelContainer.transform.Find ("Donate/QRCode_QQ").gameObject;
		GameObject wx = PanelContainer.transform.Find ("Donate/QRCode_WX").gameObject;
		GameObject zfb = PanelContainer.transform.Find ("Donate/QRCode_AL").gameObject;

		switch(_type)
		{
			case "QQ":
				qq.SetActive(true);
				wx.SetActive(false);
				zfb.SetActive(false);
				break;
			case "WX":
				qq.SetActive(false);
				wx.SetActive(true);
				zfb.SetActive(false);
				break;
			case "AL":
				qq.SetActive(false);
				wx.SetActive(false);
				zfb.SetActive(true);
				break;
		}
		arrow.localPosition = new Vector3 (_evtBtn.transform.localPosition.x, arrow.localPosition.y, 0f);

    }
    #endregion

    #region Ranking
    /// <summary>
    /// Menu scene entry; it only opens the ranking panel.
    /// </summary>
    public void Event_OnClick_Ranking()
    {
        ShowPanel(PanelRanking);
    }
    #endregion

    #region MenuBtn
    /// <summary>
    /// When a game is in progress (ContinueGame true), asks for confirmation through the new-game
    /// dialog with a localized title. Otherwise loads "Main" directly.
    /// </summary>
    public void Event_OnClick_StartGame()
    {
        if (PlayerData.Instance.ContinueGame == true)
        {
            Image image = PanelNewGame.transform.Find("Title").GetComponent<Image>();
            image.sprite = Resources.Load("Texture/UI/UI_QuestionDialog_Title_NewGame_" + LanguageType, typeof(Sprite)) as Sprite;
            image.SetNativeSize();
            ShowPanel(PanelNewGame);
        }
        else
        {
            Event_ShowSceneLoader("Main");
        }
    }

    /// <summary>
    /// Sets ContinueGame to true before the "Main" scene starts loading.
    /// </summary>
    public void Event_OnClick_Continue()
    {
        PlayerData.Instance.ContinueGame = true;
        Event_ShowSceneLoader("Main");
    }

    /// <summary>
    /// Loads the localized title, then opens the exit dialog; only its OK button quits.
    /// </summary>
    public void Event_OnClick_ShowExitConfirm()
    {
        Image image = PanelExitGame.transform.Find("Title").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_QuestionDialog_Title_ExitGame_" + LanguageType, typeof(Sprite)) as Sprite;
        image.SetNativeSize();
        ShowPanel(PanelExitGame);
    }

    /// <summary>
    /// HidePanel runs first, so an open dialog such as the accident dialog becomes PreviousPanel.
    /// Cancelling the back-to-menu dialog then reopens it.
    /// </summary>
    public void Event_OnClick_ShowBackMainMenu()
    {
        HidePanel();
        Image image = PanelBackToMenu.transform.Find("Title_BackToMenu").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_QuestionDialog_Title_BackToMenu_" + LanguageType, typeof(Sprite)) as Sprite;
        image.SetNativeSize();
        ShowPanel(PanelBackToMenu);
    }

    /// <summary>
    /// Closes any open dialog, then asks for confirmation with a localized title before
    /// Event_OnClick_ResetGame_Ok rebuilds the level.
    /// </summary>
    public void Event_OnClick_ShowResetGame()
    {
        HidePanel();
        Image image = PanelResetGame.transform.Find("Title_ResetGame").GetComponent<Image>();
        image.sprite = Resources.Load("Texture/UI/UI_QuestionDialog_Title_ResetGame_" + LanguageType, typeof(Sprite)) as Sprite;
        image.SetNativeSize();
        ShowPanel(PanelResetGame);
    }

    /// <summary>
    /// isCancel defaults to true, so the Cancel buttons can take the accident return path; the
    /// options OK handler passes false.
    /// </summary>
    public void Event_OnClick_Cancel(bool isCancel = true)
    {
        HidePanel(isCancel);
    }

    /// <summary>
    /// PopbackTheDisk runs before the stacks are saved, so whatever it changes is part of the saved
    /// state. The stacks and lock data are saved, the level is recorded as the last one played, and
    /// the data is written before BackMainMenuing is set and the "Start" scene starts loading.
    /// </summary>
    public void Event_OnClick_BackMainMenu_Ok()
    {
        MainScript.PopbackTheDisk();  //back disk
        PlayerData.Instance.CurrentLevelData.StackA.SaveStackData(string.Empty);
        PlayerData.Instance.CurrentLevelData.StackB.SaveStackData(string.Empty);
        PlayerData.Instance.CurrentLevelData.StackC.SaveStackData(string.Empty);
        PlayerData.Instance.CurrentLevelData.SaveLockStackData();
        PlayerData.Instance.TheLastLevel = PlayerData.Instance.CurrentLevel;
        PlayerData.Instance.ProcessMiscData(false);
        PlayerData.Instance.SaveData();

        BackMainMenuing = true;
        HidePanel();
        Event_ShowSceneLoader("Start");
    }

    /// <summary>
    /// ContinueGame reads false while ReInit rebuilds the level and is set back to true afterwards.
    /// </summary>
    public void Event_OnClick_ResetGame_Ok()
    {
        PlayerData.Instance.ContinueGame = false;
        ReInit();
        HidePanel();
        PlayerData.Instance.ContinueGame = true;
    }

    /// <summary>
    /// ContinueGame is left false as the "Main" scene starts loading.
    /// </summary>
    public void Event_OnClick_NewGame_Ok()
    {
        HidePanel();
        PlayerData.Instance.ContinueGame = false;
        Event_ShowSceneLoader("Main");
    }

    /// <summary>
    /// Application.Quit has no effect when running inside the Unity Editor.
    /// </summary>
    public void Event_OnClick_ExitGame_Ok()
    {
        Application.Quit();
    }

    /// <summary>
    /// Moves to the next level number, then rebuilds with ContinueGame false during the rebuild and
    /// true afterwards.
    /// </summary>
    public void Event_OnClick_NextChallenge()
    {
        PlayerData.Instance.CurrentLevel++;
        PlayerData.Instance.ContinueGame = false;
        ReInit();
        PlayerData.Instance.ContinueGame = true;
    }

    /// <summary>
    /// Rebuilds the same level, with ContinueGame false during the rebuild and true afterwards.
    /// </summary>
    public void Event_OnClick_ReChallenge()
    {
        PlayerData.Instance.ContinueGame = false;
        ReInit();
        PlayerData.Instance.ContinueGame = true;
    }
    #endregion

    #region Rank Event
    /// <summary>
    /// Only writes a log line.
    /// </summary>
    public void Event_OnClick_GetRankSort()
    {
        Debug.Log("GetRankSort...");
    }

    /// <summary>
    /// Logs and moves the ranking category on one step.
    /// </summary>
    public void Event_OnClick_GetRankData()
    {
        Debug.Log("GetRankData...");

        SwitchRankType();
    }

    /// <summary>
    /// Rotates the three category buttons through the slots. From Level, a click puts MoveTimes in
    /// front, Time second and Level third, and records MoveTimes. The next click puts Time in
    /// front, Level second and MoveTimes third, and so on. The buttons are looked up again on every
    /// call.
    /// </summary>
    private void SwitchRankType()
    {
        Button level = PanelContainer.transform.Find("Ranking/Btn_Level").GetComponent<Button>();
        Button time = PanelContainer.transform.Find("Ranking/Btn_Time").GetComponent<Button>();
        Button moveTimes = PanelContainer.transform.Find("Ranking/Btn_MoveTimes").GetComponent<Button>();

        switch (CurrentRankType)
        {
            case RankType.Level:
                ResizeRankBtn(1,moveTimes);
                ResizeRankBtn(2, time);
                ResizeRankBtn(3, level);
                CurrentRankType = RankType.MoveTimes;
                break;
            case RankType.Time:
                ResizeRankBtn(1, level);
                ResizeRankBtn(2, moveTimes);
                ResizeRankBtn(3, time);
                CurrentRankType = RankType.Level;
                break;
            case RankType.MoveTimes:
                ResizeRankBtn(1, time);
                ResizeRankBtn(2, level);
                ResizeRankBtn(3, moveTimes);
                CurrentRankType = RankType.Time;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Slot 1 is at x 161 with full scale, slot 2 at x 215 with scale 0.8, and slot 3 at x 257 with
    /// scale 0.6, all at y 213. Their alpha is 1, 0.6 and 0.4 respectively. Any other slot number
    /// changes nothing.
    /// </summary>
    private void ResizeRankBtn(int slot ,Button btn)
    {
        switch (slot)
        {
            case 1:
                btn.transform.localPosition = new Vector3(161, 213, 0);
                btn.transform.localScale = Vector3.one;
                btn.transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
                break;
            case 2:
                btn.transform.localPosition = new Vector3(215, 213, 0);
                btn.transform.localScale = Vector3.one * 0.8f;
                btn.transform.GetComponent<Image>().color = new Color(255, 255, 255, 0.6f);
                break;
            case 3:
                btn.transform.localPosition = new Vector3(257, 213, 0);
                btn.transform.localScale = Vector3.one * 0.6f;
                btn.transform.GetComponent<Image>().color = new Color(255, 255, 255, 0.4f);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Random Style
    /// <summary>
    /// Draws three random colours, stores them in PlayerData and applies them as emission colours.
    /// Each zone's base plate and pillar take that zone's colour, while the disks in all three
    /// zones take ColorC. Then spends one StyleColor use and pulses its tip.
    /// </summary>
    public void Event_OnClick_RandomStyleColor()
    {
        //1.store new color
        PlayerData.Instance.ColorA = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        PlayerData.Instance.ColorB = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
        PlayerData.Instance.ColorC = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);

        //2.reset style
        //2.1.reset basePlate color 
        //basePlate-A zone
        MainScript.AZone.transform.Find("BasePlate").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorA);
        //basePlate-B zone
        MainScript.BZone.transform.Find("BasePlate").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorB);
        //basePlate-C zone
        MainScript.CZone.transform.Find("BasePlate").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);

        //2.2.reset disk color
        //Disk-A zone
        MainScript.AZone.transform.Find("Pillar/Head").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorA);
        MainScript.AZone.transform.Find("Pillar/Body").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorA);
        // Every child of DiskCollect is recoloured, whatever its name.
        Transform AZoneStack = MainScript.AZone.transform.Find("DiskCollect");
        for (int i = 0; i < AZoneStack.childCount; i++)
        {
            AZoneStack.GetChild(i).GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
        }

        //Disk-B zone
        MainScript.BZone.transform.Find("Pillar/Head").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorB);
        MainScript.BZone.transform.Find("Pillar/Body").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorB);
        Transform BZoneStack = MainScript.BZone.transform.Find("DiskCollect");
        for (int i = 0; i < BZoneStack.childCount; i++)
        {
            BZoneStack.GetChild(i).GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
        }

        //Disk-C zone
        MainScript.CZone.transform.Find("Pillar/Head").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
        MainScript.CZone.transform.Find("Pillar/Body").GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
        Transform CZoneStack = MainScript.CZone.transform.Find("DiskCollect");
        for (int i = 0; i < CZoneStack.childCount; i++)
        {
            CZoneStack.GetChild(i).GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.ColorC);
        }

        //3.UI style
        //set count
        PlayerData.MiscKey type = PlayerData.MiscKey.StyleColor;
        // UpdateRandomCount then disables the button and hides the tip once the count reaches 0.
        PlayerData.Instance.SetStyleCount(type, PlayerData.Instance.GetStyleCount(type) - 1);
        UpdateRandomCount(type, true);
    }

    /// <summary>
    /// Picks a style index from 0 to 9 that differs from the current one, drawing again until it
    /// does: with current 4, a draw of 4 is redrawn. It loads the matching meshes, puts the disk
    /// mesh on the template disk, calls BasePlateInit, restyles all three zones, and spends one
    /// StyleDisk use.
    /// </summary>
    public void Event_OnClick_RandomStyleDisk()
    {
        // With ten values, the redraw loop always ends, because only one value is excluded.
        int random = UnityEngine.Random.Range(0, 10);
        while (PlayerData.Instance.StyleDiskValue == random)
        {
            random = UnityEngine.Random.Range(0, 10);
        }
        PlayerData.Instance.StyleDiskValue = random;

        // A missing resource gives null, and index 0 is then used as the fallback mesh.
        Mesh randomBasePlateMesh = Resources.Load("Meshes/BasePlate_" + random, typeof(Mesh)) as Mesh;
        Mesh randomDiskMesh = Resources.Load("Meshes/Disk_" + random, typeof(Mesh)) as Mesh;

        //name error return backup mesh
        if (randomBasePlateMesh == null)
        {
            randomBasePlateMesh = Resources.Load("Meshes/BasePlate_0", typeof(Mesh)) as Mesh;
        }
        if (randomDiskMesh == null)
        {
            randomDiskMesh = Resources.Load("Meshes/Disk_0", typeof(Mesh)) as Mesh;
        }

        // The template disk gets the new mesh and collider before BasePlateInit and the zone
        // updates run.
        MainScript.OraginalDisk.GetComponent<MeshFilter>().sharedMesh = randomDiskMesh;
        MainScript.OraginalDisk.GetComponent<MeshCollider>().sharedMesh = randomDiskMesh;
        MainScript.BasePlateInit();

        //reset all basePlate,Disk;
        ResetZoneStyle(MainScript.AZone, random, randomBasePlateMesh, randomDiskMesh);
        ResetZoneStyle(MainScript.BZone, random, randomBasePlateMesh, randomDiskMesh);
        ResetZoneStyle(MainScript.CZone, random, randomBasePlateMesh, randomDiskMesh);

        //set count
        PlayerData.MiscKey type = PlayerData.MiscKey.StyleDisk;
        PlayerData.Instance.SetStyleCount(type, PlayerData.Instance.GetStyleCount(type) - 1);
        UpdateRandomCount(type, true);
    }

    /// <summary>
    /// Applies a style index to one zone: the base plate mesh, collider and textures, then every
    /// disk under DiskCollect except a child named "Selected". Textures are loaded as
    /// "Texture/Model/BasePlate_&lt;n&gt;_Albedo" and the like, falling back to index 0. The two
    /// shared disk materials are set on every call, so three calls leave them with the same
    /// textures.
    /// </summary>
    private void ResetZoneStyle(GameObject zone, int randomID, Mesh randomBasePlateMesh, Mesh randomDiskMesh)
    {
        Transform basePlate = zone.transform.Find("BasePlate");
        //reset basePlate shape
        basePlate.GetComponent<MeshFilter>().sharedMesh = randomBasePlateMesh;
        basePlate.GetComponent<MeshCollider>().sharedMesh = randomBasePlateMesh;
        //reset basePlate texture
        Texture texture = Resources.Load("Texture/Model/BasePlate_" + randomID + "_Albedo", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/BasePlate_0_Albedo", typeof(Texture)) as Texture;
        }
        basePlate.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);

        texture = Resources.Load("Texture/Model/BasePlate_" + randomID + "_Emission", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/BasePlate_0_Emission", typeof(Texture)) as Texture;
        }
        basePlate.GetComponent<Renderer>().material.SetTexture("_EmissionMap", texture);

        //reset Orignal-Disk texture
        texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Albedo", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/Disk_0_Albedo", typeof(Texture)) as Texture;
        }
        MainScript.DiskMaterial.SetTexture("_MainTex", texture);

        texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Emission", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/Disk_0_Emission", typeof(Texture)) as Texture;
        }
        MainScript.DiskMaterial.SetTexture("_EmissionMap", texture);

        //reset locked disk material
        texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Albedo", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/Disk_0_Albedo", typeof(Texture)) as Texture;
        }
        MainScript.DiskMaterialLock.SetTexture("_MainTex", texture);

        texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Emission", typeof(Texture)) as Texture;
        if (texture == null)
        {
            texture = Resources.Load("Texture/Model/Disk_0_Emission", typeof(Texture)) as Texture;
        }
        MainScript.DiskMaterialLock.SetTexture("_EmissionMap", texture);

        //reset all disk
        Transform diskCollect = zone.transform.Find("DiskCollect");
        //3.2.disk update
        for (int i = 0; i < diskCollect.childCount; i++)
        {
            // A child named "Selected" keeps its current mesh and textures.
            if (diskCollect.GetChild(i).name == "Selected")
            {
                continue;
            }
            diskCollect.GetChild(i).GetComponent<MeshFilter>().sharedMesh = randomDiskMesh;
            diskCollect.GetChild(i).GetComponent<MeshCollider>().sharedMesh = randomDiskMesh;
            texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Albedo", typeof(Texture)) as Texture;
            if (texture == null)
            {
                texture = Resources.Load("Texture/Model/Disk_0_Albedo", typeof(Texture)) as Texture;
            }
            diskCollect.GetChild(i).GetComponent<Renderer>().material.SetTexture("_MainTex", texture);

            texture = Resources.Load("Texture/Model/Disk_" + randomID + "_Emission", typeof(Texture)) as Texture;
            if (texture == null)
            {
                texture = Resources.Load("Texture/Model/Disk_0_Emission", typeof(Texture)) as Texture;
            }
            diskCollect.GetChild(i).GetComponent<Renderer>().material.SetTexture("_EmissionMap", texture);
        }
    }

    /// <summary>
    /// Picks a mountain style from 0 to 4 that differs from the current one, stores it before
    /// calling ChangeStyleMountain, then spends one StyleMountain use and pulses its tip.
    /// </summary>
    public void Event_OnClick_RandomStyleMountain()
    {
        int random = UnityEngine.Random.Range(0, 5);
        while (PlayerData.Instance.StyleMountainValue == random)
        {
            random = UnityEngine.Random.Range(0, 5);
        }
        PlayerData.Instance.StyleMountainValue = random;

        MainScript.ChangeStyleMountain();

        PlayerData.MiscKey type = PlayerData.MiscKey.StyleMountain;
        PlayerData.Instance.SetStyleCount(type, PlayerData.Instance.GetStyleCount(type) - 1);
        UpdateRandomCount(type, true);
    }
    #endregion

    #endregion
}
