/*
 * Runs the game in a terminal: it sets default host and save locations, registers the scenes,
 * loads the first one, then loops until Ctrl+C or the game asks to quit. Each pass sends pending
 * keys either to a text buffer or to the held-key state, releases keys whose hold time has run
 * out, and advances the game by one step once 1/30 s has passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

// The terminal player: keys in, frames in real time at the game's 30 frames a second, sounds out as [sound] lines.
static class Program
{
	static void Main()
	{
		// Set only when the environment gives no mapping, so a value from the caller wins.
		if (Environment.GetEnvironmentVariable("GAME_HOSTS") == null)
			Environment.SetEnvironmentVariable("GAME_HOSTS", "backend.example=127.0.0.1:5080,labs.example=127.0.0.1:5080");
		string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		Host.PersistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
			?? (home != "" ? Path.Combine(home, "audio-game-player") : Path.Combine(Directory.GetCurrentDirectory(), "player-save"));
		Scenes.Register(Path.Combine(AppContext.BaseDirectory, "data"));
		bool quit = false;
		// Cancelling the default termination lets the loop end normally, so Host.Quit still runs.
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit = true; };
		Host.LoadScene(Scenes.First);

		// Maps each key name to its release time. Terminals report no key-up, so a key stays
		// pressed until 0.25 s after its last press or auto-repeat, and each repeat pushes that
		// time forward.
		var held = new Dictionary<string, double>();
		var clock = Stopwatch.StartNew();
		double last = 0;
		string typing = null;
		while (!quit && !Host.QuitRequested)
		{
			double now = clock.Elapsed.TotalSeconds;
			while (!Console.IsInputRedirected && Foreground() && Console.KeyAvailable)
			{
				ConsoleKeyInfo k = Console.ReadKey(true);
				if (typing != null)
				{
					if (k.Key == ConsoleKey.Enter)
					{
						try { Host.TypeText(typing); } catch (InvalidOperationException e) { Console.WriteLine("[type] " + e.Message); }
						typing = null;
					}
					else if (k.Key == ConsoleKey.Backspace) typing = typing.Length > 0 ? typing[..^1] : typing;
					else if (!char.IsControl(k.KeyChar)) typing += k.KeyChar;
					continue;
				}
				if (k.Key == ConsoleKey.Tab) { typing = ""; Console.WriteLine("[type] type the text, Enter sends it to the input field"); continue; }
				string key = KeyName(k);
				if (key == null) continue;
				if (!held.ContainsKey(key)) Host.SetKey(key, true);
				held[key] = now + 0.25;
			}
			foreach (string key in held.Where(h => h.Value <= now).Select(h => h.Key).ToList())
			{
				Host.SetKey(key, false);
				held.Remove(key);
			}
			// The step is capped at 0.25 s, so a stall such as a one-second pause advances the
			// game by 0.25 s instead of a full second.
			if (now - last >= 1.0 / 30)
			{
				Host.Step((float)Math.Min(now - last, 0.25));
				last = now;
			}
			Thread.Sleep(15);
		}
		Host.Quit();
	}

	// Whether the player is the terminal's foreground job (Linux /proc, pgrp == tpgid): Console.KeyAvailable sets up the terminal,
	// which stops a background job (SIGTTOU), e.g. one started with & or under timeout from a script.
	static bool Foreground()
	{
		try
		{
			// Only the fields after the last ')' are read, since the process name may hold spaces;
			// index 0 is empty, 3 is pgrp and 6 is tpgid.
			string[] f = File.ReadAllText("/proc/self/stat").Split(')')[^1].Split(' ');
			return f[3] == f[6];
		}
		catch (IOException) { return true; }
	}

	static string KeyName(ConsoleKeyInfo k)
	{
		switch (k.Key)
		{
			case ConsoleKey.UpArrow: return "up";
			case ConsoleKey.DownArrow: return "down";
			case ConsoleKey.LeftArrow: return "left";
			case ConsoleKey.RightArrow: return "right";
			case ConsoleKey.Spacebar: return "space";
			case ConsoleKey.Enter: return "return";
			case ConsoleKey.Escape: return "escape";
		}
		return char.IsLetter(k.KeyChar) ? char.ToLowerInvariant(k.KeyChar).ToString() : null;
	}
}
