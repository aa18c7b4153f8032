/*
 * Runs a three-stack disk puzzle scene: Start finds the scene objects, then InitHanoi sizes the
 * plates, rebuilds the stacks from saved strings or a fresh tower on stack A, and refreshes the
 * info bars. Update raycasts each mouse release into StackTheDisk, which picks up a disk on one
 * click and tries to place it on the next, saving all stacks after each successful placement. A
 * repeating TimeBarUpdate tick advances the clock and, on difficulty 1, drains energy until
 * LockDisk marks a disk that must be carried to a chosen stack before UnlockDisk restores energy.
 * Most game state lives in PlayerData.Instance.CurrentLevelData, which every method here reads and
 * writes.
 */
using UnityEngine;
using SuperLibrary;
using SuperLibrary.ToolKit;
using SuperLibrary.ToolKit.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class Main : MonoBehaviour {

	/// <summary>
	/// Root of the three zones and scenery; Update and BasePlateInit read its rotation and
	/// children, so Start must resolve it before InitHanoi runs.
	/// </summary>
	private GameObject Plates;

	/// <summary>
	/// ZonePhysicBounds
	/// </summary>
	[HideInInspector]
	public GameObject AZone;
	[HideInInspector]
	public GameObject BZone;
	[HideInInspector]
	public GameObject CZone;

	/// <summary>
	/// BasePlate size unified with the other two to ensure that it is correct
	/// </summary>
	[HideInInspector]
	public GameObject BasePlateBounds;

	/// <summary>
	/// Disk prefab loaded in Start; GenerateDisk swaps its shared mesh before each Instantiate, and
	/// InitHanoi measures diskThickness from its bounds.
	/// </summary>
	[HideInInspector]
	public GameObject OraginalDisk;
	/// <summary>
	/// Marker parented to the unlock stack's zone while a disk is locked; hidden again by
	/// UnlockDisk.
	/// </summary>
	private GameObject UnlockArrow;
	/// <summary>
	/// Highlight shown under the held disk; parked back under CZone whenever no disk is held.
	/// </summary>
	private GameObject Selected;
	private GameObject InfoBarContainer;
	private GameObject ButtonContainer;
	private Text ComboText;
	private Text LevelBarText;
	private Text TimeBarText;
	private Text StepBarText;
	private Image Energy;
	private AudioSource Audio_StackPushError;
	private AudioSource Audio_DiskPopup;
	private AudioSource Audio_DiskDropdown;
	[HideInInspector]
	public AudioSource Audio_Forzen;
	private AudioSource Audio_Recover;
	/// <summary>
	/// While true, Update ignores mouse releases, so no disk can be picked or placed behind an open
	/// panel.
	/// </summary>
	public static bool PanelIsVisible = false;
	/// <summary>
	/// Height of one disk, measured in InitHanoi; it spaces generated disks vertically and sets
	/// pillar height, so it must be set before BasePlateInit and LevelInit.
	/// </summary>
	private float diskThickness;
	[HideInInspector]
	public Material DiskMaterial;
	[HideInInspector]
	public Material DiskMaterialLock;
	public static bool RollLocked = false;
	public static bool CameraReseting = false;
	private UIEvent UIEventScript;
	/// <summary>
	/// Disk picked up and not yet placed; null means the next click picks up instead of placing.
	/// </summary>
	private GameObject currentPopDisk;
	private int wasteTimeCounter;
	/// <summary>
	/// Counts 0.02 s ticks of TimeBarUpdate; every 50 ticks add one second to the elapsed time.
	/// </summary>
	private int elapsedTimeCounter;
	public Light Sun;
	public ParticleSystem Dust;
	/// <summary>
	/// Counts ComboAttack calls; once it reaches 10 while a combo of 3 or more is shown, a style
	/// reward is granted and it resets to 0.
	/// </summary>
	private int StyleComboCount;

	/// <summary>
	/// Disk and plate x/y scale is id * sizeStep + baseDiskSize, so disk 5 gets 0.8 and a level-5
	/// base plate gets the same 0.8 as its largest disk.
	/// </summary>
	private float sizeStep = 0.1f;
	private float baseDiskSize = 0.3f;
	private float basePlateThickness = 0.1f;
	/// <summary>
	/// -1 means not measured yet; BasePlateInit resets it so the first PillarInit call of each
	/// build measures it once.
	/// </summary>
	private float basePlateRadius = -1;

	/// <summary>
	/// Windowed portrait resolution on the Windows player, full screen elsewhere.
	/// </summary>
	private void ResolutionSet()
	{
		// 0.5625 is width over height, so the window is portrait.
		float aspect = 0.5625f;
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// Example: a 1080-high display gives 1000 after the 80 subtraction and a width of
			// (int)562.5 = 562; a smaller display gives 640 high and 360 wide.
			float height = 1080f;
			if (Screen.currentResolution.height < 1080)
			{
				height = 720f;
			}
			height -= 80f;
			Screen.SetResolution((int)(height * aspect), (int)height, false);
		}
		else
		{
			Screen.fullScreen = true;
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
		}
	}

	/// <summary>
	/// (Invoke) StyleMountain 0 - 7
	/// </summary>
	public void ChangeStyleMountain()
	{
		// Texture.
		Texture tex = Resources.Load("Texture/Model/Mountain_Albed_" + PlayerData.Instance.StyleMountainValue, typeof(Texture)) as Texture;
		// Unknown style values fall back to the first mountain texture, but only values 0 to 4
		// change the rest of the scenery in the switch below.
		if (tex == null)
		{
			tex = Resources.Load("Texture/Model/Mountain_Albed_0", typeof(Texture)) as Texture;
		}
		GameObject Mountain = GameObject.Find("Mountain").gameObject;
		Mountain.GetComponent<MeshRenderer>().material.mainTexture = tex;

		// Each case restyles particles, sun, clouds, rocks, trees and background; .material gives
		// each renderer its own material instance, while sharedMaterial (case 1 trunks) changes
		// the asset every renderer using it shares.
		switch (PlayerData.Instance.StyleMountainValue)
		{
			case 0 :
				// Particle.
				tex = Resources.Load("Texture/Model/Particle" + UnityEngine.Random.Range(0, 8), typeof(Texture)) as Texture;
				GameObject.Find("Particle").gameObject.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", tex);
	
				// Sun.
				GameObject.Find("Sun").gameObject.GetComponent<Light>().color = GetColor(232, 93, 25, 255);

				// Clouds.
				GameObject clouds = GameObject.Find("Clouds").gameObject;
				for (int i = 0; i < clouds.transform.childCount; i++)
				{
					GameObject cloud = clouds.transform.GetChild(i).gameObject;
					cloud.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(255, 255, 255, 255));
				}
		
				// Rocks.
				GameObject rocks = GameObject.Find("Rocks").gameObject;
				for (int i = 0; i < rocks.transform.childCount; i++)
				{
					GameObject rock = rocks.transform.GetChild(i).gameObject;
					rock.gameObject.SetActive(true);
					rock.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(107, 122, 160, 255));
					// Every rock must have a child named Snow and every tree Crown, Trunk and
					// Snow, or Find returns null and the chained call throws.
					rock.transform.Find("Snow").gameObject.SetActive(false);
				}
		
				// Trees
				GameObject trees = GameObject.Find("Trees").gameObject;
				for (int i = 0; i < trees.transform.childCount; i++)
				{
					GameObject tree = trees.transform.GetChild(i).gameObject;
					tree.gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(134, 148, 107, 255));
					tree.transform.Find("Trunk").gameObject.SetActive(true);
					tree.transform.Find("Trunk").gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(75, 83, 60, 255));
					tree.transform.Find("Snow").gameObject.SetActive(false);
				}

				// Background.
				Camera.main.backgroundColor = GetColor(55, 190, 255, 255);
				break;

			case 1 :
				// Particle.
				tex = Resources.Load("Texture/Model/Particle" + UnityEngine.Random.Range(0, 8), typeof(Texture)) as Texture;
				GameObject.Find("Particle").gameObject.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", tex);
	
				// Sun.
				GameObject.Find("Sun").gameObject.GetComponent<Light>().color = GetColor(232, 93, 25, 255);
	
				// Clouds.
				clouds = GameObject.Find("Clouds").gameObject;
				for (int i = 0; i < clouds.transform.childCount; i++)
				{
					GameObject cloud = clouds.transform.GetChild(i).gameObject;
					cloud.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(135, 255, 135, 255));
				}
		
				// Rocks.
				rocks = GameObject.Find("Rocks").gameObject;
				for (int i = 0; i < rocks.transform.childCount; i++)
				{
					GameObject rock = rocks.transform.GetChild(i).gameObject;
					rock.gameObject.SetActive(true);
					rock.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(90, 255, 90, 255));
					rock.transform.Find("Snow").gameObject.SetActive(false);
				}
		
				// Trees
				trees = GameObject.Find("Trees").gameObject;
				for (int i = 0; i < trees.transform.childCount; i++)
				{
					GameObject tree = trees.transform.GetChild(i).gameObject;
					tree.gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.SetActive(false);
					tree.transform.Find("Trunk").gameObject.SetActive(true);
					tree.transform.Find("Trunk").gameObject.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", GetColor(50, 50, 50, 255));
					tree.transform.Find("Snow").gameObject.SetActive(false);
				}

				// Background.
				Camera.main.backgroundColor = GetColor(0, 80, 120, 255);
				break;

			case 2 :
				// Particle.
				tex = Resources.Load("Texture/Model/Particle" + UnityEngine.Random.Range(20, 22), typeof(Texture)) as Texture;
				GameObject.Find("Particle").gameObject.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", tex);
		
				// Clouds.
				clouds = GameObject.Find("Clouds").gameObject;
				// Sun.
				GameObject.Find("Sun").gameObject.GetComponent<Light>().color = GetColor(232, 93, 25, 255);

				for (int i = 0; i < clouds.transform.childCount; i++)
				{
					GameObject cloud = clouds.transform.GetChild(i).gameObject;
					cloud.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(255, 255, 255, 255));
				}

				// Rocks.
				rocks = GameObject.Find("Rocks").gameObject;
				for (int i = 0; i < rocks.transform.childCount; i++)
				{
					GameObject rock = rocks.transform.GetChild(i).gameObject;
					rock.gameObject.SetActive(true);
					rock.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(107, 122, 160, 255));
					// Only this style turns the snow layers on, on rocks and trees alike.
					rock.transform.Find("Snow").gameObject.SetActive(true);
				}
		
				// Trees
				trees = GameObject.Find("Trees").gameObject;
				for (int i = 0; i < trees.transform.childCount; i++)
				{
					GameObject tree = trees.transform.GetChild(i).gameObject;
					tree.gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(180, 180, 180, 255));
					tree.transform.Find("Trunk").gameObject.SetActive(true);
					tree.transform.Find("Trunk").gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(143, 143, 143, 255));
					tree.transform.Find("Snow").gameObject.SetActive(true);
				}

				// Background.
				Camera.main.backgroundColor = GetColor(190, 190, 190, 255);
				break;

			case 3 :
				// Particle.
				tex = Resources.Load("Texture/Model/Particle" + UnityEngine.Random.Range(0, 8), typeof(Texture)) as Texture;
				GameObject.Find("Particle").gameObject.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", tex);
		
				// Background.
				Camera.main.backgroundColor = GetColor(100, 100, 100, 255);

				// Sun.
				GameObject.Find("Sun").gameObject.GetComponent<Light>().color = GetColor(70, 75, 99, 255);

				// Clouds.
				clouds = GameObject.Find("Clouds").gameObject;
				for (int i = 0; i < clouds.transform.childCount; i++)
				{
					GameObject cloud = clouds.transform.GetChild(i).gameObject;
					cloud.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(0, 0, 0, 255));
				}

				// Rocks.
				rocks = GameObject.Find("Rocks").gameObject;
				for (int i = 0; i < rocks.transform.childCount; i++)
				{
					GameObject rock = rocks.transform.GetChild(i).gameObject;
					rock.gameObject.SetActive(true);
					rock.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(90, 76, 70, 255));
					rock.transform.Find("Snow").gameObject.SetActive(false);
				}
		
				// Trees
				trees = GameObject.Find("Trees").gameObject;
				for (int i = 0; i < trees.transform.childCount; i++)
				{
					GameObject tree = trees.transform.GetChild(i).gameObject;
					tree.gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.SetActive(false);
					tree.transform.Find("Snow").gameObject.SetActive(false);
					tree.transform.Find("Trunk").gameObject.SetActive(true);
					tree.transform.Find("Trunk").gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(34, 62, 86, 255));
				}
				break;

			case 4 :
				// Particle.
				tex = Resources.Load("Texture/Model/Particle" + UnityEngine.Random.Range(0, 8), typeof(Texture)) as Texture;
				GameObject.Find("Particle").gameObject.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", tex);
		
				// Background.
				Camera.main.backgroundColor = GetColor(0, 50, 70, 255);
	
				// Sun.
				GameObject.Find("Sun").gameObject.GetComponent<Light>().color = GetColor(232, 93, 25, 255);
	
				// Clouds.
				clouds = GameObject.Find("Clouds").gameObject;
				for (int i = 0; i < clouds.transform.childCount; i++)
				{
					GameObject cloud = clouds.transform.GetChild(i).gameObject;
					cloud.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(158, 207, 255, 255));
				}

				// Rocks.
				rocks = GameObject.Find("Rocks").gameObject;
				for (int i = 0; i < rocks.transform.childCount; i++)
				{
					GameObject rock = rocks.transform.GetChild(i).gameObject;
					rock.gameObject.SetActive(true);
					rock.gameObject.GetComponent<Renderer>().material.SetColor("_Color", GetColor(0, 142, 255, 255));
					rock.transform.Find("Snow").gameObject.SetActive(false);
				}
		
				// Trees
				trees = GameObject.Find("Trees").gameObject;
				for (int i = 0; i < trees.transform.childCount; i++)
				{
					GameObject tree = trees.transform.GetChild(i).gameObject;
					tree.gameObject.SetActive(true);
					tree.transform.Find("Crown").gameObject.SetActive(false);
					tree.transform.Find("Snow").gameObject.SetActive(false);
					// In this style the tree objects stay active but all three of their child
					// parts are hidden.
					tree.transform.Find("Trunk").gameObject.SetActive(false);
				}
				break;
		}

	}

	/// <summary>
	/// Converts 0-255 channel values to Unity's 0-1 range, for example 232 becomes about 0.91 and
	/// 255 becomes 1.
	/// </summary>
	public static Color GetColor(float R, float G, float B, float A)
	{
		return new Color(R / 255, G / 255, B / 255, A / 255);
	}

	// Use this for initialization
	void Start() { 
		// Runs in every scene, before the scene-name check, so Mountain, Particle, Sun, Clouds,
		// Rocks and Trees must exist in each scene that uses this component.
		ChangeStyleMountain();

		Plates = GameObject.Find("Hanoi/Plates");
		// Only the Main scene has the puzzle objects; other scenes just resume the background
		// music.
		if (SceneManager.GetActiveScene().name == "Main")
		{
			AZone = Plates.transform.Find("AZone").gameObject;
			BZone = Plates.transform.Find("BZone").gameObject;
			CZone = Plates.transform.Find("CZone").gameObject;
			BasePlateBounds = Plates.transform.Find("BasePlateBounds").gameObject;

			OraginalDisk = Resources.Load("Prefab/Disk", typeof(GameObject)) as GameObject;

			UnlockArrow = CZone.transform.Find("UnlockArrow").gameObject;
			Selected = CZone.transform.Find("Selected").gameObject;

			// Audio
			Audio_StackPushError = Audios.Instance.GetAudio(Audios.Name.StackPushError.ToString());
			Audio_DiskDropdown = Audios.Instance.GetAudio(Audios.Name.DiskDropdown.ToString());
			Audio_DiskPopup = Audios.Instance.GetAudio(Audios.Name.DiskPopup.ToString());
			Audio_Recover = Audios.Instance.GetAudio(Audios.Name.Recover.ToString());
			Audio_Forzen = Audios.Instance.GetAudio(Audios.Name.Forzen.ToString());

			// UI
			GameObject Canvas = GameObject.Find("Canvas");
			InfoBarContainer = Canvas.transform.Find("InfoBarContainer").gameObject;
			ButtonContainer = Canvas.transform.Find("ButtonContainer").gameObject;

			LevelBarText = InfoBarContainer.transform.Find("Level/Text").GetComponent<Text>();
			TimeBarText = InfoBarContainer.transform.Find("Time/Text").GetComponent<Text>();
			StepBarText = InfoBarContainer.transform.Find("Step/Text").GetComponent<Text>();
			ComboText = Canvas.transform.Find("Combo").GetComponent<Text>();
			Energy = ButtonContainer.transform.Find("Energy/Value").GetComponent<Image>();

			// Material
			DiskMaterial = Resources.Load("Materials/Disk", typeof(Material)) as Material;
			DiskMaterialLock = Resources.Load("Materials/DiskLock", typeof(Material)) as Material;

			// References
			UIEventScript = Canvas.GetComponent<UIEvent>();
		}
		else
		{
			BGMControl.Instance.ContinuePlay();
		}

		ResolutionSet();

		// InitHanoi needs every reference found above, so it is only reached in the Main scene
		// after they are set.
		if (SceneManager.GetActiveScene().name == "Main")
		{
			DEBUGAREA();
			InitHanoi();
		}
		else
		{
		}
	}

	private void DEBUGAREA()
	{
	}

	/// <summary>
	/// Counter time bar update timer, which  is Off and ON.
	/// </summary>
	public void StartTimeBarUpdate()
	{
		// Guards against stacking a second repeating timer, which would make the clock run twice
		// as fast.
		if (!IsInvoking("TimeBarUpdate"))
		{
			InvokeRepeating("TimeBarUpdate", 0, 0.02f);	// 0.02s
		}
	}
	public void StopTimeBarUpdate()
	{
		CancelInvoke("TimeBarUpdate");
	}

	public void TimeBarUpdate()
	{
		// The tick keeps running but does nothing outside the Main scene.
		if (SceneManager.GetActiveScene().name != "Main")
		{
			return;
		}

		// Counts to 3000 and wraps to 0; nothing else here reads it.
		if (wasteTimeCounter >= 3000) {
			wasteTimeCounter = 0;
		}
		// After a reset the counter holds 1 and fires again at 50, so each second takes 50 ticks
		// of 0.02 s.
		if (elapsedTimeCounter >= 50) {
			PlayerData.Instance.CurrentLevelData.ElapsedTime.Seconds ++;
			PlayerData.Instance.CurrentLevelData.UnSavedElapsedTime.Seconds ++;

			elapsedTimeCounter = 0;
		}

		wasteTimeCounter ++;
		elapsedTimeCounter ++;

		if (PlayerData.Instance.Difficulty == 1 && !PlayerData.Instance.EnergyForzen)
		{
			// Energy runs from FullEnergy down, one unit per tick.
			Energy.fillAmount = PlayerData.Instance.CurrentLevelData.CurrentEnergy / PlayerData.FullEnergy;
			// Reaching empty refills energy first, so the accident panel is shown once rather than
			// on every following tick.
			if (Energy.fillAmount <= 0)
			{
				PlayerData.Instance.CurrentLevelData.CurrentEnergy = PlayerData.FullEnergy;
				UIEventScript.ShowAccidentPanel();
			}
	
			// While RecoveringEnergy is refilling, the drain pauses so the two do not fight.
			if (!PlayerData.Instance.EnergyRecovering)
			{
				PlayerData.Instance.CurrentLevelData.CurrentEnergy --;
			}
	
			// Exception.
			if (PlayerData.Instance.CurrentLevelData.CurrentEnergy <= 3000 && !PlayerData.Instance.CurrentLevelData.DiskLocked && !PlayerData.Instance.EnergyRecovering)
			{
				LockDisk();
	
				UIEventScript.PlayWarning();
			}
		}
		
		UpdateTimeBarText();
	}

	/// <summary>
	/// Marks the top disk of a locked stack with the lock material and points the arrow at the
	/// stack it must be carried to; LevelInit also calls it to redraw a lock restored from save.
	/// </summary>
	private void LockDisk() {
		PlayerData.Instance.CurrentLevelData.DiskLocked = true;
		System.Random random = new System.Random((int)Time.realtimeSinceStartup * 10000);
		// All six ordered pairs of distinct stacks, as locked stack and unlock stack.
		LockStackPool[] lockStackPools = {
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackA, PlayerData.Instance.CurrentLevelData.StackB),
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackA, PlayerData.Instance.CurrentLevelData.StackC),
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackB, PlayerData.Instance.CurrentLevelData.StackA),
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackB, PlayerData.Instance.CurrentLevelData.StackC),
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackC, PlayerData.Instance.CurrentLevelData.StackA),
			new LockStackPool(PlayerData.Instance.CurrentLevelData.StackC, PlayerData.Instance.CurrentLevelData.StackB)
		};

		// A pair restored from save is reused; otherwise C is tried first with B as target, and a
		// random pair is drawn until the locked stack has at least one disk.
		if (PlayerData.Instance.CurrentLevelData.LockedStack == null || PlayerData.Instance.CurrentLevelData.UnlockStack == null)
		{
			PlayerData.Instance.CurrentLevelData.LockedStack = PlayerData.Instance.CurrentLevelData.StackC;
			PlayerData.Instance.CurrentLevelData.UnlockStack = PlayerData.Instance.CurrentLevelData.StackB;

			while (PlayerData.Instance.CurrentLevelData.LockedStack.Count <= 0)
			{
				// The scope is from min to max - 1.
				int randomIdx = random.Next(0, 6);
				PlayerData.Instance.CurrentLevelData.LockedStack = lockStackPools[randomIdx].LockedStack;
				PlayerData.Instance.CurrentLevelData.UnlockStack = lockStackPools[randomIdx].UnlockStack;
			}
		}

		// The disk to carry is whatever is on top of the locked stack at this moment.
		PlayerData.Instance.CurrentLevelData.LockedDisk = PlayerData.Instance.CurrentLevelData.LockedStack.HanoiPeek();

		// Disk textures follow the disk style and fall back to style 0 when that style has none.
		Texture tex = Resources.Load("Texture/Model/Disk_" + PlayerData.Instance.StyleDiskValue + "_Albedo", typeof(Texture)) as Texture;
		if (tex == null)
		{
			tex = Resources.Load("Texture/Model/Disk_0_Albedo", typeof(Texture)) as Texture;
		}
		DiskMaterialLock.SetTexture("_MainTex", tex);

		tex = Resources.Load("Texture/Model/Disk_" + PlayerData.Instance.StyleDiskValue + "_Emission", typeof(Texture)) as Texture;
		if (tex == null)
		{
			tex = Resources.Load("Texture/Model/Disk_0_Emission", typeof(Texture)) as Texture;
		}
		DiskMaterialLock.SetTexture("_EmissionMap", tex);

		// One random colour is shared by the locked disk's glow and the arrow so the player can
		// pair them.
		Color randomEmissionColor = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);

		DiskMaterialLock.SetColor("_EmissionColor", randomEmissionColor);
		PlayerData.Instance.CurrentLevelData.LockedDisk.GetComponent<MeshRenderer>().material = DiskMaterialLock;

		UnlockArrow.SetActive(true);
		UnlockArrow.transform.SetParent(PlayerData.Instance.CurrentLevelData.UnlockStack.stackZone);
		// The arrow floats 0.5 above the target pillar's top in the zone's local space.
		UnlockArrow.transform.localPosition = new Vector3(0, PlayerData.Instance.CurrentLevelData.UnlockStack.pillarTop.localPosition.y + 0.5f, 0);
		UnlockArrow.transform.Find("Arrow").GetComponent<Renderer>().material.SetColor("_EmissionColor", randomEmissionColor);
	}

	/// <summary>
	/// Unlock the disk and wait for UI event.
	/// </summary>
	public void UnlockDisk(bool counterUnlockTimes = true)
	{
		// The body clears all lock state, hides the arrow, stops the warning and starts an energy
		// refill.
		if (SceneManager.GetActiveScene().name != "Main")
		{
			return;
		}

		// Null when nothing was locked, for example when InitHardMode calls this on normal
		// difficulty.
		if (PlayerData.Instance.CurrentLevelData.LockedDisk != null)
		{
			PlayerData.Instance.CurrentLevelData.LockedDisk.GetComponent<MeshRenderer>().material = DiskMaterial;
		}

		PlayerData.Instance.CurrentLevelData.DiskLocked = false;
		PlayerData.Instance.CurrentLevelData.LockedStack = null;
		PlayerData.Instance.CurrentLevelData.UnlockStack = null;
		PlayerData.Instance.CurrentLevelData.LockedDisk = null;

		UnlockArrow.SetActive(false);
		UIEventScript.StopWarning();

		RecoverEnergy();
		// InitHardMode passes false, so clearing a lock there neither counts an unlock nor gives a
		// reward.
		if (counterUnlockTimes)
		{
			PlayerData.Instance.CurrentLevelData.UnlockTimes ++;
			PlayerData.Instance.CurrentLevelData.UnSavedUnlockTimes ++; // Use me to save UnlockTimes.

			// Random Gift.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				PlayerData.Instance.ForzenBall ++;
				UIEventScript.ForzenButtonIsActive();
			}
			else
			{
				PlayerData.Instance.RecoverBall ++;
				UIEventScript.RecoverButtonIsActive();
			}
		}
	}

	public void RecoverEnergy()
	{
		// Nothing to do when already full, so no sound plays and no refill starts.
		if (PlayerData.Instance.CurrentLevelData.CurrentEnergy >= PlayerData.FullEnergy)
		{
			return;
		}

		if (PlayerData.Instance.EnergyForzen)
		{
			UIEventScript.UnForzen();
		}
		// While set, TimeBarUpdate stops draining and cannot lock a disk; RecoveringEnergy clears
		// it on reaching FullEnergy.
		PlayerData.Instance.EnergyRecovering = true;
		
		Audio_Recover.volume = PlayerData.Instance.SoundVolume;
		Audio_Recover.Play();
		
		// Each RecoveringEnergy call adds 3 until FullEnergy is reached, then CancelInvoke stops every
		// repeating call of that name.
		InvokeRepeating("RecoveringEnergy", 0f, 0.001f);
	}
	private void RecoveringEnergy()
	{
		// Integer 30 / 10 is exactly 3.
		PlayerData.Instance.CurrentLevelData.CurrentEnergy += (30 / 10);
		if (PlayerData.Instance.CurrentLevelData.CurrentEnergy >= PlayerData.FullEnergy)
		{
			// Clamped so the last step of 3 never leaves energy above FullEnergy.
			PlayerData.Instance.CurrentLevelData.CurrentEnergy = PlayerData.FullEnergy;
			PlayerData.Instance.EnergyRecovering = false;
			CancelInvoke("RecoveringEnergy");
		}
	}

	// Update is called once per frame
	void Update() {
		if (SceneManager.GetActiveScene().name == "Main")
		{
			SuperDebug.Log4GUI(new KeyValuePair<string, object>[] {
				SuperDebug.Info("TouchCount", Input.touchCount)
			});
			
			// Input is ignored while the return to the main menu is underway.
			if (UIEventScript.BackMainMenuing)
			{
				return;
			}
	
			if (Input.GetMouseButtonUp(0) && !PanelIsVisible)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit raycastHit = new RaycastHit();
				// The hit object must carry a ZoneCollider; its type chooses stack A, B or C, and
				// disks get the same component in GenerateDisk so clicking a disk targets its
				// stack.
				if (Physics.Raycast(ray, out raycastHit))
				{
					ZoneCollider zoneCollider = raycastHit.collider.GetComponent<ZoneCollider>();
					switch (zoneCollider.type)
					{
						case HanoiType.A :
							StackTheDisk(PlayerData.Instance.CurrentLevelData.StackA, DiskMaterial);
							break;
						case HanoiType.B :
							StackTheDisk(PlayerData.Instance.CurrentLevelData.StackB, DiskMaterial);
							break;
						case HanoiType.C :
							StackTheDisk(PlayerData.Instance.CurrentLevelData.StackC, DiskMaterial);
							break;
					}
				}
			}

			// Disable rotation for BasePlate.
			if (CameraControl.inPress)
			{
				// Counter-rotates the bounds against the plates' rotation so it keeps its world
				// orientation while the camera is being dragged.
				BasePlateBounds.transform.localEulerAngles = -Plates.transform.localEulerAngles;
			}

			// Flip text to match the point of the camera.
			AZone.transform.Find("DiskInfo").transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x, -Plates.transform.localEulerAngles.y, 0);
			BZone.transform.Find("DiskInfo").transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x, -Plates.transform.localEulerAngles.y, 0);
			CZone.transform.Find("DiskInfo").transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x, -Plates.transform.localEulerAngles.y, 0);
		}
	}

	/// <summary>
	/// (Event to Main.InitHanoi) invoking from the AndroidBackProcess function
	/// </summary>
	public void InitHanoi() {
		if (SceneManager.GetActiveScene().name != "Main")
		{
			return;
		}
		// When continuing, the level shown is the one that was open when the scene was last left.
		if (PlayerData.Instance.ContinueGame)
		{
			PlayerData.Instance.CurrentLevel = PlayerData.Instance.TheLastLevel;
		}
		// Selected disk step indicator Disable.
		Selected.SetActive(false);
		// Parking the indicator under CZone keeps it alive when disks are destroyed by HanoiClear.
		Selected.transform.parent = CZone.transform;

		// Fresh stack objects replace any earlier ones; LevelInit then fills them with disks.
		PlayerData.Instance.CurrentLevelData.StackA = new HanoiStack(AZone.transform.Find("DiskCollect").gameObject, HanoiType.A, "StackA");
		PlayerData.Instance.CurrentLevelData.StackB = new HanoiStack(BZone.transform.Find("DiskCollect").gameObject, HanoiType.B, "StackB");
		PlayerData.Instance.CurrentLevelData.StackC = new HanoiStack(CZone.transform.Find("DiskCollect").gameObject, HanoiType.C, "StackC");

		// ButtonObject Fix.
		PanelIsVisible = false;

		// Measured here because BasePlateInit sizes pillars from it and GenerateDisk spaces disks
		// by it.
		diskThickness = OraginalDisk.GetComponent<MeshRenderer>().bounds.size.y;

		// Assistent.
		currentPopDisk = null;

		BasePlateInit();

		// A new game resets counters and saved stacks; a continued game keeps them so LevelInit
		// can rebuild from save.
		if (!PlayerData.Instance.ContinueGame) {
			// Restore values.
			PlayerData.Instance.CurrentLevelData.CompletedDisk = 0;
			PlayerData.Instance.CurrentLevelData.ElapsedStep = 0;
			PlayerData.Instance.CurrentLevelData.ElapsedTime.Reset();
			PlayerData.Instance.CurrentLevelData.CurrentEnergy = PlayerData.FullEnergy;	// 90s on HardMode
			PlayerData.Instance.CurrentLevelData.DiskLocked = false;
			Energy.fillAmount = 1;

			// Push the disk.
			PlayerData.Instance.ClearStackData();
		}

		// LevelInit runs after the reset so an empty save leads to a fresh tower on stack A.
		LevelInit();
		UIEventScript.PrepareCountDownNumber = 3;
		UpdateTimeBarText ();
		UpdateLevelBarText ();
		UpdateStepBarText ();
		UIEventScript.UpdateRandomCount(PlayerData.MiscKey.StyleColor, false);
		UIEventScript.UpdateRandomCount(PlayerData.MiscKey.StyleDisk, false);
		UIEventScript.UpdateRandomCount(PlayerData.MiscKey.StyleMountain, false);
		GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackA);
		GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackB);
		GetDiskInfo(PlayerData.Instance.CurrentLevelData.StackC);
		// Last, so a lock restored by LevelInit is cleared again when the difficulty is not 1.
		InitHardMode();
	}

	/// <summary>
	/// (Invoke to InitHanoi) Set GameObject Active/False to decide okay or not.
	/// </summary>
	public void InitHardMode()
	{
		Transform Energy = ButtonContainer.transform.Find("Energy");
		Transform Forzen = ButtonContainer.transform.Find("Forzen");
		Transform Recover = ButtonContainer.transform.Find("Recover");

		// Energy, Forzen and Recover controls exist only on difficulty 1.
		bool isActive = PlayerData.Instance.Difficulty == 1;
		Energy.gameObject.SetActive(isActive);
		Forzen.gameObject.SetActive(isActive);
		Recover.gameObject.SetActive(isActive);
		if (isActive)
		{
			// Syncs the bar at once instead of waiting for the next TimeBarUpdate tick.
			Energy.Find("Value").GetComponent<Image>().fillAmount = PlayerData.Instance.CurrentLevelData.CurrentEnergy / PlayerData.FullEnergy;
		}
		else
		{
			UnlockDisk(false);
		}
	}

	private void AdjustTextWidth(Transform textBar)
	{
		Transform Bar = textBar.Find("Bar");
		Transform Text = textBar.Find("Text");
		RectTransform rectTextContainer = Text.GetComponent<RectTransform>();
		Text textBarText = Text.GetComponent<Text>();
		// Widths grow 16 per character plus 5; for "12/30" the text gets 85 and the bar 185, 100
		// wider.
		rectTextContainer.sizeDelta = new Vector2(textBarText.text.Length * 16 + 5, rectTextContainer.rect.height);
		RectTransform rectBarContainer = Bar.GetComponent<RectTransform>();
		rectBarContainer.sizeDelta = new Vector2((textBarText.text.Length * 16 + 5) + 100, rectBarContainer.rect.height);
	}
	private void UpdateUnlockTimesBarText()
	{
		GameObject Canvas = GameObject.Find("Canvas");
		Text unlockTimesText = Canvas.transform.Find("ButtonContainer/Roll/HardMode/Text").GetComponent<Text>();
		unlockTimesText.text = PlayerData.Instance.CurrentLevelData.UnlockTimes.ToString();
		AdjustTextWidth(unlockTimesText.transform.parent);
	}
	private void UpdateStepBarText()
	{
		// Shown as steps taken over best steps, for example "7/15".
		StepBarText.text = "" + PlayerData.Instance.CurrentLevelData.ElapsedStep + "/" + PlayerData.Instance.BestStep;
		AdjustTextWidth(StepBarText.transform.parent);
	}
	private void UpdateLevelBarText()
	{
		// Shown as completed disks, current level and highest unlocked level, for example "2/5/6".
		LevelBarText.text = "" + PlayerData.Instance.CurrentLevelData.CompletedDisk + "/" + PlayerData.Instance.CurrentLevel + "/" + PlayerData.Instance.UnlockedLevel;
		AdjustTextWidth(LevelBarText.transform.parent);
	}
	private void UpdateTimeBarText()
	{
		// Seconds are shown in TimeSpan form, so 75 becomes "00:01:15".
		TimeBarText.text = TimeSpan.FromSeconds(PlayerData.Instance.CurrentLevelData.ElapsedTime.Seconds).ToString();
		AdjustTextWidth(TimeBarText.transform.parent);
	}
	/// <summary>
	/// (Invoke when click restart panel) Pop the disk back to previous stack.
	/// </summary>
	public void PopbackTheDisk()
	{
		// Only acts while a disk is held; it goes through the place branch of StackTheDisk onto
		// its own CurrentStack.
		if (currentPopDisk != null)
		{
			StackTheDisk(currentPopDisk.GetComponent<Disk>().CurrentStack, DiskMaterial);
		}
	}
	/// <summary>
	/// Stack the popped disk into the new stack, check to whether it's comnplete to match the classic HANOI combination.
	/// </summary>
	private void StackTheDisk(HanoiStack stack, Material material)
	{
		// A held disk means this click places it; otherwise the click picks up the top disk of the
		// clicked stack.
		if (currentPopDisk != null)
		{
			// A step is counted only when the target zone differs from the disk's current one.
			if (!stack.SameColliderHanoiType(currentPopDisk))
			{
				PlayerData.Instance.CurrentLevelData.ElapsedStep ++;
				PlayerData.Instance.CurrentLevelData.UnSavedElapsedStep ++;
				UpdateStepBarText();
			}

			Material tempMat = material;
			Material currentDiskMat = currentPopDisk.GetComponent<MeshRenderer>().material;

			// Exception. The purpose of this part of program is to avoid a color mistake in situation which is mentioned.
			if (PlayerData.Instance.CurrentLevelData.UnlockStack != null)
			{
				// Name checks use Contains because Renderer.material returns an instance whose
				// name has " (Instance)" appended.
				if (currentDiskMat.name.Contains(DiskMaterialLock.name) && stack.name != PlayerData.Instance.CurrentLevelData.UnlockStack.name)
				{
					tempMat = DiskMaterialLock;
				}
				else
				{
					tempMat = material;
				}
			}

			// Attack on the combo!
			if (!stack.SameColliderHanoiType(currentPopDisk) && stack.HanoiPush(currentPopDisk, tempMat, false))
			{
				ComboAttack();
			}

			if (stack.HanoiPush(currentPopDisk, tempMat))
			{
				// U have complete a stack, OMG, that's great!
				Audio_DiskDropdown.volume = PlayerData.Instance.SoundVolume * 0.5f;
				Audio_DiskDropdown.Play();

				// Unlock condition.
				if (PlayerData.Instance.CurrentLevelData.UnlockStack != null && stack.name == PlayerData.Instance.CurrentLevelData.UnlockStack.name && currentDiskMat.name.Contains(DiskMaterialLock.name))
				{
					UnlockDisk();
				}
				else if (currentDiskMat.name.Contains(DiskMaterialLock.name))
				{
					PlayerData.Instance.CurrentLevelData.LockedStack = stack;
				}

				if (stack.SameDiskHanoiType(currentPopDisk))
				{
					PlayerData.Instance.CurrentLevelData.CompletedDisk ++;
					// The level ends when every disk has been completed; the next level is
					// unlocked only when playing the highest one unlocked.
					if (PlayerData.Instance.CurrentLevelData.CompletedDisk == PlayerData.Instance.CurrentLevel)
					{ // Yay~ Game over!
						if (PlayerData.Instance.CurrentLevel >= PlayerData.Instance.UnlockedLevel)
						{
							PlayerData.Instance.UnlockedLevel ++;
						}
						UIEventScript.ShowCompletedDialogPanel();
					}
				}

				// Both the destination and source labels change after a move.
				GetDiskInfo(currentPopDisk.GetComponent<Disk>().CurrentStack);
				GetDiskInfo(currentPopDisk.GetComponent<Disk>().PreviousStack);
				currentPopDisk = null;
				Selected.SetActive(false);
				Selected.transform.parent = CZone.transform;

				// Save Data.
				PlayerData.Instance.CurrentLevelData.StackA.SaveStackData();
				PlayerData.Instance.CurrentLevelData.StackB.SaveStackData();
				PlayerData.Instance.CurrentLevelData.StackC.SaveStackData();
				PlayerData.Instance.CurrentLevelData.SaveLockStackData();
				PlayerData.Instance.SaveElapsedTime();
			}
			else
			{
				// No rule. So keep the popped disk in its original stack.
				PlayerData.Instance.Combo = 0;

				Audio_StackPushError.volume = PlayerData.Instance.SoundVolume;
				Audio_StackPushError.Play();
			}
		}
		else
		{
			// Pop.
			// Popping sound.
			if (stack.Count > 0)
			{
				Audio_DiskPopup.volume = PlayerData.Instance.SoundVolume * 0.5f;
				Audio_DiskPopup.Play();
			}
			currentPopDisk = stack.HanoiPop();
			// Stack which from it popped the disk.
			if (currentPopDisk != null)
			{
				// Step indicator.
				Selected.SetActive(true);
				// The highlight is parented next to the held disk, enlarged by 0.5 on x and y and
				// lifted 0.13 so it surrounds it.
				Selected.transform.parent = currentPopDisk.transform.parent;
				// Adjust alignment.
				Selected.transform.localScale = new Vector3(currentPopDisk.transform.localScale.x + 0.5f, currentPopDisk.transform.localScale.y + 0.5f, currentPopDisk.transform.localScale.z);
				Selected.transform.localPosition = new Vector3(currentPopDisk.transform.localPosition.x, currentPopDisk.transform.localPosition.y + 0.13f, currentPopDisk.transform.localPosition.z);

				// Records where the disk came from so GetDiskInfo can refresh that stack's label
				// after the placement.
				currentPopDisk.GetComponent<Disk>().PreviousStack = currentPopDisk.GetComponent<Disk>().CurrentStack;
			}

			// Lifting a disk from a completed position takes it off the completed count until it
			// is placed again.
			if (stack.SameDiskHanoiType(currentPopDisk))
			{
				PlayerData.Instance.CurrentLevelData.CompletedDisk --;
			}
		}
		UpdateLevelBarText();
	}
	void OnDestroy()
	{
		// For a disk still held whose stack is C, the completed count is restored before saving.
		if (currentPopDisk != null && currentPopDisk.GetComponent<Disk>().CurrentStack.StackType == HanoiType.C)
		{
			PlayerData.Instance.CurrentLevelData.CompletedDisk ++;
		}

		PlayerData.Instance.TheLastLevel = PlayerData.Instance.CurrentLevel;
		// Leaving the Main scene marks the game as continuable, so the next InitHanoi rebuilds
		// from the saved stacks.
		if (SceneManager.GetActiveScene().name == "Main")
		{
			PlayerData.Instance.ContinueGame = true;
		}
		PlayerData.Instance.SaveElapsedTime();
		PlayerData.Instance.SaveData();
	}

	/// <summary>
	/// (Invoke when stack mecthed in the StackTheDisk function) 
	/// Combo prompot and attack, cleared when it's out of time.
	/// </summary>
	private void ComboAttack()
	{
		// Combo returns to 0 only on a rejected placement or when FadeOutCombo finishes.
		PlayerData.Instance.Combo ++;

		// StyleColor & StyleDisk
		StyleComboCount ++;
		// The combo text shows only from a combo of 3; each new hit resets its scale, position and
		// alpha to restart the animation.
		if (PlayerData.Instance.Combo >= 3)
		{
			ComboText.gameObject.SetActive(true);
			ComboText.transform.localScale = Vector3.one;
			ComboText.transform.localPosition = new Vector3(0, 321, 0);

			if (PlayerData.Instance.Combo > PlayerData.Instance.MaxCombo)
			{
				PlayerData.Instance.MaxCombo = PlayerData.Instance.Combo;
				ComboText.text = "MaxCombo " + PlayerData.Instance.MaxCombo;
			}
			else {
				ComboText.text = "Combo " + PlayerData.Instance.Combo;
			}
			ComboText.color = new Color(ComboText.color.r, ComboText.color.g, ComboText.color.b, 1);

			// One fade keeps running across hits; each hit sets alpha back to 1, so the combo
			// lasts while hits come within the fade time.
			if (!IsInvoking("FadeOutCombo"))
			{
				InvokeRepeating("FadeOutCombo", 0, 0.02f);
			}

			// The reward check sits inside the combo-3 branch, so StyleComboCount can pass 10 and
			// wait until a hit with a combo of 3 or more.
			if (StyleComboCount >= 10) {
				int rand = UnityEngine.Random.Range(0, 2);
				switch (rand) {
					case 0 :
						PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleColor, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleColor) + 1);
						UIEventScript.UpdateRandomCount(PlayerData.MiscKey.StyleColor, true);
						break;
					case 1 :
						PlayerData.Instance.SetStyleCount(PlayerData.MiscKey.StyleDisk, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleDisk) + 1);
						UIEventScript.UpdateRandomCount(PlayerData.MiscKey.StyleDisk, true);
						break;
				}
				StyleComboCount = 0;
			}
		}
	}
	private void FadeOutCombo()
	{
		// Alpha drops 0.01 per 0.02 s tick, so a full fade from 1 takes 100 ticks, about 2 s.
		ComboText.color = new Color(ComboText.color.r, ComboText.color.g, ComboText.color.b, ComboText.color.a - 0.01f);
		// At the end of the fade the text is hidden, reset for next time, and the combo ends.
		if (ComboText.color.a <= 0)
		{
			ComboText.gameObject.SetActive(false);
			ComboText.color = new Color(ComboText.color.r, ComboText.color.g, ComboText.color.b, 1);
			PlayerData.Instance.Combo = 0;
			ComboText.transform.localScale = Vector3.one;
			ComboText.transform.localPosition = new Vector3(0, 321, 0);
			CancelInvoke("FadeOutCombo");
		}

		// Modify the size to produce a shocking visual effect.
		if (ComboText.transform.localScale.x >= 0.96f)
		{
			ComboText.transform.localScale -= ComboText.transform.localScale * 0.01f;
		}
		// Rises 0.3 per tick from 321 until past 351, about 100 ticks.
		if (ComboText.transform.localPosition.y <= 351f)
		{
			ComboText.transform.localPosition += Vector3.up * 0.3f;
		}
	}

	/// <summary>
	/// (Invoke to InitHanoi) Base-plate, that's the basis of the tower.
	/// </summary>
	public void BasePlateInit() {
		// Forces the first PillarInit call to measure the radius from the resized bounds.
		basePlateRadius = -1;
		PillarInit(ref AZone);
		PillarInit(ref BZone);
		PillarInit(ref CZone);
		// With plate radius r, R = r / cos 30 and R * sin 30 = R / 2 place the zones on a circle
		// of radius R in an equilateral triangle with sides of 2r, so neighbouring plates meet
		// edge to edge; for r = 1, R is about 1.155 and R / 2 about 0.577.
		float OuterCricleRadius = basePlateRadius / Mathf.Cos((30) * Mathf.Deg2Rad);
		float InnerCricleRadius = OuterCricleRadius * Mathf.Sin((30) * Mathf.Deg2Rad);
		CZone.transform.localPosition = new Vector3(0, 0, OuterCricleRadius);
		AZone.transform.localPosition = new Vector3(-basePlateRadius, 0, -InnerCricleRadius);
		BZone.transform.localPosition = new Vector3(basePlateRadius, 0, -InnerCricleRadius);
		
		Transform Mountain = Plates.transform.Find("Mountain");
		Transform Rocks = Plates.transform.Find("Rocks");
		Transform Trees = Plates.transform.Find("Trees");
		float scale;
		if (PlayerData.Instance.ContinueGame)
		{
			// Scenery grows with level size, never below 1: level 8 gives 0.5 and is raised to 1,
			// level 32 gives 2.
			scale = PlayerData.Instance.TheLastLevel / 16f;
		}
		else
		{
			scale = PlayerData.Instance.CurrentLevel / 16f;
		}
		if (scale < 1)
		{
			scale = 1f;
		}
		Vector3 vector3 = Vector3.one * scale;
		Mountain.localScale = vector3;
		Rocks.localScale = vector3;
		Trees.localScale = vector3;
	}
	/// <summary>
	/// Resizes one zone's base plate and pillar for the current level and disk style;
	/// BasePlateBounds receives the same mesh and scale each time.
	/// </summary>
	private void PillarInit(ref GameObject zone) {
		// Plate scale matches the largest disk of the level, so for level 5 x and y are 0.8 and z
		// stays 1.
		Vector3 scale = Vector3.one * PlayerData.Instance.CurrentLevel * sizeStep;
		scale = new Vector3(scale.x + baseDiskSize, scale.y + baseDiskSize, 1);
		Transform BasePlate = zone.transform.Find("BasePlate");
		BasePlate.GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.GetZoneColor(zone.name));

		Mesh mesh = Resources.Load("Meshes/BasePlate_" + PlayerData.Instance.StyleDiskValue, typeof(Mesh)) as Mesh;
		BasePlate.GetComponent<MeshFilter>().sharedMesh = mesh;
		BasePlate.GetComponent<MeshCollider>().sharedMesh = mesh;
		
		Texture tex = Resources.Load("Texture/Model/BasePlate_" + PlayerData.Instance.StyleDiskValue + "_Albedo", typeof(Texture)) as Texture;
		BasePlate.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);

		tex = Resources.Load("Texture/Model/BasePlate_" + PlayerData.Instance.StyleDiskValue + "_Emission", typeof(Texture)) as Texture;
		BasePlate.GetComponent<Renderer>().material.SetTexture("_EmissionMap", tex);

		BasePlate.transform.localScale = scale;

		BasePlateBounds.GetComponent<MeshFilter>().sharedMesh = mesh;
		BasePlateBounds.transform.localScale = scale;

		if (basePlateRadius < 0)
		{
			// Uses the larger of the x and y extents of the bounds renderer as the plate radius.
			basePlateRadius = Math.Max(BasePlateBounds.GetComponent<Renderer>().bounds.extents.x, BasePlateBounds.GetComponent<Renderer>().bounds.extents.y);
		}
		Transform Head = zone.transform.Find("Pillar/Head");
		Head.GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.GetZoneColor(zone.name));
		Head.transform.localScale = Vector3.one;
		Transform Body = zone.transform.Find("Pillar/Body");
		Body.GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.GetZoneColor(zone.name));
		Body.transform.localScale = Vector3.one;
		// Pillar body depth is (level + 1 + 0.1) disk thicknesses, so a full tower of level disks
		// fits under the head; width grows 0.001 per level.
		Body.transform.localScale = new Vector3(Body.transform.localScale.x + PlayerData.Instance.CurrentLevel * 0.001f, Body.transform.localScale.y + PlayerData.Instance.CurrentLevel * 0.001f,
			(PlayerData.Instance.CurrentLevel + 1 + basePlateThickness) * diskThickness);
		Head.transform.localScale = new Vector3(Head.transform.localScale.x + PlayerData.Instance.CurrentLevel * 0.001f, Head.transform.localScale.y + PlayerData.Instance.CurrentLevel * 0.001f,
			Head.transform.localScale.z + PlayerData.Instance.CurrentLevel * 0.001f);
		// The head sits at the body's z scale along local y, and the info label 0.7 above it.
		Head.transform.localPosition = new Vector3 (Head.transform.localPosition.x, Body.transform.localScale.z, Head.transform.localPosition.z);
		zone.transform.Find("DiskInfo").localPosition = Head.transform.localPosition + Vector3.up * 0.7f;
	}
	/// <summary>
	/// (Invoke to InitHanoi) generate HANOI scene.
	/// </summary>
	private void LevelInit() {
		// Clears existing disks before rebuilding, since InitHanoi can run again in the same
		// scene.
		PlayerData.Instance.CurrentLevelData.StackA.HanoiClear();
		PlayerData.Instance.CurrentLevelData.StackB.HanoiClear();
		PlayerData.Instance.CurrentLevelData.StackC.HanoiClear();

		// The purpose of string stackA/B/C is to record the index value of disk.
		string stackA = PlayerPrefs.GetString(PlayerData.Instance.GetDataKey(HanoiType.A));
		string stackB = PlayerPrefs.GetString(PlayerData.Instance.GetDataKey(HanoiType.B));
		string stackC = PlayerPrefs.GetString(PlayerData.Instance.GetDataKey(HanoiType.C));
		
		// Saved stacks are used only when continuing and at least one is non-empty; otherwise a
		// new tower is built.
		if (PlayerData.Instance.ContinueGame && !(stackA == string.Empty && stackB == string.Empty && stackC == string.Empty))
		{
			ProcessStack(stackA, PlayerData.Instance.CurrentLevelData.StackA, HanoiType.A);
			ProcessStack(stackB, PlayerData.Instance.CurrentLevelData.StackB, HanoiType.B);
			ProcessStack(stackC, PlayerData.Instance.CurrentLevelData.StackC, HanoiType.C);
			// The lock pair is restored by stack name; "null" or an unknown name leaves the
			// reference unset, so LockDisk picks a new pair.
			if (PlayerData.Instance.CurrentLevelData.DiskLocked)
			{
				switch (PlayerPrefs.GetString(PlayerData.MiscKey.LockedStack.ToString()))
				{
					case "StackA" :
						PlayerData.Instance.CurrentLevelData.LockedStack = PlayerData.Instance.CurrentLevelData.StackA;
						break;
					case "StackB" :
						PlayerData.Instance.CurrentLevelData.LockedStack = PlayerData.Instance.CurrentLevelData.StackB;
						break;
					case "StackC" :
						PlayerData.Instance.CurrentLevelData.LockedStack = PlayerData.Instance.CurrentLevelData.StackC;
						break;
					case "null" :
						PlayerData.Instance.CurrentLevelData.LockedStack = null;
						break;
				}
				switch (PlayerPrefs.GetString(PlayerData.MiscKey.UnlockStack.ToString()))
				{
					case "StackA" :
						PlayerData.Instance.CurrentLevelData.UnlockStack = PlayerData.Instance.CurrentLevelData.StackA;
						break;
					case "StackB" :
						PlayerData.Instance.CurrentLevelData.UnlockStack = PlayerData.Instance.CurrentLevelData.StackB;
						break;
					case "StackC" :
						PlayerData.Instance.CurrentLevelData.UnlockStack = PlayerData.Instance.CurrentLevelData.StackC;
						break;
					case "null" :
						PlayerData.Instance.CurrentLevelData.UnlockStack = null;
						break;
				}
				LockDisk();
			}
		}
		else
		{
			// Push the disk.
			for (int nLoop = 0; nLoop < PlayerData.Instance.CurrentLevel; nLoop ++)
			{
				// Example for level 3: loop 0 builds disk 3 at height 0, loop 1 disk 2, loop 2
				// disk 1 on top.
				int id = PlayerData.Instance.CurrentLevel - nLoop; // Disk index maximum -> minimum
				GenerateDisk(PlayerData.Instance.CurrentLevelData.StackA, nLoop, id, HanoiType.A);
			}
		}
	}
	/// <summary>
	/// processing the list of disk index, includes in function LevelInit.
	/// </summary>
	private void ProcessStack(string strStack, HanoiStack stackX, HanoiType type)
	{
		// An empty string leaves the stack empty.
		if (strStack != String.Empty)
		{
			string[] idxListStr = strStack.Split(',');
			for (int nLoop = 0; nLoop < idxListStr.Length; nLoop ++)
			{
				// In the stack of disks, the first number stands at the bottom, and the last one at the top.
				int id = Convert.ToInt32(idxListStr[idxListStr.Length - (nLoop + 1)]); 
				GenerateDisk(stackX, nLoop, id, type);
			}
			
			// Yay, gameover, wow~
			if (type == HanoiType.C && PlayerData.Instance.CurrentLevelData.CompletedDisk == PlayerData.Instance.CurrentLevel)
			{ 
				if (PlayerData.Instance.CurrentLevel >= PlayerData.Instance.UnlockedLevel)
				{
					PlayerData.Instance.UnlockedLevel ++;
				}
				UIEventScript.ShowCompletedDialogPanel();
			}
		}
	}
	/// <summary>
	/// (Invoke to InitHanoi) Generate disk with extern params stack/idx/diskId and type.
	/// </summary>
	private void GenerateDisk(HanoiStack stack, int idx, int diskId, HanoiType type) {
		// generate a disk from the template disk.
		Mesh mesh = Resources.Load("Meshes/Disk_" + PlayerData.Instance.StyleDiskValue, typeof(Mesh)) as Mesh;
		if (mesh == null)
		{
			mesh = Resources.Load("Meshes/Disk_0", typeof(Mesh)) as Mesh;
		}
		// The prefab's shared mesh is changed before Instantiate so the new copy gets the current
		// style's mesh and collider shape.
		OraginalDisk.GetComponent<MeshFilter>().sharedMesh = mesh;
		OraginalDisk.GetComponent<MeshCollider>().sharedMesh = mesh;

		Texture tex = Resources.Load("Texture/Model/Disk_" + PlayerData.Instance.StyleDiskValue + "_Albedo", typeof(Texture)) as Texture;
		if (tex == null)
		{
			tex = Resources.Load("Texture/Model/Disk_0_Albedo", typeof(Texture)) as Texture;
		}
		DiskMaterial.SetTexture("_MainTex", tex);

		tex = Resources.Load("Texture/Model/Disk_" + PlayerData.Instance.StyleDiskValue + "_Emission", typeof(Texture)) as Texture;
		if (tex == null)
		{
			tex = Resources.Load("Texture/Model/Disk_0_Emission", typeof(Texture)) as Texture;
		}
		DiskMaterial.SetTexture("_EmissionMap", tex);

		// Each disk is pushed first, then its local position is zeroed and it is raised by idx
		// disk thicknesses in world space; idx 2 puts it two thicknesses up.
		GameObject newDisk = Instantiate(OraginalDisk);
		stack.HanoiPush(newDisk, DiskMaterial);
		newDisk.transform.localPosition = new Vector3();
		newDisk.transform.localEulerAngles = new Vector3(-90, 180, 0);
		// Arrange the order of the disk,
		newDisk.transform.position += Vector3.up * diskThickness * idx;   
		// and transform.scale
		newDisk.transform.localScale = new Vector3(sizeStep * diskId + baseDiskSize, sizeStep * diskId + baseDiskSize, 1);
		// Every disk gets CZone's colour and Type C, while its collider type matches the stack it
		// starts on.
		newDisk.GetComponent<Renderer>().material.SetColor("_EmissionColor", PlayerData.Instance.GetZoneColor("CZone"));
		newDisk.name = "Hanoi_" + diskId;

		Disk disk = newDisk.GetComponent<Disk>();
		disk.Index = diskId;
		disk.Type = HanoiType.C;
		disk.CurrentStack = stack;

		ZoneCollider zoneCollider = newDisk.GetComponent<ZoneCollider>();
		zoneCollider.type = type;

		GetDiskInfo(newDisk.GetComponent<Disk>().CurrentStack);
	}
	/// <summary>
	/// Shows the top disk's index and the stack size above a zone according to
	/// PlayerData.Instance.DiskInfo; empty stacks hide the label.
	/// </summary>
	public void GetDiskInfo(HanoiStack stack)
	{
		GameObject go;
		if (stack.Count > 0)
		{
			int diskIndex = stack.HanoiPeek().GetComponent<Disk>().Index;
			string Text = string.Empty;
			go = stack.stackZone.transform.Find("DiskInfo").gameObject;
			go.SetActive(true);
			switch (PlayerData.Instance.DiskInfo)
			{
				// Example: top disk 2 on a stack of 3 shows "2/3" in mode 0, "2" in mode 1 and "3"
				// in mode 2; mode 3 hides the label.
				case 0 :
					Text = diskIndex.ToString() + "/" + stack.Count.ToString();
					break;
				case 1 :
					Text = diskIndex.ToString();
					break;
				case 2 :
					Text = stack.Count.ToString();
					break;
				case 3 :
					go.SetActive(false);
					break;
			}
			go.GetComponent<TextMesh>().text = Text;
		}
		else
		{
			go = stack.stackZone.transform.Find("DiskInfo").gameObject;
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Act as a pool of locked/unlock stack pairs in order to solve the exception of color mistake.
	/// </summary>
	public struct LockStackPool
	{
		public HanoiStack LockedStack;
		public HanoiStack UnlockStack;
		public LockStackPool(HanoiStack lockStack, HanoiStack unlockStack)
		{
			LockedStack = lockStack;
			UnlockStack = unlockStack;
		}
	}
}
