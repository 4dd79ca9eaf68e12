/*
 * Walks the map scene through PlayerSession: which nodes are open, which map the book id picks,
 * the settings popup, the practice list and the trophy row. Node reads a UnitNode by its object
 * name, so node states can be compared without reading printed output. Each test reaches the map
 * with ToMap and sets the singleton user's progress wherever a case needs it.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 4 to 7 and Escape on the map: the map, its settings, practice and trophies.</summary>
public class MapTests {
	static UnitNode Node(string name) { return GameObject.Find(name).GetComponent<UnitNode>(); }

	[Fact]
	public void MapNodesFollowProgressAndAnOpenNodeStartsItsGame() {
		using var session = new PlayerSession();
		session.ToMap();
		string shown = session.Run("show");
		Assert.Contains("MapSC", shown);
		Assert.DoesNotContain("WaterFlow", shown);
		// With fresh progress only Unit1 is unlocked, drawn with a tint and no sprite, while Unit2
		// and Review1 are locked.
		Assert.Contains("Unit1State sprite=none color=RGBA(0.98, 0.78, 0.16, 1)", shown);
		Assert.Equal(UnitNode.UnitStates.unlocked, Node("Unit1").currentState);
		Assert.Equal(UnitNode.UnitStates.locked, Node("Unit2").currentState);
		Assert.Equal(UnitNode.UnitStates.locked, Node("Review1").currentState);

		// Tapping a locked node prints only the echoed command.
		Assert.Equal("> tap Unit2\n", session.Run("tap Unit2").Replace("\r", ""));
		Animator smoke = GameObject.Find("Smoke").GetComponent<Animator>();
		session.Run("wait 1");
		Assert.False(smoke.GetBool("showSmoke"));
		// A locked tap leaves the smoke flag off, and a tap on the background turns it on.
		session.Run("tap Background");
		Assert.True(smoke.GetBool("showSmoke"));

		// Raising the stage to 2 makes a Unit1 tap select difficulty 2 and unit type 1.
		Singleton<UserDataManager>.Instance.currentUser.currentStage = 2;
		Assert.Contains("play levelTapSnd", session.Run("tap Unit1"));
		Assert.Equal(2, Singleton<GameManager>.Instance.selectedDifficulty);
		Assert.Equal(1, Singleton<GameManager>.Instance.currentUnitType);
		// After the second tap the scene loads between 0.5 and 1 second later.
		Assert.DoesNotContain("SingleTapGame", session.Run("tap Unit1", "wait 0.5"));
		Assert.Contains("load scene SingleTapGame", session.Run("wait 0.5"));

		session.Run("escape", "wait 0.1");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MapIsChosenByBookIdAndShowsWaterWhenAllIsDone() {
		using var session = new PlayerSession();
		session.ToMap();
		UserData user = Singleton<UserDataManager>.Instance.currentUser;
		user.currentUnit = 4;
		for (int i = 0; i < 4; i++) user.completedUnits[i] = 1;
		// Current unit 4 with four completed units completes Review1. Leaving the map through
		// Practice and coming back redraws the water, handle and pipe from the new progress.
		string shown = session.Run("tap Practice", "wait 2", "tap Back", "wait 2", "show");
		Assert.Contains("WaterFlow", shown);
		Assert.Contains("Unit2Handle sprite=handleDone", shown);
		Assert.Contains("Unit2Pipe sprite=pipeFilled", shown);
		Assert.Equal(UnitNode.UnitStates.completed, Node("Review1").currentState);

		// A book copy with id HC2 gets the HC map, and its Eula leads to that book's page.
		session.Restart(PlayerSession.BookCopy("HC2"));
		session.ToMap();
		shown = session.Run("show");
		Assert.Contains("MapHC", shown);
		Assert.DoesNotContain("MapSC", shown);
		Assert.Contains("open URL http://www.publisher.example/happycampers/license-agreement", session.Run("tap Settings", "tap Eula"));

		// Book id SC1 shows the welcome variant of the SC map.
		session.Restart(PlayerSession.BookCopy("SC1"));
		session.ToMap();
		Assert.Contains("MapSCWelcome", session.Run("show"));
	}

	[Fact]
	public void SettingsPopupTogglesMusicAndSoundAndOpensTheBookPages() {
		using var session = new PlayerSession();
		session.ToMap();
		string shown = session.Run("tap Settings", "show");
		Assert.Contains("play clickSnd", shown);
		Assert.Contains("Music sprite=musicOn", shown);
		Assert.Contains("Sound sprite=soundOn", shown);
		// The music plays from the main camera. Music off stops it, and music on plays the map
		// music again.
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		Assert.Contains("Music sprite=musicOff", session.Run("tap Music", "show"));
		Assert.False(music.isPlaying);
		Assert.Contains("play mapMusic", session.Run("tap Music"));
		// Sound off swaps the sprites of both the button and its label.
		shown = session.Run("tap Sound", "show");
		Assert.Contains("Sound sprite=soundOff", shown);
		Assert.Contains("SoundText sprite=labelOff", shown);
		Assert.Contains("open URL http://www.publisher.example/storycentral/license-agreement", session.Run("tap Eula"));
		Assert.Contains("open URL http://www.publisher.example/storycentral/credits", session.Run("tap Credits"));
		// Resume plays no click, and interaction stays off until the popup has closed, which is
		// checked at 0.7 s.
		Assert.DoesNotContain("play clickSnd", session.Run("tap Resume"));
		Assert.False(Singleton<WindowManager>.Instance.gameInteractionEnabled);
		session.Run("wait 0.7");
		Assert.True(Singleton<WindowManager>.Instance.gameInteractionEnabled);
		Assert.DoesNotContain("SettingsPopup", session.Run("show"));
	}

	[Fact]
	public void PracticeListsUnitsWithCardsOnlyWhereOpenAndPlaysTappedWords() {
		using var session = new PlayerSession();
		session.ToMap();
		string shown = session.Run("tap Practice", "wait 3", "show");
		Assert.Contains("UnitName text=\"Unit 1\"", shown);
		Assert.Contains("UnitName text=\"Unit 3\"", shown);
		// Two lock sprites and six word cards are listed.
		Assert.Equal(2, PlayerSession.Count(shown, "Lock sprite"));
		Assert.Equal(6, PlayerSession.Count(shown, "ItemName"));
		// The tv card is labelled TV and shows the tv picture, but tapping it plays the television
		// sound.
		Assert.Contains("ItemName text=\"TV\"", shown);
		Assert.Contains("CardImage sprite=tv", shown);
		Assert.Contains("play television", session.Run("tap TV"));
		Assert.Contains("play cat", session.Run("tap cat"));
		Assert.Contains("load scene LevelSelection", session.Run("tap Back", "wait 2"));
	}

	[Fact]
	public void TrophyRowLightsTheTiersItsBestScoreReaches() {
		using var session = new PlayerSession();
		session.ToMap();
		// A best score of 450 on the first review draws tiers 1 and 2 plain. Silver and gold keep
		// the grey material.
		Singleton<UserDataManager>.Instance.currentUser.trophies[0] = 450;
		string shown = session.Run("tap Trophy", "wait 2", "show");
		Assert.Contains("Trophy1Stage text=\"Review 1\"", shown);
		Assert.Contains("Trophy1Score text=\"450\"", shown);
		Assert.Contains("Trophy1Tier1 sprite=trophyGrey\n", shown.Replace("\r", ""));
		Assert.Contains("Trophy1Tier2 sprite=trophyBronze\n", shown.Replace("\r", ""));
		Assert.Contains("Trophy1Tier3 sprite=trophySilver material=grey", shown);
		Assert.Contains("Trophy1Tier4 sprite=trophyGold material=grey", shown);
		// The fourth row belongs to the final review.
		Assert.Contains("Trophy4Stage text=\"Final review\"", shown);
		Assert.Contains("load scene LevelSelection", session.Run("tap Back", "wait 2"));
	}
}
