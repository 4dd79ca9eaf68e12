/*
 * Plays the tap games through PlayerSession and checks both what the player prints and what it
 * stores for the user. The tests cover scores, sounds, the end and stage clear popups, pause, the
 * timer and bonus meter, the speaker and the double tap game. Each test opens its own session, and
 * User reads the current user from the UserDataManager singleton, so saved progress can be
 * asserted directly.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 8, 10 and 12 to 16: the tap games with their popups, speaker, timer and bonus.</summary>
public class GameTests {
	static UserData User { get { return Singleton<UserDataManager>.Instance.currentUser; } }

	[Fact]
	public void SingleTapRoundScoresRightTapsAndEndsAtTheGoal() {
		using var session = new PlayerSession();
		session.ToMap();
		string output = session.Run("tap Unit1", "wait 5", "show");
		Assert.Contains("Tutorial sprite=tutorialGame", output);
		Assert.DoesNotContain("Saying", output);
		output = session.Run("tap Tutorial", "wait 2.5");
		Assert.Contains("Saying " + session.Said(), output);
		Assert.Contains("play " + session.Said(), output);
		// Tapping the tutorial away sets the user's tutorial 1 flag.
		Assert.Equal(1, User.tutorialStatus[1]);

		string said = session.Said();
		// A right tap plays cheer, adds 2 to the score and leads to the next word.
		output = session.Answer();
		Assert.Contains("play cheer", output);
		Assert.Contains("ScoreCurrent text=\"2\"", session.Run("show"));
		Assert.Contains("Saying ", output);

		said = session.Said();
		// A wrong tap with a three-second wait plays cry and whistle and adds nothing.
		output = session.Answer(false, 3);
		Assert.Contains("play cry", output);
		Assert.Contains("play whistle", output);
		Assert.DoesNotContain("play cheer", output);
		Assert.Contains("ScoreCurrent text=\"2\"", session.Run("show"));

		// Answers right, at most 30 times, until the end popup shows. The final 20 is ten right
		// answers at 2 each.
		for (int i = 0; i < 30 && !session.Run("show").Contains("GameEnd sprite"); i++) session.Answer();
		output = session.Run("show");
		Assert.Contains("GameEndCongrats text=\"Great job!\"", output);
		Assert.Contains("GameEndScoreCurrent text=\"20\"", output);
		// The win sound can come during any answer, so the whole transcript is searched.
		Assert.Contains("play win", session.transcript.ToString());
	}

	[Fact]
	public void ACardWhosePictureIsNamedAfterItsSoundIsDrawnOnRefillsToo() {
		using var session = new PlayerSession();
		// Unit1 is the single tap game and Unit3 the double tap game. Each restarts on the book
		// where tv's picture is named television.
		foreach (string node in new[] { "Unit1", "Unit3" }) {
			session.Restart(PlayerSession.BookWithTheSpecialPictureNamedAfterItsSound());
			session.StartGame(node, 1, 3);
			for (int i = 0; i < 6; i++) {
				// The said word tv is looked up as television, because the card's texture has the
				// picture's name. A null holder means the card was not drawn.
				string holder = session.Holder(session.Said() == "tv" ? "television" : session.Said());
				Assert.NotNull(holder);
				// The double tap game needs one tap to flip the card before the answering tap.
				if (node == "Unit3") session.Run("tap " + holder, "wait 1");
				session.Run("tap " + holder, "wait 2");
			}
		}
	}

	[Fact]
	public void NextStepsTheDifficultyThenMovesToTheNextUnitsGame() {
		using var session = new PlayerSession();
		session.StartGame("Unit1");
		for (int i = 0; i < 30 && !session.Run("show").Contains("GameEnd sprite"); i++) session.Answer();
		// After a full stage 1 round, Next reloads the single tap game at difficulty 2. That
		// difficulty adds the timer and bonus meter, and the stage is written to the save file.
		Assert.Contains("load scene SingleTapGame", session.Run("tap Next", "wait 1"));
		string output = session.Run("tap Tutorial", "wait 2.5", "show");
		Assert.Contains("TimerLiquid", output);
		Assert.Contains("BonusLiquid", output);
		Assert.Equal(2, Singleton<GameManager>.Instance.selectedDifficulty);
		Assert.Equal(2, User.currentStage);
		Assert.Contains("<currentStage>2<", System.IO.File.ReadAllText(session.SaveFile));

		session.Restart();
		// At stage 3 the round ends in the stage clear popup with achievement 9. ClearNext then
		// completes unit 1 and loads unit 2's drag and drop game.
		session.StartGame("Unit1", 3);
		for (int i = 0; i < 40 && !session.Run("show").Contains("StageClear sprite"); i++) session.Answer();
		output = session.Run("show");
		Assert.Contains("StageClearCongrats text=\"Great job!\"", output);
		Assert.Contains("AchievementIcon sprite=pioneer", output);
		Assert.Equal(1, User.achievements[9]);
		output = session.Run("tap ClearNext", "wait 1");
		Assert.Contains("load scene DragAndDropGame", output);
		Assert.Equal(1, User.completedUnits[0]);
		Assert.Equal(2, User.currentUnit);
		Assert.Equal(2, Singleton<GameManager>.Instance.currentUnitType);
	}

	[Fact]
	public void ARoundWhoseTimerRunsOutBelowTheGoalIsLost() {
		using var session = new PlayerSession();
		session.StartGame("Unit1", 2);
		// At stage 2 the timer runs out between 55 and 61 seconds. With the goal unmet, the popup
		// says Try again and offers no Next.
		Assert.DoesNotContain("GameEnd sprite", session.Run("wait 55", "show"));
		string output = session.Run("wait 6", "show");
		Assert.Contains("GameEndCongrats text=\"Try again!\"", output);
		Assert.DoesNotContain("  Next", output);
		Assert.Contains("load scene LevelSelection", session.Run("tap Back", "wait 1"));
	}

	[Fact]
	public void PauseStopsTimerAndTapsUntilResumeComesBack() {
		using var session = new PlayerSession();
		session.StartGame("Unit1", 2);
		Timer timer = GameObject.Find("Timer").GetComponent<Timer>();
		string output = session.Run("tap Pause", "show");
		Assert.Contains("PausePopup", output);
		float fill = timer.liquid.fillAmount;
		// While paused, a tap gives no cheer and the timer's fill stays the same.
		output = session.Answer();
		Assert.DoesNotContain("play cheer", output);
		Assert.Equal(fill, timer.liquid.fillAmount);
		// Resume keeps interaction off for a moment: it is still off at 0.3 s and back on by 0.7
		// s.
		session.Run("tap Resume", "wait 0.3");
		Assert.False(Singleton<WindowManager>.Instance.gameInteractionEnabled);
		session.Run("wait 0.4");
		Assert.Contains("play cheer", session.Answer());
		Assert.True(timer.liquid.fillAmount < fill);
	}

	[Fact]
	public void FilledMeterGivesAStarThatAddsTimeWhenTapped() {
		using var session = new PlayerSession();
		session.StartGame("Unit1", 2);
		Assert.DoesNotContain("BonusStar", session.Run("show"));
		// Five right answers fill the meter, which shows a star and counts one bonus.
		for (int i = 0; i < 5; i++) session.Answer();
		Assert.Contains("BonusStar", session.Run("show"));
		Assert.Equal(1, User.currentBonus);
		Timer timer = GameObject.Find("Timer").GetComponent<Timer>();
		// Twenty seconds drain the timer so that the refill shows. Tapping the star uses the bonus
		// and raises the fill by more than 0.4.
		session.Run("wait 20");
		float fill = timer.liquid.fillAmount;
		Assert.Contains("play refillSnd", session.Run("tap BonusStar", "wait 2"));
		Assert.Equal(0, User.currentBonus);
		Assert.True(timer.liquid.fillAmount > fill + 0.4f);
	}

	[Fact]
	public void SpeakerSaysEachWordAndATapShowsItsSpelling() {
		using var session = new PlayerSession();
		session.StartGame("Unit1");
		string said = session.Said();
		string output = session.Run("tap Speaker", "wait 1", "show");
		Assert.Contains("SpeakerText text=\"" + said + "\"", output);
		// The word tv plays the television sound, yet the speaker spells it TV.
		for (int i = 0; i < 30 && session.Said() != "tv"; i++) session.Answer();
		Assert.Contains("play television", session.transcript.ToString());
		Assert.Contains("SpeakerText text=\"TV\"", session.Run("tap Speaker", "wait 1", "show"));
	}

	[Fact]
	public void DoubleTapFlipsOnTheFirstTapAndAnswersOnTheSecond() {
		using var session = new PlayerSession();
		session.StartGame("Unit3", 1, 3);
		Assert.Contains("load scene DoubleTapGame", session.transcript.ToString());
		string holder = session.Holder(session.Said());
		string output = session.Run("tap " + holder, "wait 1");
		Assert.Contains("play flip", output);
		Assert.DoesNotContain("play cheer", output);
		// WaitFor runs quarter-second frames until the end of the right answer is printed.
		output = session.Run("tap " + holder) + session.WaitFor("correct just ended!");
		Assert.Contains("play cheer", output);
		Assert.Equal(2, GameObject.Find("Score").GetComponent<Score>().currentScore);
		Assert.Contains("Saying", session.Run("tap Pause", "wait 1", "tap Resume", "wait 1"));
		// Escape in a game quits the player.
		session.Run("escape", "wait 0.1");
		Assert.True(Engine.quit);
	}
}
