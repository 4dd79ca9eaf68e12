/*
 * Plays the first review game at current unit 4 and checks the score, the multiplier, lives lost
 * to wrong taps and timeouts, and the end popup. It also checks that the best score is kept as
 * trophy 0 across a replay, and that the HC2 book copy draws only the top belt.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 11: the review game, its end popup and the trophy score.</summary>
public class ReviewTests {
	static UserData User { get { return Singleton<UserDataManager>.Instance.currentUser; } }

	[Fact]
	public void ReviewScoresFastHitsLosesLivesAndKeepsTheBestScore() {
		using var session = new PlayerSession();
		string start = session.StartGame("Review1", 1, 4);
		
		Assert.Contains("load scene ReviewGame", start);
		Assert.Contains("Saying", session.WaitFor("Saying"));
		// One quick right answer scores 140. The third answer, with a short wait, brings the
		// multiplier, after which the score reads 560 and achievement 6 is set.
		session.Answer();
		Assert.Contains("RoundScore text=\"140\"", session.Run("show"));
		session.Answer();
		string output = session.Answer(true, 0.5f);
		Assert.Contains("play multiplierSnd", output);
		Assert.Contains("Multiplier sprite=multiplier", session.Run("show"));
		output = session.Run("wait 1", "show");
		Assert.Contains("RoundScore text=\"560\"", output);
		Assert.Contains("AchievementAlert sprite=wordsmith1", output);
		Assert.Equal(1, User.achievements[6]);

		// A wrong tap costs the third life, and twelve seconds with no answer time out and cost
		// the second.
		session.Answer(false, 4);
		Assert.Contains("Life3 sprite=lifeLost", session.Run("show"));
		output = session.Run("wait 12", "show");
		Assert.Contains("Timer Up", output);
		Assert.Contains("Life2 sprite=lifeLost", output);
		// The next timeout ends the review at 560, saves it as trophy 0 and marks
		// completedUnits[3].
		output = session.Run("wait 12", "show");
		Assert.Contains("ReviewEndHeading text=\"REVIEW 1\\nCOMPLETE\"", output);
		Assert.Contains("ReviewEndPoints text=\"560\"", output);
		Assert.Contains("ReviewEndBadge sprite=badge_1_2", output);
		Assert.Equal(560, User.trophies[0]);
		Assert.Equal(1, User.completedUnits[3]);

		// A replay that scores nothing shows 0 and no badge but keeps the best score of 560. The
		// trophy row still draws silver grey at that score.
		output = session.Run("tap Again") + session.WaitFor("play loose") + session.Run("show");
		Assert.Contains("ReviewEndPoints text=\"0\"", output);
		Assert.DoesNotContain("ReviewEndBadge", output);
		Assert.Equal(560, User.trophies[0]);
		output = session.Run("tap Back", "wait 2", "tap Trophy", "wait 2", "show");
		Assert.Contains("Trophy1Score text=\"560\"", output);
		Assert.Contains("Trophy1Tier3 sprite=trophySilver material=grey", output);

		// The HC2 copy draws a top belt and no lower belt.
		session.Restart(PlayerSession.BookCopy("HC2"));
		session.StartGame("Review1", 1, 4);
		output = session.WaitFor("Saying") + session.Run("show");
		Assert.Contains("TopBelt1", output);
		Assert.DoesNotContain("LowerBelt1", output);
	}
}
