using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the host, as a fresh program with its own saved-data file, and
/// keeps what it prints.
/// </summary>
public sealed class Game : IDisposable
{
	static readonly (FieldInfo field, object value)[] statics = typeof(Main).Assembly.GetTypes()
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToArray();

	// Taken as the test assembly loads, before any game code runs.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void TakeInitialStatics() => _ = statics.Length;

	readonly StringWriter output = new StringWriter();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "hanoi-test-" + Guid.NewGuid() + ".json");

	public string Output => output.ToString();

	public Game(Action<PlayerData> saved = null)
	{
		Console.SetOut(output);
		if (saved != null)
		{
			Fresh();
			saved(PlayerData.Instance);
			PlayerPrefs.Save();
		}
		Restart();
	}

	void Fresh()
	{
		foreach (var (field, value) in statics)
			field.SetValue(null, value);
		PlayerPrefs.path = prefs;
	}

	/// <summary>
	/// Quits, then starts the program again on the same saved data.
	/// </summary>
	public void Restart()
	{
		if (!Host.Quitting && Scene != string.Empty)
			Run("quit");
		Fresh();
		Host.Start(prefs);
		Assert.Equal("Start", Scene);
	}

	public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	public void Run(params string[] commands)
	{
		foreach (var command in commands)
			Host.Run(command);
		Assert.DoesNotContain("[exception]", Output);
	}

	public GameObject Find(string path) => Host.Find(path) ?? throw new Exception("no object at " + path);
	public T Get<T>(string path) => Find(path).GetComponent<T>();
	public string Text(string path) => Get<Text>(path).text;
	public float Fill(string path) => Get<Image>(path).fillAmount;
	public string Sprite(string path) => Get<Image>(path).sprite.name;
	public bool Active(string path) => Find(path).activeInHierarchy;

	/// <summary>
	/// The disk indices on a stack, top first.
	/// </summary>
	public string Stack(char zone) =>
		((HanoiStack)typeof(LevelData).GetProperty("Stack" + zone).GetValue(PlayerData.Instance.CurrentLevelData)).GetStackString();

	/// <summary>
	/// Lifts the top disk of one zone and drops it on another.
	/// </summary>
	public void Move(char from, char to) =>
		Run($"tap Hanoi/Plates/{from}Zone/BasePlate", $"tap Hanoi/Plates/{to}Zone/BasePlate");

	public void NewGame()
	{
		Run("click Canvas/PanelContainer/Cnmb/Btn_Ok", "click Canvas/ButtonContainer/Start", "wait 4");
		Assert.Equal("Main", Scene);
	}

	/// <summary>
	/// Moves a tower of the given height in the fewest moves.
	/// </summary>
	public void Solve(int disks, char from = 'A', char to = 'C', char via = 'B')
	{
		if (disks == 0)
			return;
		Solve(disks - 1, from, via, to);
		Move(from, to);
		Solve(disks - 1, via, to, from);
	}

	public void Dispose()
	{
		if (!Host.Quitting)
			Run("quit");
		File.Delete(prefs);
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
	}
}
