using System.IO;
using Xunit;

/// <summary>Jobs 1 to 3: the start, the intro and deleting the user.</summary>
public class StartTests {
	[Fact]
	public void FirstStartCreatesAUserThatEnterSavesAndTheNextStartLoads() {
		using var session = new PlayerSession();
		string output = session.Run("wait 3");
		Assert.Contains("Loaded settings", output);
		Assert.Contains("create new user SC2:4:11", output);
		Assert.Contains("load scene Intro", output);
		UserData user = Singleton<UserDataManager>.Instance.currentUser;
		Assert.Equal(4, user.completedUnits.Count);
		Assert.Equal(11, user.achievements.Count);
		Assert.False(File.Exists(session.SaveFile));
		session.Run("tap Skip", "tap Enter", "wait 1");
		Assert.True(File.Exists(session.SaveFile));

		File.WriteAllText(session.SaveFile, File.ReadAllText(session.SaveFile).Replace("<currentBonus>0<", "<currentBonus>2<"));
		session.Restart();
		output = session.Run("wait 3");
		Assert.DoesNotContain("create new user", output);
		Assert.Contains("load scene Intro", output);
		Assert.Equal(2, Singleton<UserDataManager>.Instance.currentUser.currentBonus);
	}

	[Fact]
	public void IntroShowsItsPartsAtTheirFramesOrAtOnceOnSkipAndEntersOnce() {
		using var session = new PlayerSession();
		string[] parts = { "Title", "Hand", "Enter sprite", "Skip" };
		bool[][] expected = {
			new[] { false, false, false, true },
			new[] { true, false, false, true },
			new[] { true, true, false, true },
			new[] { true, true, true, true },
			new[] { true, true, true, false } };
		string[] waits = { "wait 3", "wait 9", "wait 2.4", "wait 2.5", "wait 2.5" };
		for (int step = 0; step < waits.Length; step++) {
			session.Run(waits[step]);
			string shown = session.Run("show");
			for (int p = 0; p < parts.Length; p++) Assert.True(expected[step][p] == shown.Contains(parts[p]), waits[step] + ": " + parts[p]);
		}

		session.Restart();
		session.Run("wait 3");
		string output = session.Run("tap Skip", "show");
		Assert.Contains("play altMusic", output);
		Assert.Contains("Title", output);
		Assert.Contains("Hand", output);
		Assert.Contains("Enter sprite", output);
		Assert.DoesNotContain("  Skip", output);
		output = session.Run("tap Enter", "tap Enter", "wait 2");
		Assert.Equal(1, PlayerSession.Count(output, "play splashSnd"));
		Assert.Equal(1, PlayerSession.Count(output, "Userdata saved"));
		Assert.Equal(1, PlayerSession.Count(output, "load scene LevelSelection"));
	}

	[Fact]
	public void DeleteUserRemovesTheSaveAndStartsAgainWithANewUser() {
		using var session = new PlayerSession();
		session.Run("wait 3");
		Singleton<UserDataManager>.Instance.currentUser.currentUnit = 3;
		session.Run("tap Skip", "tap Enter", "wait 2");
		session.Restart();
		session.Run("wait 3");
		Assert.Equal(3, Singleton<UserDataManager>.Instance.currentUser.currentUnit);
		Assert.True(File.Exists(session.SaveFile));
		string output = session.Run("tap DeleteUser");
		Assert.False(File.Exists(session.SaveFile));
		Assert.Contains("load scene Splash", output);
		output = session.Run("wait 3");
		Assert.Contains("create new user SC2:4:11", output);
		Assert.Contains("load scene Intro", output);
		Assert.Equal(1, Singleton<UserDataManager>.Instance.currentUser.currentUnit);
	}
}
