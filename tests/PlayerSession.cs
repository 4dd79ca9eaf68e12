using System;
using System.IO;
using UnityEngine;

/// <summary>Drives the player as a user does, one command line at a time, in a temporary save folder.</summary>
public class PlayerSession : IDisposable {
	public readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
	readonly TextWriter console = Console.Out;
	StringWriter output = new StringWriter();
	/// <summary>All the player printed since the session started.</summary>
	public readonly System.Text.StringBuilder transcript = new System.Text.StringBuilder();

	public PlayerSession(string bundle = "sc2") {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Console.SetOut(output);
		UnityEngine.Random.InitState(7);
		Player.Start(bundle);
	}

	public string SaveFile { get { return Path.Combine(dataPath, "ma_SC2userdata.dat"); } }

	public void Restart(string bundle = "sc2") { Player.Start(bundle); }

	/// <summary>Runs the commands and returns what the player printed meanwhile.</summary>
	public string Run(params string[] commands) {
		output.GetStringBuilder().Clear();
		foreach (string command in commands) Player.Command(command);
		transcript.Append(output.ToString());
		return output.ToString();
	}

	/// <summary>From the start through the intro to the map, with the user's progress set first.</summary>
	public string ToMap(System.Action<UserData> progress = null) {
		string output = Run("wait 3");
		progress?.Invoke(Singleton<UserDataManager>.Instance.currentUser);
		return output + Run("tap Skip", "tap Enter", "wait 2");
	}

	/// <summary>Opens a map node's game at a stage and taps its tutorial away.</summary>
	public string StartGame(string node, int stage = 1, int currentUnit = 1) {
		ToMap(user => { user.currentUnit = currentUnit; user.currentStage = stage; });
		return Run("tap " + node, "wait 3", "tap Tutorial", "wait 2.5");
	}

	/// <summary>Runs frames, a quarter second at a time, until the player prints the text (at most 60 s).</summary>
	public string WaitFor(string text) {
		string output = "";
		for (int i = 0; i < 240 && !output.Contains(text); i++) output += Run("wait 0.25");
		return output;
	}

	/// <summary>The word the speaker said last.</summary>
	public string Said() {
		string text = transcript.ToString();
		int at = text.LastIndexOf("Saying ");
		return text.Substring(at + 7, text.IndexOf('\n', at) - at - 7).Trim();
	}

	/// <summary>The character that `show` draws holding the card of the word, or another one.</summary>
	public string Holder(string word, bool holding = true) {
		string character = null;
		foreach (string line in Run("show").Split('\n')) {
			string item = line.Trim();
			if (item.StartsWith("Character")) character = item;
			else if (item.StartsWith("Card texture=") && (item == "Card texture=" + word) == holding) return character;
		}
		return null;
	}

	/// <summary>Taps the holder of the word said (or, when wrong, another character) and waits.</summary>
	public string Answer(bool right = true, float wait = 1.5f) {
		return Run("tap " + Holder(Said(), right), "wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>A copy of the shipped book under another bundle name, with another Book id.</summary>
	public static string BookCopy(string bookId) {
		string assets = Application.streamingAssetsPath, bundle = "copy" + bookId.ToLower();
		foreach (string folder in new[] { "", "sprites" }) {
			Directory.CreateDirectory(Path.Combine(assets, bundle + folder));
			foreach (string file in Directory.GetFiles(Path.Combine(assets, "sc2" + folder)))
				File.Copy(file, Path.Combine(assets, bundle + folder, Path.GetFileName(file)), true);
		}
		string settings = Path.Combine(assets, bundle, "settings.plist");
		File.WriteAllText(settings, File.ReadAllText(settings).Replace("<string>SC2</string>", "<string>" + bookId + "</string>"));
		return bundle;
	}

	/// <summary>A copy of the shipped book whose special word "tv" has its picture under its sound's name, and is in units 1 to 3.</summary>
	public static string BookWithTheSpecialPictureNamedAfterItsSound() {
		string bundle = BookCopy("SC2"), folder = Path.Combine(Application.streamingAssetsPath, bundle);
		File.Move(Path.Combine(folder + "sprites", "tv.png"), Path.Combine(folder + "sprites", "television.png"), true);
		string levels = Path.Combine(folder, "levels.txt");
		File.WriteAllText(levels, File.ReadAllText(levels).Replace(",bed;", ",tv;").Replace(",sun;", ",tv;"));
		return bundle;
	}

	public static int Count(string text, string part) {
		return text.Split(part).Length - 1;
	}

	/// <summary>Fails the test where the game threw, as the engine only prints that and goes on.</summary>
	public void Dispose() {
		Console.SetOut(console);
		Engine.Reset();
		Directory.Delete(dataPath, true);
		string text = transcript.ToString();
		if (text.Contains("Exception:")) throw new Exception(text.Substring(text.IndexOf("Exception:")));
	}
}
