/*
 * Reads command-line options into a build type, a save folder and per-scene layout texts, then
 * builds a Host, starts the first scene, prints its log and full state, and passes each
 * standard-input line to Host.Execute until "quit" or end of input; it returns 2 for a bad option
 * or layout, else 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. Options: --build Premium|Lite|Free|Event, --data FOLDER (where
/// the save file lives), --layout SCENE=FILE (replaces a level's platforms). Then reads commands
/// from standard input, one a line.
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		Dictionary<string, string> layouts = new Dictionary<string, string> ();
		string build = null;
		Application.persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".puzzle-example");
		// Options are read in name/value pairs; a last word with no value after it is not read.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args [i] == "--build") build = args [i + 1];
			else if (args [i] == "--data") Application.persistentDataPath = args [i + 1];
			else if (args [i] == "--layout" && args [i + 1].Contains ("=")) {
				// Splits at the first '=' only: "chapter_1=a=b.txt" gives scene chapter_1 and file
				// "a=b.txt".
				string[] pair = args [i + 1].Split (new [] { '=' }, 2);
				layouts [pair [0]] = File.ReadAllText (pair [1]);
			} else {
				Console.Error.WriteLine ("unknown option " + args [i]);
				return 2;
			}
		}
		Directory.CreateDirectory (Application.persistentDataPath);
		Host host;
		try {
			host = new Host (layouts);
		} catch (ArgumentException e) {
			Console.Error.WriteLine ("bad layout: " + e.Message);
			return 2;
		}
		// Set before Start, so the first scene already runs with it; the name matches ignoring
		// case.
		if (build != null) PEGameController.GetInstance ().buildType = (PEGameController.BuildType)Enum.Parse (typeof (PEGameController.BuildType), build, true);
		host.Start ();
		foreach (string line in host.Log) Console.WriteLine (line);
		// "state" prints every line and stores them, so later commands report only changes.
		foreach (string line in host.Execute ("state")) Console.WriteLine (line);
		string input;
		while ((input = Console.ReadLine ()) != null && input.Trim () != "quit") {
			if (input.Trim ().Length > 0) Console.WriteLine ("> " + input.Trim ());
			foreach (string line in host.Execute (input)) Console.WriteLine (line);
		}
		return 0;
	}
}
