// Part of the host, which stands in for the Unity player: the three scenes, built as objects with
// only what the scripts look up, and the assets they load, as blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Every object built for the current scene, keyed by full path, so later steps can reach a
	/// parent or an object to wire up; Begin empties it for each new scene.
	/// </summary>
	static readonly Dictionary<string, Transform> made = new Dictionary<string, Transform>();
	/// <summary>
	/// The current scene's UIEvent, which button listeners call; Begin sets it, so every build
	/// calls Begin before it makes buttons.
	/// </summary>
	static UIEvent ui;

	public static void Register()
	{
		Engine.RegisterScene("Preload", BuildPreload);
		Engine.RegisterScene("Start", BuildStart);
		Engine.RegisterScene("Main", BuildMain);
		// Assets come after the scenes; both tables were emptied by the Engine.Reset that
		// Host.Start runs before this.
		RegisterAssets();
	}

	/// <summary>
	/// Makes the object at the path, with its parents where they are missing; under the Canvas
	/// each object gets a RectTransform.
	/// </summary>
	static GameObject Make(string path, params Type[] components)
	{
		// For "Canvas/PanelContainer/Options" the parent path is "Canvas/PanelContainer", taken
		// from made when it exists, otherwise made by a recursive call with no components; a path
		// with no slash becomes a root object.
		int slash = path.LastIndexOf('/');
		var parent = slash < 0 ? null : made.TryGetValue(path.Substring(0, slash), out var p) ? p : Make(path.Substring(0, slash)).transform;
		// A prefix test on the full path, so the Canvas root and everything under it get a
		// RectTransform, placed ahead of the requested components.
		if (path.StartsWith("Canvas"))
			components = components.Prepend(typeof(RectTransform)).ToArray();
		var go = new GameObject(path.Substring(slash + 1), components);
		go.transform.parent = parent;
		// Making a path again creates a second object and this entry then points to the newer one.
		made[path] = go.transform;
		return go;
	}

	/// <summary>
	/// Makes an object with only T and returns that component, for callers that set its fields.
	/// </summary>
	static T Add<T>(string path) where T : Component => (T)Make(path, typeof(T)).GetComponent(typeof(T));

	/// <summary>
	/// A button carries an Image, and a ButtonExtend whose pointer entering plays the hover sound.
	/// </summary>
	static Button MakeButton(string path)
	{
		var go = Make(path, typeof(Image), typeof(Button), typeof(ButtonExtend));
		var button = go.GetComponent<Button>();
		// Copied to a local so the listener keeps this scene's UIEvent even after a later build
		// replaces ui.
		var canvas = ui;
		go.GetComponent<ButtonExtend>().OnEnter.AddListener(() => canvas.Event_OnOver(button));
		return button;
	}

	static void Buttons(string parent, params string[] names)
	{
		foreach (var name in names)
			MakeButton(parent + "/" + name);
	}

	static void Images(string parent, params string[] names)
	{
		foreach (var name in names)
			Make(parent + "/" + name, typeof(Image));
	}

	/// <summary>
	/// The Canvas, with the loader bar that Loader fills.
	/// </summary>
	static void Begin(Type canvas)
	{
		made.Clear();
		// The Canvas script differs by scene (Preload in the first scene, UIEvent in Start and
		// Main), and ui is that component looked up as a UIEvent.
		ui = Make("Canvas", canvas).GetComponent<UIEvent>();
		Add<Image>("Canvas/PanelContainer/SceneLoader/LoadingBar").fillAmount = 0;
		Add<Text>("Canvas/PanelContainer/SceneLoader/Text");
	}

	static void BuildPreload() => Begin(typeof(Preload));

	/// <summary>
	/// The panels and scenery that the Start and Main scenes share; the Canvas with UIEvent comes
	/// first, so that UIEvent starts before Main and StartSceen.
	/// </summary>
	static void BuildShared()
	{
		const string panels = "Canvas/PanelContainer";
		// Each option row gets left and right arrow buttons and a title image; being buttons, the
		// arrows also play the hover sound.
		foreach (var item in new[] { "Sound", "Music", "Language", "Level", "Difficulty", "DiskInfo" })
		{
			Buttons(panels + "/Options/Item" + item, "BtnLeft", "BtnRight");
			Make(panels + "/Options/ItemTitle/Title_" + item, typeof(Image));
		}
		foreach (var item in new[] { "Sound", "Music" })
		{
			// The handler is chosen per row before the inner loop, so each listener captures its
			// own handler and delta: the left arrow sends -0.1 and the right +0.1 on each OnPress,
			// with OnPressInterval set to 0.2.
			var step = item == "Sound" ? (Action<float>)ui.Event_OnClick_SoundVolume : ui.Event_OnClick_MusicVolume;
			foreach (var (arrow, delta) in new[] { ("BtnLeft", -0.1f), ("BtnRight", 0.1f) })
			{
				var held = made[panels + "/Options/Item" + item + "/" + arrow].GetComponent<ButtonExtend>();
				held.OnPressInterval = 0.2f;
				held.OnPress.AddListener(() => step(delta));
			}
		}
		Images(panels + "/Options/ItemSound", "SoundVolume");
		Images(panels + "/Options/ItemMusic", "MusicVolume");
		Images(panels + "/Options/ItemLanguage", "LanguageType");
		Images(panels + "/Options/ItemDifficulty", "DifficultyType", "DifficultyLocked");
		Images(panels + "/Options/ItemLevel", "LevelLocked");
		Images(panels + "/Options/ItemDiskInfo", "DiskInfoType");
		Add<Text>(panels + "/Options/ItemLevel/LevelNumber");
		Buttons(panels + "/Options", "Btn_Ok", "Btn_Cancel");

		Buttons(panels + "/Achievement", "Btn_Cancel");
		foreach (var bar in new[] { "MaxCombo", "PerfectCompleted", "MoveTimes", "UnlockTimes", "WasteStep", "WasteTime" })
		{
			Images(panels + "/Achievement/" + bar, "Title", "Fill");
			Add<Text>(panels + "/Achievement/" + bar + "/Level");
		}
		Buttons(panels + "/Ranking", "Btn_Cancel", "Btn_Rank", "Btn_Level", "Btn_Time", "Btn_MoveTimes");

		// A root object; BuildMain later adds CameraControl to it by looking it up in made.
		Make("Main Camera", typeof(Camera)).transform.localPosition = new Vector3(0, 6, -12);
		// The Hanoi root carries Main, and the plates below are made as its children through made.
		Add<Main>("Hanoi");
		Make("Hanoi/Plates/Mountain", typeof(MeshRenderer));
		// Indices 0 to 2 give three rocks, each with snow, three trees of three parts each, and
		// three clouds.
		for (int i = 0; i < 3; i++)
		{
			Make("Hanoi/Plates/Rocks/Rock" + i, typeof(MeshRenderer));
			Make("Hanoi/Plates/Rocks/Rock" + i + "/Snow", typeof(MeshRenderer));
			foreach (var part in new[] { "Crown", "Trunk", "Snow" })
				Make("Hanoi/Plates/Trees/Tree" + i + "/" + part, typeof(MeshRenderer));
			Make("Clouds/Cloud" + i, typeof(MeshRenderer));
		}
		Make("Particle", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		Make("Sun", typeof(Light));
	}

	static void BuildStart()
	{
		Begin(typeof(UIEvent));
		const string buttons = "Canvas/ButtonContainer", panels = "Canvas/PanelContainer";
		// Donate/BtnDonate is a nested path, so Make first adds an empty Donate object under
		// ButtonContainer.
		Buttons(buttons, "Start", "Continue", "Achievement", "Ranking", "Options", "Exit", "CNMB", "Donate/BtnDonate");
		Buttons(panels + "/Cnmb", "Btn_Ok");
		// This title is a plain Button with no ButtonExtend, so it plays no hover sound; a click
		// calls ClearData.
		var title = Make(panels + "/Cnmb/Title", typeof(Image), typeof(Button));
		title.GetComponent<Button>().onClick.AddListener(ui.ClearData);
		Buttons(panels + "/Donate", "Btn_Ok", "Btn_QQ", "Btn_WX", "Btn_AL");
		// Only these two donate buttons and the arrow are given positions; every other object
		// stays at the origin.
		made[panels + "/Donate/Btn_WX"].localPosition = new Vector3(150, -300, 0);
		made[panels + "/Donate/Btn_AL"].localPosition = new Vector3(300, -300, 0);
		Make(panels + "/Donate/Arrow").transform.localPosition = new Vector3(0, -250, 0);
		Images(panels + "/Donate", "QRCode_QQ", "QRCode_WX", "QRCode_AL");
		// Of the three codes, only QRCode_QQ starts active.
		made[panels + "/Donate/QRCode_WX"].gameObject.SetActive(false);
		made[panels + "/Donate/QRCode_AL"].gameObject.SetActive(false);
		foreach (var dialog in new[] { "NewGame", "ExitConfirm" })
		{
			Buttons(panels + "/" + dialog, "Btn_Ok", "Btn_Cancel");
			Images(panels + "/" + dialog, "Title");
		}
		BuildShared();

		// StartSceen is added after the scenery it points to, and its fields are set at once,
		// before any frame runs, so its Start already sees them.
		var start = Add<StartSceen>("StartSceen");
		start.Mountain = made["Hanoi/Plates/Mountain"].gameObject;
		start.ContinueBtn = made[buttons + "/Continue"].GetComponent<Button>();
		start.RankingBtn = made[buttons + "/Ranking"].GetComponent<Button>();
		start.UIEventScript = ui;
	}

	static void BuildMain()
	{
		Begin(typeof(UIEvent));
		const string buttons = "Canvas/ButtonContainer", panels = "Canvas/PanelContainer", plates = "Hanoi/Plates";
		// Each control is a holder with a Button child, such as
		// Canvas/ButtonContainer/Roll/Button.
		foreach (var item in new[] { "Options", "Achievement", "Ranking", "Roll", "BackMainMenu", "ResetGame", "Forzen", "Recover", "StyleColor", "StyleDisk", "StyleMountain" })
			MakeButton(buttons + "/" + item + "/Button");
		foreach (var ball in new[] { "Forzen", "Recover" })
		{
			Add<Text>(buttons + "/" + ball + "/Text");
			// The cool-down overlays start hidden.
			Make(buttons + "/" + ball + "/CoolDown", typeof(Image)).SetActive(false);
		}
		foreach (var style in new[] { "StyleColor", "StyleDisk", "StyleMountain" })
		{
			Images(buttons + "/" + style + "/Tip", "Scale");
			Add<Text>(buttons + "/" + style + "/Tip/Text");
		}
		Images(buttons + "/Energy", "Value");
		foreach (var bar in new[] { "Level", "Time", "Step" })
		{
			Add<Text>("Canvas/InfoBarContainer/" + bar + "/Text");
			Make("Canvas/InfoBarContainer/" + bar + "/Bar");
		}
		// The combo text starts hidden.
		Add<Text>("Canvas/Combo").gameObject.SetActive(false);

		Buttons(panels + "/CompletedDialog", "ReChallengeBtn", "NextChallengeBtn");
		Images(panels + "/CompletedDialog", "Title_CompletedDialog", "StepCounter/StarFill");
		Add<Text>(panels + "/CompletedDialog/StepCounter/Counter");
		foreach (var style in new[] { "StyleColor", "StyleMountain", "StyleDisk" })
		{
			Images(panels + "/CompletedDialog/" + style, "Scale");
			Add<Text>(panels + "/CompletedDialog/" + style + "/Counter");
		}
		Buttons(panels + "/Accident", "ReChallengeBtn", "BackToMenuBtn");
		Images(panels + "/Accident", "Title_Accident");
		foreach (var dialog in new[] { "BackToMenu", "ResetGame" })
		{
			Buttons(panels + "/" + dialog, "Btn_Ok", "Btn_Cancel");
			Images(panels + "/" + dialog, "Title_" + dialog);
		}
		Add<Text>(panels + "/CountDown/Title");
		BuildShared();

		// CameraControl goes on the camera made by BuildShared, and TargetPoint and MaxY are set
		// before the first frame, so its Start sees them.
		var camera = made["Main Camera"].gameObject.AddComponent<CameraControl>();
		camera.TargetPoint = new Vector3(0, 2, 0);
		camera.MaxY = 20;
		foreach (var zone in new[] { HanoiType.A, HanoiType.B, HanoiType.C })
		{
			// Gives Hanoi/Plates/AZone, BZone and CZone; the base plate and the DiskCollect object
			// each carry a ZoneCollider tagged with that zone.
			string path = plates + "/" + zone + "Zone";
			Make(path + "/BasePlate", typeof(MeshFilter), typeof(MeshCollider), typeof(MeshRenderer), typeof(ZoneCollider)).GetComponent<ZoneCollider>().type = zone;
			Make(path + "/Pillar/Head", typeof(MeshRenderer));
			Make(path + "/Pillar/Body", typeof(MeshRenderer));
			Make(path + "/DiskInfo", typeof(TextMesh));
			Add<ZoneCollider>(path + "/DiskCollect").type = zone;
		}
		// Only CZone gets the unlock arrow, which starts hidden, and the Selected marker.
		Make(plates + "/CZone/UnlockArrow/Arrow", typeof(MeshRenderer));
		made[plates + "/CZone/UnlockArrow"].gameObject.SetActive(false);
		Make(plates + "/CZone/Selected", typeof(MeshRenderer));
		Make(plates + "/BasePlateBounds", typeof(MeshFilter), typeof(MeshRenderer));
	}

	/// <summary>
	/// The Disk prefab, the two disk materials, and a blank placeholder for each texture, sprite,
	/// mesh and audio clip that the scripts name; clips are silent and three seconds long.
	/// </summary>
	static void RegisterAssets()
	{
		// The Disk object is made like any other and then marked an asset by RegisterAsset, which
		// keeps it out of the scene's root objects.
		var disk = new GameObject("Disk", typeof(MeshFilter), typeof(MeshCollider), typeof(MeshRenderer), typeof(Disk), typeof(ZoneCollider));
		Engine.RegisterAsset("Prefab/Disk", disk);
		Engine.RegisterAsset("Materials/Disk", new Material("Disk"));
		Engine.RegisterAsset("Materials/DiskLock", new Material("DiskLock"));

		// Ten variants, 0 to 9, of each mesh and of its albedo and emission textures; disk meshes
		// are 1 by 0.2 by 1 and base plates 2 by 0.2 by 2.
		for (int i = 0; i < 10; i++)
		{
			Engine.RegisterAsset("Meshes/Disk_" + i, new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1, 0.2f, 1)) });
			Engine.RegisterAsset("Meshes/BasePlate_" + i, new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 0.2f, 2)) });
			foreach (var map in new[] { "Albedo", "Emission" })
			{
				Engine.RegisterAsset("Texture/Model/Disk_" + i + "_" + map, new Texture());
				Engine.RegisterAsset("Texture/Model/BasePlate_" + i + "_" + map, new Texture());
			}
		}
		// This runs after the meshes are registered because Resources.Load finds only registered
		// paths; the prefab's filter then holds Disk_0.
		disk.GetComponent<MeshFilter>().sharedMesh = (Mesh)Resources.Load("Meshes/Disk_0", typeof(Mesh));
		for (int i = 0; i < 5; i++)
			Engine.RegisterAsset("Texture/Model/Mountain_Albed_" + i, new Texture());
		// Particle textures exist for 0 to 7, 20 and 21 only.
		foreach (var i in new[] { 0, 1, 2, 3, 4, 5, 6, 7, 20, 21 })
			Engine.RegisterAsset("Texture/Model/Particle" + i, new Texture());

		var sprites = new List<string> { "UI_Btn_Roll_Energy_Forzen", "UI_Btn_Roll_Energy", "UI_Btn_RollLocked", "UI_Btn_Roll" };
		// The language code goes at the end of some names and in the middle of others, so each
		// group sets its own order.
		foreach (var lang in new[] { "Eng", "Chs" })
		{
			foreach (var bar in new[] { "MaxCombo", "PerfectCompleted", "MoveTimes", "UnlockTimes", "WasteStep", "WasteTime" })
				sprites.Add("UI_Achievement_Title_" + bar + "_" + lang);
			foreach (var title in new[] { "Sound", "Music", "Level", "Language", "Difficulty", "DiskInfo" })
				sprites.Add("UI_Options_Title_" + lang + "_" + title);
			foreach (var button in new[] { "Start", "Continue", "Achievement", "Ranking", "Options", "Exit" })
				sprites.Add("UI_MainMenu_" + lang + "_" + button);
			foreach (var question in new[] { "NewGame", "ExitGame", "BackToMenu", "ResetGame" })
				sprites.Add("UI_QuestionDialog_Title_" + question + "_" + lang);
			sprites.AddRange(new[] { "UI_CompletedDialog_Title_Perfect_" + lang, "UI_CompletedDialog_Title_Good_" + lang, "UI_TipDialog_OutOfEnergy_" + lang, "UI_Panel_Cnmb_Info_" + lang });
		}
		foreach (var lang in new[] { "E", "C" })
			foreach (var option in new[] { "DiskInfo_SerialCount", "DiskInfo_Serial", "DiskInfo_Count", "DiskInfo_Close", "Language_English", "Language_Chinese", "Difficulty_Normal", "Difficulty_Hard" })
			{
				// The letter goes in at the first underscore: "DiskInfo_Serial" with "E" gives
				// UI_Options_DiskInfo_E_Serial.
				int split = option.IndexOf('_');
				sprites.Add("UI_Options_" + option.Substring(0, split) + "_" + lang + option.Substring(split));
			}
		foreach (var sprite in sprites)
			Engine.RegisterAsset("Texture/UI/" + sprite, new Sprite());

		// One clip per Audios.Name member, except that BGM_ itself is left out and BGM_0, BGM_1
		// and BGM_2 are added in its place.
		var clips = Enum.GetNames(typeof(Audios.Name)).Where(n => n != "BGM_").Concat(new[] { "BGM_0", "BGM_1", "BGM_2" });
		foreach (var clip in clips)
			Engine.RegisterAsset(Audios.AudioPath + "/" + clip, new AudioClip { length = 3 });
	}
}
