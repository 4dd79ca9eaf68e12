/*
Shared ids and states used by the review game
*/
namespace LordarioGames {

	// index into UserData.tutorialStatus
	public enum GameID {
		GameFour = 4
	}

	public enum Tut_States {
		TUT_STATE_INCOMPLETE = 0,
		TUT_STATE_COMPLETE = 1
	}

	// index into BaseGame.tutorialAlerts
	public enum Tut_Sprites {
		/// <summary>
		/// Index 1 is the second of tutorialAlerts, which Scenes.Game builds as "tutorialGame".
		/// </summary>
		TUT_SPRITE_MIDDLE = 1
	}

	// index into ReviewGame.lifeSprites
	public enum Life_State {
		LIFE_STATE_NORMAL = 0,
		LIFE_STATE_LOST = 1
	}

	public enum Achievement_State {
		ACHIEVEMENT_NOT_EARNED = 0
	}

	public enum Completed_State {
		COMPLETED_STATE_DONE = 1
	}

	// index into UserData.achievements and GameManager.achievements
	public enum Indexes_Achievement {
		/// <summary>
		/// These indexes also line up with Scenes.Game's allAchievementSprites, e.g. 4 is
		/// "doubleTrouble" and 10 "explorer".
		/// </summary>
		ACHIEVEMENT_DOUBLE_TROUBLE = 4,
		ACHIEVEMENT_FAST_FINGERS = 5,
		ACHIEVEMENT_WORDSMITH_I = 6,
		ACHIEVEMENT_WORDSMITH_II = 7,
		ACHIEVEMENT_WORDSMITH_III = 8,
		ACHIEVEMENT_PIONEER = 9,
		ACHIEVEMENT_EXPLORER = 10
	}
}
