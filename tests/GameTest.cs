using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine, fresh static game data and its own PlayerPrefs file.
public abstract class GameTest : IDisposable
{
	// Data's static fields as a first start finds them.
	static readonly FieldInfo[] dataFields = Array.FindAll(typeof(Data).GetFields(BindingFlags.Public | BindingFlags.Static), f => !f.IsLiteral);
	/// <summary>
	/// Read once, when GameTest is first used, before any test has changed Data.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> firstData = dataFields.ToDictionary(f => f, f => f.GetValue(null));

	readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		// A new prefs file per test, so one test's saves never reach another.
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		foreach (FieldInfo field in dataFields) field.SetValue(null, firstData[field]);
		Loop.Reset();
		// A fixed seed makes every run draw the same random numbers.
		UnityEngine.Random.seed = 5;
		// Captured after the reset, so Output holds only what the test itself causes.
		Console.SetOut(output);
	}

	// What the game printed since the test began.
	protected string Output { get { return output.ToString(); } }

	// Runs the host's commands and returns what they printed.
	protected string Run(params string[] commands)
	{
		// Output before this call is skipped, so the result holds only these commands' lines.
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) Host.Execute(command);
		return Output.Substring(start);
	}

	// Whether the named GEAnim is shown.
	protected static bool Shown(string name)
	{
		// GameObject.Find sees only active objects; a missing or inactive one throws here.
		return GameObject.Find(name).GetComponent<GEAnim>().Shown;
	}

	// First start through Load to Home, the tutorial done.
	protected void StartAtHome()
	{
		Host.Start("Load");
		// Six seconds take Load through to Home on a first start.
		Run("wait 6");
		// Set after Home is reached, so StartGame goes on to Main instead of the tutorial.
		Data.PlayerTutorial = true;
	}

	// On to Main, as after the tutorial.
	protected void StartAtMain()
	{
		StartAtHome();
		Run("send Home StartGame", "wait 2");
	}

	// A level through Load as the menu sends it there, then started.
	protected void Play(GameMode mode, int stage = 0, int wave = 0)
	{
		Data.ModeSelect = mode;
		Data.StageSelect = stage;
		Data.WaveSelect = wave;
		Application.LoadLevel("Load");
		// Three seconds for Load to bring up the level; StateControl then starts play.
		Run("wait 3", "send Level StateControl");
	}

	protected static Enemy[] Enemies()
	{
		return Level.EnemyParent.GetComponentsInChildren<Enemy>();
	}

	// Taps the right control (an attack) until the level is done or the taps run out.
	protected void TapUntil(Func<bool> done, int taps = 400)
	{
		// Each tap is followed by 0.2 s, so 400 taps cover about 80 s of play.
		for (int i = 0; i < taps && !done(); i++) Run("tap RightControl", "wait 0.2");
	}

	public void Dispose()
	{
		// The console is restored first, so later tests and the runner print to it again.
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
