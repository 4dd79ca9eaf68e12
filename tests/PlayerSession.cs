using System;
using System.IO;
using UnityEngine;

/// <summary>Drives the player as a user does, one command line at a time, in a temporary save folder.</summary>
public class PlayerSession : IDisposable {
	public readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
	readonly TextWriter console = Console.Out;
	StringWriter output = new StringWriter();

	public PlayerSession(string bundle = "sc2") {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Console.SetOut(output);
		Player.Start(bundle);
	}

	public string SaveFile { get { return Path.Combine(dataPath, "ma_SC2userdata.dat"); } }

	public void Restart(string bundle = "sc2") { Player.Start(bundle); }

	/// <summary>Runs the commands and returns what the player printed meanwhile.</summary>
	public string Run(params string[] commands) {
		output.GetStringBuilder().Clear();
		foreach (string command in commands) Player.Command(command);
		return output.ToString();
	}

	public static int Count(string text, string part) {
		return text.Split(part).Length - 1;
	}

	public void Dispose() {
		Console.SetOut(console);
		Engine.Reset();
	}
}
