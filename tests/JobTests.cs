/*
 * Drives the game end to end through the Game fixture. Each test builds its own Game, which resets
 * the game's statics and gives it a fresh saved-data file; some tests first seed saved data
 * through the constructor's callback. A test then issues host commands such as click, tap, wait,
 * drag, scroll, hover and press, and checks texts, sprites, fill amounts, stack strings, Output
 * lines and PlayerData values. Move and Solve turn disk moves into pairs of taps on zone base
 * plates, so a move's count and rules are judged by the game as for a player. One test feeds Input
 * and steps Engine frames by hand, to place a press and its release precisely.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, through the host's scenes and commands.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Path prefixes for the menu and board buttons and for the dialogs, joined to child names with
	/// "/".
	/// </summary>
	const string Buttons = "Canvas/ButtonContainer", Panels = "Canvas/PanelContainer";

	[Fact]
	public void MenuOpensFromPreloadWithCreditsTurningSceneryAndChangingMusic()
	{
		using var game = new Game();
		// The two scene lines must be adjacent: Preload comes first and Start follows it, with
		// nothing logged between them.
		Assert.Matches(@"\[scene\] Preload\n\[scene\] Start", game.Output);
		Assert.True(game.Active(Panels + "/Cnmb"));
		// A fresh save has no game to continue, so Continue starts disabled.
		Assert.False(game.Get<Button>(Buttons + "/Continue").interactable);
		float angle = game.Find("Hanoi/Plates/Mountain").transform.localEulerAngles.y;
		// Eight seconds give the mountain time to turn, so its yaw must be larger afterwards.
		game.Run("wait 8");
		Assert.True(game.Find("Hanoi/Plates/Mountain").transform.localEulerAngles.y > angle);
		// Collects every "[sound] BGM_n" line and expects at least two different tracks within
		// those seconds.
		Assert.True(Regex.Matches(game.Output, @"\[sound\] (BGM_\d)").Select(m => m.Groups[1].Value).Distinct().Count() > 1);
	}

	[Fact]
	public void NewGameBuildsLevelThreeCountsDownThenRunsTheTimeBar()
	{
		using var game = new Game();
		// Start is clicked while the credits panel is still open, unlike NewGame, yet the scene
		// must switch at once.
		game.Run("click " + Buttons + "/Start");
		Assert.Equal("Main", game.Scene);
		// Level three means three disks on A, listed top first.
		Assert.Equal("1,2,3", game.Stack('A'));
		// Checks fall at 0, 0.95 and 1.9 seconds, each inside a different second of the count.
		// After the loop 2.85 s have passed, and one more second (3.85 s) must see the panel gone.
		foreach (var number in new[] { "3", "2", "1" })
		{
			Assert.Equal(number, game.Text(Panels + "/CountDown/Title"));
			game.Run("wait 0.95");
		}
		game.Run("wait 1");
		Assert.False(game.Active(Panels + "/CountDown"));
		string time = game.Text("Canvas/InfoBarContainer/Time/Text");
		game.Run("wait 2");
		// Two seconds later the time bar's text must differ, which shows the clock runs after the
		// countdown.
		Assert.NotEqual(time, game.Text("Canvas/InfoBarContainer/Time/Text"));
	}

	[Fact]
	public void TapsMoveDisksByTheRuleAndCountStepsAndCombos()
	{
		using var game = new Game();
		game.NewGame();
		game.Move('A', 'C');
		Assert.Equal("1", game.Stack('C'));
		// The A zone's disk label reads 2/2 once its top disk has left.
		Assert.Equal("2/2", game.Get<TextMesh>("Hanoi/Plates/AZone/DiskInfo").text);
		game.Move('A', 'B');
		game.Move('C', 'B');
		// Three legal moves in a row give a max combo of 3, and the step bar counts them against
		// 7, the fewest moves for three disks (2^3 − 1).
		Assert.Equal("MaxCombo 3", game.Text("Canvas/Combo"));
		Assert.Equal("3/7", game.Text("Canvas/InfoBarContainer/Step/Text"));

		// At this point A holds only disk 3 and B holds 1,2. Dropping disk 3 onto disk 1 breaks
		// the rule, so the drop is refused. Disk 3 stays lifted: A reads empty while the A zone
		// shows Selected. The combo resets, and the error sound is the last line printed.
		game.Move('A', 'B');
		Assert.Equal("", game.Stack('A'));
		Assert.Equal("1,2", game.Stack('B'));
		Assert.True(game.Active("Hanoi/Plates/AZone/DiskCollect/Selected"));
		Assert.Equal(0, PlayerData.Instance.Combo);
		Assert.EndsWith("[sound] StackPushError volume 0.8\n", game.Output);
		// A second tap on A comes before the next Move so that B's top disk can be lifted.
		game.Run("tap Hanoi/Plates/AZone/BasePlate");
		game.Move('B', 'C');
		Assert.Equal("1/3/3", game.Text("Canvas/InfoBarContainer/Level/Text"));
	}

	[Fact]
	public void TenMovesInACombinationEarnAStyleCount()
	{
		using var game = new Game();
		game.NewGame();
		for (int i = 0; i < 5; i++)
		{
			game.Move('A', 'B');
			game.Move('B', 'A');
		}
		Assert.Equal(1, PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleColor) + PlayerData.Instance.GetStyleCount(PlayerData.MiscKey.StyleDisk));
	}

	[Fact]
	public void SolvingLevelThreeAtBestIsPerfectUnlocksFourAndNextChallengeBuildsIt()
	{
		using var game = new Game();
		game.NewGame();
		// Solve(3) takes exactly the seven fewest moves. The two-second wait lets the completed
		// dialog appear, and it must show the perfect title and "7 / 7".
		game.Solve(3);
		game.Run("wait 2");
		Assert.Equal("UI_CompletedDialog_Title_Perfect_Eng", game.Sprite(Panels + "/CompletedDialog/Title_CompletedDialog"));
		Assert.Equal("7 / 7", game.Text(Panels + "/CompletedDialog/StepCounter/Counter"));
		Assert.Equal("3/3/4", game.Text("Canvas/InfoBarContainer/Level/Text"));
		Assert.Equal(1, PlayerData.Instance.PrefectCompleted);
		// Next challenge must rebuild the board at once with four disks on A.
		game.Run("click " + Panels + "/CompletedDialog/NextChallengeBtn");
		Assert.Equal("1,2,3,4", game.Stack('A'));
		Assert.Equal("0/4/4", game.Text("Canvas/InfoBarContainer/Level/Text"));
	}

	[Fact]
	public void SolvingAboveBestIsGoodAndReChallengeRebuildsTheLevel()
	{
		using var game = new Game();
		game.NewGame();
		// These two wasted moves plus Solve's seven give nine steps, above the best of seven, so
		// the title must be the good one.
		game.Move('A', 'B');
		game.Move('B', 'A');
		game.Solve(3);
		game.Run("wait 2");
		Assert.Equal("UI_CompletedDialog_Title_Good_Eng", game.Sprite(Panels + "/CompletedDialog/Title_CompletedDialog"));
		game.Run("click " + Panels + "/CompletedDialog/ReChallengeBtn");
		// Re-challenge restores the starting tower and resets the step count to 0 of 7.
		Assert.Equal("1,2,3", game.Stack('A'));
		Assert.Equal("0/7", game.Text("Canvas/InfoBarContainer/Step/Text"));
	}

	[Fact]
	public void AGoodCompletionAfterAPerfectOneInTheSameBoardGivesOnlyGoodRewards()
	{
		// Level 10 is seeded one move from done. A holds disk 1, C holds 2 to 10, and 1022 steps
		// are already spent, so the one move A→C makes 1023 = 2^10 − 1, the best.
		using var game = new Game(saved =>
		{
			saved.UnlockedLevel = saved.CurrentLevel = 10;
			saved.ContinueGame = true;
			PlayerPrefs.SetString(saved.GetDataKey(HanoiType.A), "1");
			PlayerPrefs.SetString(saved.GetDataKey(HanoiType.C), "2,3,4,5,6,7,8,9,10");
			saved.CurrentLevelData.CompletedDisk = 9;
			saved.CurrentLevelData.ElapsedStep = 1022;
		});
		game.Run("click " + Buttons + "/Continue", "wait 4");
		game.Move('A', 'C');
		game.Run("wait 25");
		Assert.Equal("UI_CompletedDialog_Title_Perfect_Eng", game.Sprite(Panels + "/CompletedDialog/Title_CompletedDialog"));

		// On the re-challenge, two wasted moves plus Solve(10)'s 1023 give 1025 steps, above the
		// best, so this completion is only good.
		game.Run("click " + Panels + "/CompletedDialog/ReChallengeBtn", "wait 4");
		game.Move('A', 'B');
		game.Move('B', 'A');
		game.Solve(10);
		var styles = new[] { PlayerData.MiscKey.StyleColor, PlayerData.MiscKey.StyleMountain, PlayerData.MiscKey.StyleDisk };
		// Style counts are taken after the last move but before the dialog's wait, so the
		// differences count only the rewards of this completion.
		var before = styles.Select(PlayerData.Instance.GetStyleCount).ToArray();
		game.Run("wait 25");
		Assert.Equal("UI_CompletedDialog_Title_Good_Eng", game.Sprite(Panels + "/CompletedDialog/Title_CompletedDialog"));
		Assert.True(game.Get<Button>(Panels + "/CompletedDialog/NextChallengeBtn").interactable);
		var added = styles.Select((style, i) => PlayerData.Instance.GetStyleCount(style) - before[i]).ToArray();
		// The good rewards expected are one to three colour counts and at most one mountain or
		// disk count, while Next challenge stays usable.
		Assert.InRange(added[0], 1, 3);
		Assert.InRange(added[1], 0, 1);
		Assert.InRange(added[2], 0, 1);
	}

	[Fact]
	public void BackToMenuSavesAndContinueRestoresAlsoAfterARestart()
	{
		using var game = new Game();
		game.NewGame();
		game.Move('A', 'C');
		game.Move('A', 'B');
		// After A→C and A→B, the tap lifts disk 1 from C, and then the game goes back to the menu
		// with the disk still lifted.
		game.Run("tap Hanoi/Plates/CZone/BasePlate", "click " + Buttons + "/BackMainMenu/Button", "click " + Panels + "/BackToMenu/Btn_Ok", "wait 1");
		Assert.Equal("Start", game.Scene);
		Assert.True(game.Get<Button>(Buttons + "/Continue").interactable);
		// Restart quits and starts a new program on the same saved-data file, so the board must
		// come back from disk and not from memory.
		game.Restart();
		game.Run("click " + Buttons + "/Continue", "wait 1");
		// The lifted disk is back on C, and the step count is two of seven.
		Assert.Equal("3", game.Stack('A'));
		Assert.Equal("2", game.Stack('B'));
		Assert.Equal("1", game.Stack('C'));
		Assert.Equal("2/7", game.Text("Canvas/InfoBarContainer/Step/Text"));
	}

	[Fact]
	public void NewGameAbandonsTheSavedBoardAndResetGameRebuildsIt()
	{
		// With a saved game flagged, Start must ask for confirmation through the NewGame panel
		// before it abandons the saved board.
		using var game = new Game(saved => saved.ContinueGame = true);
		game.Run("click " + Buttons + "/Start");
		Assert.True(game.Active(Panels + "/NewGame"));
		game.Run("click " + Panels + "/NewGame/Btn_Ok", "wait 4");
		game.Move('A', 'C');
		Assert.Equal("1", game.Stack('C'));
		// Reset must put every disk back on A, the move just made included.
		game.Run("click " + Buttons + "/ResetGame/Button", "click " + Panels + "/ResetGame/Btn_Ok");
		Assert.Equal("1,2,3", game.Stack('A'));
		Assert.Equal("", game.Stack('C'));
	}

	[Fact]
	public void OptionsInTheMenuHoldVolumesAndLevelAndSwitchLanguage()
	{
		using var game = new Game();
		const string options = Panels + "/Options";
		game.Run("click " + Buttons + "/Options");
		// Three steps right fill the sound bar and nine steps left empty the music bar. Both are
		// then read from the bars' fill amounts.
		game.Run(Enumerable.Repeat("click " + options + "/ItemSound/BtnRight", 3).ToArray());
		game.Run(Enumerable.Repeat("click " + options + "/ItemMusic/BtnLeft", 9).ToArray());
		game.Run("click " + options + "/ItemLevel/BtnRight", "click " + options + "/ItemLanguage/BtnRight");
		Assert.Equal(1, game.Fill(options + "/ItemSound/SoundVolume"));
		Assert.Equal(0, game.Fill(options + "/ItemMusic/MusicVolume"));
		// The level option goes past the unlocked levels, so the locked mark shows and the current
		// level stays 3 after OK.
		Assert.True(game.Active(options + "/ItemLevel/LevelLocked"));
		Assert.Equal("UI_Options_Language_E_Chinese", game.Sprite(options + "/ItemLanguage/LanguageType"));
		game.Run("click " + options + "/Btn_Ok");
		Assert.Equal(1, PlayerData.Instance.SoundVolume);
		Assert.Equal(0, PlayerData.Instance.MusicVolume);
		Assert.Equal(3, PlayerData.Instance.CurrentLevel);
		// The language choice shows at once on the menu's Start sprite after OK.
		Assert.Equal("UI_MainMenu_Chs_Start", game.Sprite(Buttons + "/Start"));

		// Cancel drops the pending change, so sound stays at 1.
		game.Run("click " + Buttons + "/Options", "click " + options + "/ItemSound/BtnLeft", "click " + options + "/Btn_Cancel");
		Assert.Equal(1, PlayerData.Instance.SoundVolume);
	}

	[Fact]
	public void OptionsInTheBoardApplyDiskInfoAtOnceAndRebuildForLevelAndHardDifficulty()
	{
		using var game = new Game(saved => saved.UnlockedLevel = 4);
		const string options = Panels + "/Options";
		game.NewGame();
		// The disk info option takes effect even though the dialog is closed with Cancel.
		game.Run("click " + Buttons + "/Options/Button", "click " + options + "/ItemDiskInfo/BtnRight", "click " + options + "/Btn_Cancel");
		Assert.Equal(1, PlayerData.Instance.DiskInfo);

		// Hard difficulty shows the energy bar, and the A zone's disk label changes to "1".
		game.Run("click " + Buttons + "/Options/Button", "click " + options + "/ItemDifficulty/BtnRight", "click " + options + "/Btn_Ok");
		Assert.Equal(1, PlayerData.Instance.Difficulty);
		Assert.True(game.Active(Buttons + "/Energy"));
		Assert.Equal("1", game.Get<TextMesh>("Hanoi/Plates/AZone/DiskInfo").text);

		// A level change rebuilds the board with four disks. It also brings the difficulty back to
		// 0 and hides the energy bar.
		game.Run("click " + Buttons + "/Options/Button", "click " + options + "/ItemLevel/BtnRight", "click " + options + "/Btn_Ok");
		Assert.Equal("1,2,3,4", game.Stack('A'));
		Assert.Equal(0, PlayerData.Instance.Difficulty);
		Assert.False(game.Active(Buttons + "/Energy"));
	}

	[Fact]
	public void AchievementBarsCountUpToTheLifetimeValues()
	{
		// Seeded lifetime values; the four-second wait lets the bars finish counting up.
		using var game = new Game(saved =>
		{
			saved.MaxCombo = 12;
			saved.PrefectCompleted = 50;
			saved.MoveTimes = 150;
			saved.WasteTime = new HanoiTime { Days = 2, Seconds = 100 };
		});
		game.Run("click " + Buttons + "/Achievement", "wait 4");
		Assert.Equal("12 / 20", game.Text(Panels + "/Achievement/MaxCombo/Level"));
		Assert.Equal("50 / 50", game.Text(Panels + "/Achievement/PerfectCompleted/Level"));
		Assert.Equal("150 / 200", game.Text(Panels + "/Achievement/MoveTimes/Level"));
		Assert.Equal("2 / 30", game.Text(Panels + "/Achievement/WasteTime/Level"));
		// MoveTimes fills 150 of 200, which is 0.75.
		Assert.Equal(0.75f, game.Fill(Panels + "/Achievement/MoveTimes/Fill"));
	}

	[Fact]
	public void RankingTabsRotateDonateSwitchesCodesAndExitQuits()
	{
		using var game = new Game();
		game.Run("click " + Buttons + "/Ranking", "click " + Panels + "/Ranking/Btn_Level");
		// Each click on the level tab moves a different tab button to x = 161.
		Assert.Equal(161, game.Find(Panels + "/Ranking/Btn_MoveTimes").transform.localPosition.x);
		game.Run("click " + Panels + "/Ranking/Btn_Level");
		Assert.Equal(161, game.Find(Panels + "/Ranking/Btn_Time").transform.localPosition.x);
		game.Run("click " + Panels + "/Ranking/Btn_Cancel", "click " + Buttons + "/Donate/BtnDonate", "click " + Panels + "/Donate/Btn_WX");
		Assert.True(game.Active(Panels + "/Donate/QRCode_WX"));
		Assert.False(game.Active(Panels + "/Donate/QRCode_QQ"));
		// Choosing the WX code shows that code alone and moves the arrow to x = 150.
		Assert.Equal(150, game.Find(Panels + "/Donate/Arrow").transform.localPosition.x);
		game.Run("click " + Panels + "/Donate/Btn_Ok", "click " + Buttons + "/CNMB");
		Assert.True(game.Active(Panels + "/Cnmb"));
		game.Run("click " + Panels + "/Cnmb/Btn_Ok", "click " + Buttons + "/Exit");
		Assert.True(game.Active(Panels + "/ExitConfirm"));
		// Confirming exit must leave the host in its quitting state.
		game.Run("click " + Panels + "/ExitConfirm/Btn_Ok");
		Assert.True(Host.Quitting);
	}

	[Fact]
	public void HardModeDrainsLocksADiskAndUnlockingOnTheArrowStackGivesABall()
	{
		// Level 4 in hard mode.
		using var game = new Game(saved => { saved.UnlockedLevel = 4; saved.Difficulty = 1; });
		game.NewGame();
		game.Move('A', 'C');
		game.Run("wait 60");
		// After 60 seconds with one move made, the energy bar must read between 0.6 and 0.7.
		Assert.InRange(game.Fill(Buttons + "/Energy/Value"), 0.6f, 0.7f);
		game.Run("wait 61");
		var level = PlayerData.Instance.CurrentLevelData;
		// After 61 more seconds a disk is locked: the unlock arrow sits under the unlock stack's
		// zone, and the locked disk wears the lock material.
		Assert.Equal(level.UnlockStack.stackZone, GameObject.Find("UnlockArrow").transform.parent);
		Assert.EndsWith("DiskLock (Instance)", level.LockedDisk.GetComponent<MeshRenderer>().material.name);

		// Another disk moved meanwhile leaves the lock on its disk, also after Continue.
		game.Move('A', 'B');
		// A round trip through the menu and Continue must keep the lock on disk 1, even though
		// another disk moved in between.
		game.Run("click " + Buttons + "/BackMainMenu/Button", "click " + Panels + "/BackToMenu/Btn_Ok", "wait 1", "click " + Buttons + "/Continue", "wait 4");
		level = PlayerData.Instance.CurrentLevelData;
		Assert.Equal(1, level.LockedDisk.GetComponent<Disk>().Index);
		// The sixth character of each stack's name is taken as the zone letter that Move expects.
		char from = level.LockedStack.name[5], to = level.UnlockStack.name[5];
		game.Move(from, to);
		Assert.False(level.DiskLocked);
		// Moving the locked disk onto the arrow's stack unlocks it and adds one ball, frozen or
		// recover.
		Assert.Equal(1, PlayerData.Instance.ForzenBall + PlayerData.Instance.RecoverBall);
		float refilling = level.CurrentEnergy;
		game.Run("wait 8");
		// Energy must then refill by more than 1000 within eight seconds.
		Assert.True(level.CurrentEnergy > refilling + 1000);
	}

	[Fact]
	public void FreezeStopsTheDrainAndRecoverRefills()
	{
		// Starts with one of each ball in hard mode at level 4.
		using var game = new Game(saved => { saved.UnlockedLevel = 4; saved.Difficulty = 1; saved.ForzenBall = 1; saved.RecoverBall = 1; });
		game.NewGame();
		game.Run("wait 2", "click " + Buttons + "/Forzen/Button");
		float frozen = PlayerData.Instance.CurrentLevelData.CurrentEnergy;
		game.Run("wait 30");
		// While frozen, energy must not change for 30 seconds, and the freeze button stays
		// disabled.
		Assert.Equal(frozen, PlayerData.Instance.CurrentLevelData.CurrentEnergy);
		Assert.False(game.Get<Button>(Buttons + "/Forzen/Button").interactable);
		game.Run("wait 31");
		// After 31 more seconds the drain has resumed.
		Assert.True(PlayerData.Instance.CurrentLevelData.CurrentEnergy < frozen);
		float drained = PlayerData.Instance.CurrentLevelData.CurrentEnergy;
		game.Run("click " + Buttons + "/Recover/Button", "wait 1");
		// Recover must add more than 50 energy within a second and play its sound.
		Assert.True(PlayerData.Instance.CurrentLevelData.CurrentEnergy > drained + 50);
		Assert.Contains("[sound] Recover volume", game.Output);
	}

	[Fact]
	public void EmptyEnergyOpensTheAccidentDialog()
	{
		using var game = new Game(saved =>
		{
			saved.UnlockedLevel = 4;
			saved.Difficulty = 1;
			saved.ContinueGame = true;
			// Only 100 energy is saved, so the drain empties it within the six seconds waited
			// after Continue.
			saved.CurrentLevelData.CurrentEnergy = 100;
		});
		game.Run("click " + Buttons + "/Continue", "wait 6");
		Assert.True(game.Active(Panels + "/Accident"));
		Assert.Equal("UI_TipDialog_OutOfEnergy_Eng", game.Sprite(Panels + "/Accident/Title_Accident"));
	}

	[Fact]
	public void EachStyleButtonSpendsItsCount()
	{
		using var game = new Game(saved =>
		{
			foreach (var style in new[] { PlayerData.MiscKey.StyleColor, PlayerData.MiscKey.StyleDisk, PlayerData.MiscKey.StyleMountain })
				saved.SetStyleCount(style, 1);
		});
		game.NewGame();
		var colour = PlayerData.Instance.ColorA;
		// On a device whose decimal separator is a comma, the colours still read back as saved.
		var culture = CultureInfo.CurrentCulture;
		// A copy of the invariant culture, which can be changed, with comma and dot swapped, so
		// the colours are saved and read back under comma decimals.
		CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = ",", NumberGroupSeparator = "." } };
		try
		{
			game.Run("click " + Buttons + "/StyleColor/Button", "click " + Buttons + "/StyleDisk/Button", "click " + Buttons + "/StyleMountain/Button");
			Assert.Equal(1, PlayerData.Instance.ColorA.a);
			Assert.InRange(PlayerData.Instance.ColorC.g, 0, 1);
		}
		finally
		{
			// Restored in finally so that a failed check does not leave later tests under the
			// swapped culture.
			CultureInfo.CurrentCulture = culture;
		}
		// Each style button must change its value, use up its single count and then disable
		// itself.
		Assert.NotEqual(colour, PlayerData.Instance.ColorA);
		Assert.NotEqual(0, PlayerData.Instance.StyleDiskValue);
		Assert.NotEqual(0, PlayerData.Instance.StyleMountainValue);
		foreach (var style in new[] { "StyleColor", "StyleDisk", "StyleMountain" })
		{
			Assert.Equal(0, PlayerData.Instance.GetStyleCount(System.Enum.Parse<PlayerData.MiscKey>(style)));
			Assert.False(game.Get<Button>(Buttons + "/" + style + "/Button").interactable);
		}
	}

	[Fact]
	public void DragTurnsThePlatesAndMovesTheCameraWithinBoundsZoomIsBoundedAndRollLocks()
	{
		using var game = new Game();
		game.NewGame();
		var camera = game.Find("Main Camera").transform;
		// A press on the board released over a button ends there: a later mouse move turns nothing.
		Input.mousePosition = new Vector3(500, 500, 0);
		Input.SetMouseButton(true, false);
		Engine.Frame();
		EventSystem.current.pointerOverUI = true;
		Input.SetMouseButton(false, true);
		Engine.Frame();
		EventSystem.current.pointerOverUI = false;
		Input.mousePosition += new Vector3(100, 0, 0);
		Engine.Frame();
		// The move after the release must leave the plates unturned.
		Assert.Equal(0, game.Find("Hanoi/Plates").transform.localEulerAngles.y);
		game.Run("drag 100 -1000");
		// Compared to three decimals, as read back in 0..360.
		Assert.Equal(310, game.Find("Hanoi/Plates").transform.localEulerAngles.y, 3);
		// A long drag clamps the camera at height 20, and the opposite drag clamps it at 2.
		Assert.Equal(20, camera.position.y);
		game.Run("drag 0 1000");
		Assert.Equal(2, camera.position.y);
		game.Run("scroll 100");
		// Zoom is bounded at z = −3 going in and −15 going out. A pinch must then bring the camera
		// forward from −15.
		Assert.Equal(-3, camera.position.z);
		game.Run("scroll -100");
		Assert.Equal(-15, camera.position.z);
		game.Run("pinch 1000");
		Assert.True(camera.position.z > -15);
		// With roll locked, a drag must leave the camera's height as it was, and the button shows
		// the locked sprite.
		game.Run("click " + Buttons + "/Roll/Button", "drag 0 -1000");
		Assert.Equal(2, camera.position.y);
		Assert.Equal("UI_Btn_RollLocked", game.Sprite(Buttons + "/Roll/Button"));
	}

	[Fact]
	public void HoverPlaysTheOverSoundOnlyOnAnInteractableButton()
	{
		using var game = new Game();
		// Continue is disabled on a fresh save, so hovering over it must play no over sound,
		// unlike Start.
		game.Run("hover " + Buttons + "/Continue");
		Assert.DoesNotContain("ButtonOver", game.Output);
		game.Run("hover " + Buttons + "/Start");
		Assert.Contains("[sound] ButtonOver volume 0.8", game.Output);
	}

	[Fact]
	public void HoldingTheSoundArrowKeepsLoweringTheVolume()
	{
		using var game = new Game();
		// Holding the left arrow for half a second must step the sound volume down more than once,
		// leaving it below 0.65.
		game.Run("click " + Buttons + "/Options", "press " + Panels + "/Options/ItemSound/BtnLeft 0.5");
		Assert.True(game.Fill(Panels + "/Options/ItemSound/SoundVolume") < 0.65f);
	}

	[Fact]
	public void TheFourthClickOnTheCreditsTitleClearsAllData()
	{
		using var game = new Game(saved => saved.UnlockedLevel = 9);
		// Three clicks on the title must keep the saved data. The fourth resets the unlocked level
		// to 3 and closes the panel.
		game.Run(Enumerable.Repeat("click " + Panels + "/Cnmb/Title", 3).ToArray());
		Assert.Equal(9, PlayerData.Instance.UnlockedLevel);
		game.Run("click " + Panels + "/Cnmb/Title");
		Assert.Equal(3, PlayerData.Instance.UnlockedLevel);
		Assert.False(game.Active(Panels + "/Cnmb"));
	}

	[Fact]
	public void TheTestScriptsLogWhatTheyParseAndReflect()
	{
		using var game = new Game();
		// Adds the two test scripts through the host and expects their parse and reflection lines
		// in Output.
		game.Run("add JsonParse", "add ReflectionTest");
		Assert.Contains("\n\"firstName\":\"Alex\",\"lastName\":\"Sample\",\"email\":\"aaaa\"\n", game.Output);
		Assert.Contains("aaa : 100   System.Int32   True", game.Output);
		Assert.Contains("subDDD : 444   System.Int32   True", game.Output);
	}
}
