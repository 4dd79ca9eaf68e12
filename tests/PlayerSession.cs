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

	/// <summary>From the start through the intro to the map.</summary>
	public string ToMap() { return Run("wait 3", "tap Skip", "tap Enter", "wait 2"); }

	/// <summary>A copy of the shipped book under another bundle name, with another Book id.</summary>
	public static string BookCopy(string bookId) {
		string assets = Application.streamingAssetsPath, bundle = "copy" + bookId.ToLower();
		Directory.CreateDirectory(Path.Combine(assets, bundle));
		foreach (string file in Directory.GetFiles(Path.Combine(assets, "sc2")))
			File.Copy(file, Path.Combine(assets, bundle, Path.GetFileName(file)), true);
		string settings = Path.Combine(assets, bundle, "settings.plist");
		File.WriteAllText(settings, File.ReadAllText(settings).Replace("<string>SC2</string>", "<string>" + bookId + "</string>"));
		return bundle;
	}

	public static int Count(string text, string part) {
		return text.Split(part).Length - 1;
	}

	public void Dispose() {
		Console.SetOut(console);
		Engine.Reset();
	}
}
