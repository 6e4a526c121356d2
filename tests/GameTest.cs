using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine, fresh static game data and its own PlayerPrefs file.
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		typeof(Data).TypeInitializer.Invoke(null, null);
		Loop.Reset();
		Console.SetOut(output);
	}

	// What the game printed since the test began.
	protected string Output { get { return output.ToString(); } }

	// Runs the host's commands and returns what they printed.
	protected string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) Host.Execute(command);
		return Output.Substring(start);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
