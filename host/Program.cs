// The host, which stands in for the Unity player: it loads the Preload scene, runs frames of
// 0.02 s and turns the commands typed on standard input into input for the game.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Frames run after each command so that its effects (Start, Update, invokes, coroutines, deferred
/// destroys) play out before the next line is read; five frames of 0.02 s are 0.1 s of game time.
/// </summary>
public static class Host
{
	const int FramesAfterCommand = 5;

	public static bool Quitting { get; private set; }

	public static void Main()
	{
		// DoNotVerify gives the roaming application-data path even when the folder does not exist
		// yet; PlayerPrefs.Save creates the directory when it first writes.
		Start(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Hanoi", "prefs.json"));
		string line;
		// Reading stops once the game quits or standard input ends; a closed input still ends the
		// game through the same quit command as a typed one.
		while (!Quitting && (line = Console.ReadLine()) != null)
			Run(line);
		if (!Quitting)
			Run("quit");
	}

	/// <summary>
	/// Starts the player as Unity does, from the Preload scene, with the saved data in prefsPath.
	/// </summary>
	public static void Start(string prefsPath)
	{
		// Reset must come first: it empties the scene and asset tables that Scenes.Register fills
		// next.
		Engine.Reset();
		Quitting = false;
		PlayerPrefs.path = prefsPath;
		// Removing before adding keeps Quit subscribed once, even when Start is called again.
		Application.quitting -= Quit;
		Application.quitting += Quit;
		Scenes.Register();
		SceneManager.LoadScene("Preload");
		// Ten frames (0.2 s) let the Preload scene's scripts run Start and their first Updates
		// before the first command is read.
		Frames(10);
	}

	static void Quit()
	{
		// Set before Shutdown so that Frames and the input loop both stop; prefs are saved after
		// the objects are destroyed, so values written in OnDestroy are kept.
		Quitting = true;
		Engine.Shutdown();
		PlayerPrefs.Save();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Quitting; i++)
			Engine.Frame();
	}

	/// <summary>
	/// The object at a scene path, active or not.
	/// </summary>
	public static GameObject Find(string path)
	{
		// Only the first segment is matched among the active scene's root objects, and the rest
		// goes to Transform.Find: "Canvas/PanelContainer/Options" finds root Canvas, then
		// "PanelContainer/Options" below it; a path with no slash gives the root itself, and an
		// unknown root gives null.
		int slash = path.IndexOf('/');
		var root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(o => o.name == (slash < 0 ? path : path.Substring(0, slash)));
		var found = slash < 0 || root == null ? root?.transform : root.transform.Find(path.Substring(slash + 1));
		return found == null ? null : found.gameObject;
	}

	static void Pointer<T>(GameObject target, Action<T, PointerEventData> send)
	{
		// Each matching component gets its own new event data.
		foreach (var handler in target.GetComponents<T>())
			send(handler, new PointerEventData(EventSystem.current));
	}

