// The console host: the Unity player's part. It registers the prefabs and scenes, loads the first scene,
// then runs one command a line from standard input, each followed by one frame.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	static void Main(string[] args)
	{
		// With no argument the first scene is "Check".
		Start(args.Length > 0 ? args[0] : "Check");
		string line;
		// Runs until standard input ends or a quit command. Each command is echoed with "> " so
		// replies in the transcript follow their command.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			if (!Execute(line))
			{
				break;
			}
		}
	}

	public static void Start(string scene)
	{
		// Registration has to finish before LoadLevel, since the scene builders read the Prefabs
		// statics and the animation libraries when the scene loads.
		Loop.Reset();
		LayerMask.AddLayer("Player", Prefabs.PlayerLayer);
		LayerMask.AddLayer("Enemy", Prefabs.EnemyLayer);
		Prefabs.Register();
		LevelScenes.Register();
		MenuScenes.Register();
		Application.LoadLevel(scene);
		Loop.Run(0.02f);
	}

	// One command; false for quit.
	public static bool Execute(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
		// empties, so "tap   Play" still yields two words.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length > 1 ? words[1] : string.Empty;
		float seconds;
		KeyCode key;
		switch (words.Length > 0 ? words[0] : string.Empty)
		{
			case "quit":
				return false;
			case "wait":
				// The invariant culture makes "wait 1.5" parse the same on every machine. It runs
				// 1.5 seconds, then the usual frame below.
				if (float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					Loop.Run(seconds);
				}
				else
				{
					Console.WriteLine("wait needs a number of seconds");
				}
				break;
			case "send":
				Send(words);
				break;
			case "press":
			case "release":
			case "tap":
				// The command word itself becomes the action.
				Touch(words[0], name);
				break;
			case "key":
				// The name must match a KeyCode member's spelling.
				if (Enum.TryParse(name, out key))
				{
					Input.PressKey(key);
				}
				else
				{
					Console.WriteLine("no key named '" + name + "'");
				}
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line + " (wait, send, press, release, tap, key, show, quit)");
				break;
		}
		// Every command except quit, whether it succeeded, failed or was unknown, is followed by
		// this one frame.
		Loop.Run(0.02f);
		return true;
	}

	// What a tk2d button does: SendMessage to the named object, with an int or a string argument.
	static void Send(string[] words)
	{
		if (words.Length < 3)
		{
			Console.WriteLine("send needs an object and a method");
			return;
		}
		GameObject target = Find(words[1]);
		if (target == null)
		{
			return;
		}
		object arg = null;
		if (words.Length > 3)
		{
			int number;
			// Only the fourth word is tried as an int: "send Shop Buy 3" passes 3, but "send Shop
			// Buy 3 4" passes 3 and drops 4. Text that is not a number, such as "send Box Say hi
			// there", passes "hi there". With no fourth word, null is sent.
			arg = int.TryParse(words[3], out number) ? (object)number : string.Join(" ", words, 3, words.Length - 3);
		}
		target.SendMessage(words[2], arg);
	}

	/// <summary>
	/// press calls only Press, release calls only Release, and tap calls Press, Release, then
	/// Click.
	/// </summary>
	static void Touch(string action, string name)
	{
		GameObject target = Find(name);
		tk2dUIItem item = target != null ? target.GetComponent<tk2dUIItem>() : null;
		if (target != null && item == null)
		{
			Console.WriteLine("'" + name + "' is no tk2dUIItem");
		}
		if (item == null)
		{
			return;
		}
		if (action != "release")
		{
			item.Press();
		}
		if (action != "press")
		{
			item.Release();
		}
		if (action == "tap")
		{
			item.Click();
		}
	}

	static GameObject Find(string name)
	{
		// GameObject.Find sees only active objects, so a button built inactive, such as
		// StrikeControl, reports as missing until it is shown.
		GameObject found = GameObject.Find(name);
		if (found == null)
		{
			Console.WriteLine("no active object named '" + name + "'");
		}
		return found;
	}

	// The scene's objects are under its root, which every builder names after the scene.
	static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		GameObject root = GameObject.Find(Application.loadedLevelName);
		if (root != null)
		{
			// GetComponentsInChildren without includeInactive lists only active objects, so hidden
			// panels and texts are left out.
			foreach (GEAnim anim in root.GetComponentsInChildren<GEAnim>())
			{
				if (anim.Shown)
				{
					Console.WriteLine("shown: " + anim.name);
				}
			}
			foreach (tk2dTextMesh mesh in root.GetComponentsInChildren<tk2dTextMesh>())
			{
				Console.WriteLine(mesh.name + ": " + mesh.text);
			}
			Level level = root.GetComponentInChildren<Level>();
			// Only level scenes carry a Level; in other scenes the volume line is skipped.
			if (level != null)
			{
				Console.WriteLine("music: " + level.music.volume + ", sound: " + level.sound.volume);
			}
		}
		Console.WriteLine("coins: " + Data.PlayerCoin + ", diamonds: " + Data.PlayerDiamond);
	}
}