	/// <summary>
	/// Runs one command, then a few frames.
	/// </summary>
	public static void Run(string line)
	{
		// A null separator array splits on any whitespace; with empty entries dropped, a blank
		// line does nothing.
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		var target = words.Length > 1 ? Find(words[1]) : null;
		// For the object commands, a named object that is not found is reported and no frames run;
		// show with no second word lists every root object instead.
		if (target == null && words.Length > 1 && new[] { "click", "tap", "hover", "press", "show" }.Contains(words[0]))
		{
			Console.WriteLine("no object at " + words[1]);
			return;
		}
		switch (words[0])
		{
			case "click":
				Pointer<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
				break;
			case "tap":
				// The collider is reported under the pointer for the press frame and the release
				// frame only, then cleared so later input hits nothing.
				Physics.colliderUnderPointer = target.GetComponent<Collider>();
				Input.SetMouseButton(true, false);
				Frames(1);
				Input.SetMouseButton(false, true);
				Frames(1);
				Physics.colliderUnderPointer = null;
				break;
			case "drag":
				// drag takes a pixel offset, not an object: it presses at (500, 500) and moves in
				// ten equal steps of one frame each, so "drag 100 0" moves 10 pixels a frame and
				// releases at (600, 500).
				float dx = float.Parse(words[1]), dy = float.Parse(words[2]);
				Input.mousePosition = new Vector3(500, 500, 0);
				Input.SetMouseButton(true, false);
				Frames(1);
				for (int i = 0; i < 10; i++)
				{
					Input.mousePosition += new Vector3(dx / 10, dy / 10, 0);
					Frames(1);
				}
				Input.SetMouseButton(false, true);
				Frames(1);
				break;
			case "scroll":
				Input.mouseScrollDelta = new Vector2(0, float.Parse(words[1]));
				Frames(1);
				break;
			case "pinch":
				float grow = float.Parse(words[1]);
				// One touch stays at (400, 500) while the other moves right by grow/10 each frame;
				// with grow 50 it is at 605 on the first frame and 650 on the tenth, and the
				// touches are cleared afterwards.
				for (int i = 1; i <= 10; i++)
				{
					Vector2 still = new Vector2(400, 500), moved = new Vector2(600 + grow * i / 10, 500);
					var start = new Touch { position = still, rawPosition = still };
					var moving = new Touch { position = moved, rawPosition = moved, deltaPosition = new Vector2(grow / 10, 0) };
					Input.touches = new[] { start, moving };
					Frames(1);
				}
				Input.touches = new Touch[0];
				break;
			case "wait":
				// Seconds become frames, rounded: "wait 1" runs 50 frames, then the usual five
				// after the command.
				Frames((int)Math.Round(float.Parse(words[1]) / Engine.FrameTime));
				break;
			case "show":
				foreach (var root in words.Length > 1 ? new[] { target } : SceneManager.GetActiveScene().GetRootGameObjects())
					Show(root.transform, 0);
				break;
			case "add":
				// Only a type in the game's assembly that derives from MonoBehaviour is accepted;
				// it goes on a new root object named after the script.
				var type = typeof(Main).Assembly.GetType(words[1]);
				if (type == null || !type.IsSubclassOf(typeof(MonoBehaviour)))
				{
					Console.WriteLine("no script named " + words[1]);
					return;
				}
				new GameObject(words[1], type);
				break;
			case "hover":
				Pointer<IPointerEnterHandler>(target, (h, e) => h.OnPointerEnter(e));
				Frames(1);
				Pointer<IPointerExitHandler>(target, (h, e) => h.OnPointerExit(e));
				break;
			case "press":
				Pointer<IPointerDownHandler>(target, (h, e) => h.OnPointerDown(e));
				// The pointer stays down for words[2] seconds: "press Canvas/X 0.5" holds it for
				// 25 frames before the up event.
				Frames((int)Math.Round(float.Parse(words[2]) / Engine.FrameTime));
				Pointer<IPointerUpHandler>(target, (h, e) => h.OnPointerUp(e));
				break;
			case "quit":
				Application.Quit();
				// Returning here means no frames follow quit.
				return;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				return;
		}
		Frames(FramesAfterCommand);
	}

	/// <summary>
	/// An active object a line, indented, with what a player would see of it.
	/// </summary>
	static void Show(Transform t, int depth)
	{
		// An inactive object hides its whole subtree; a child is checked only by its own active
		// flag.
		if (!t.gameObject.activeSelf)
			return;
		var seen = new[]
		{
			t.GetComponent<Text>() is Text text ? $"text \"{text.text}\"" : null,
			t.GetComponent<TextMesh>() is TextMesh mesh ? $"text \"{mesh.text}\"" : null,
			t.GetComponent<Image>() is Image image ? $"sprite {(image.sprite ? image.sprite.name : "none")} fill {image.fillAmount:0.##}" : null,
			t.GetComponent<Button>() is Button button ? (button.interactable ? "interactable" : "disabled") : null,
		}.Where(s => s != null).ToList();
		// An object with none of these components is described by its transform instead.
		if (seen.Count == 0)
			seen.Add($"position {t.position} angles {t.localEulerAngles} scale {t.localScale}");
		Console.WriteLine(new string(' ', depth * 2) + t.name + ": " + string.Join(", ", seen));
		foreach (Transform child in t)
			Show(child, depth + 1);
	}
}
