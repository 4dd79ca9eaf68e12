// The scenes and prefabs of the game, built as the editor would have saved them: the objects each
// script uses, with the values the inspector would hold. Sprites and sounds are blank placeholders
// named after their field.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AssetBundles;
using GAF.Core;
using GAF.Objects;

/// <summary>
/// Builds every scene and prefab of the game from code and registers them by name, setting each
/// component's fields as the scripts expect. Player.Start first builds Managers through
/// Engine.Build, then calls Register, which stores the bundle name, builds the prefabs at once and
/// hands each scene's builder method to SceneManager. The Splash and LevelSelection builders read
/// that stored bundle name when they run, so Register must come before either scene loads. The
/// builders share the Obj, Img, Txt and Btn helpers, each layered on the one before. The four game
/// scenes share their common parts through Game&lt;T&gt;.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Register and read by the Splash and LevelSelection builders when their scenes are
	/// built; it is null before Register runs.
	/// </summary>
	static string bookBundle;

	/// <summary>The managers the first scene holds, kept across loads.</summary>
	public static void Managers()
	{
		GameObject gm = new GameObject("GameManager");
		gm.AddComponent<DontDeleteOnLoad>();
		GameManager gameManager = gm.AddComponent<GameManager>();
		gameManager.artQuality = "hd";
		gameManager.AllCharacters = new GameObject[14];
		// i + 1 numbers the characters from 1, so index 0 holds "Character1" and index 13 holds
		// "Character14".
		for (int i = 0; i < 14; i++) gameManager.AllCharacters[i] = Character(i + 1);

		GameObject wm = new GameObject("WindowManager");
		wm.AddComponent<DontDeleteOnLoad>();
		// The loader is a child of WindowManager, so it is created together with the manager that
		// keeps it.
		GameObject loader = Obj("GearLoader", wm.transform);
		loader.AddComponent<Canvas>();
		loader.AddComponent<GearLoader>().gear = Obj("Gear", loader.transform);
		// Deactivated before the WindowManager component is added and given the loader, so the
		// gear starts hidden.
		loader.SetActive(false);
		wm.AddComponent<WindowManager>().gearLoader = loader;
	}

	public static void Register(string bundle)
	{
		bookBundle = bundle;
		// The prefabs are built now; the scene methods below are only passed as delegates here and
		// are not run.
		Engine.Build(IntroAnimPrefab);
		Engine.Build(PracticePrefabs);
		Engine.Build(WeightAnimPrefab);
		// Splash is registered first, and Player.Start loads scene 0 straight after Register
		// returns.
		SceneManager.RegisterScene("Splash", Splash);
		SceneManager.RegisterScene("Intro", Intro);
		SceneManager.RegisterScene("LevelSelection", LevelSelection);
		SceneManager.RegisterScene("Practice", Practice);
		SceneManager.RegisterScene("Trophy", Trophy);
		SceneManager.RegisterScene("SingleTapGame", SingleTapGame);
		SceneManager.RegisterScene("DragAndDropGame", DragAndDropGame);
		SceneManager.RegisterScene("DoubleTapGame", DoubleTapGame);
		SceneManager.RegisterScene("ReviewGame", ReviewGame);
	}

	// helpers: an object, a child with an Image, Text or Button, a tap dispatcher, placeholders

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Passing false for worldPositionStays keeps the local position, rotation and scale as
		// they are. With no parent the object stays at the scene root.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static Image Img(string name, Transform parent, string sprite = null)
	{
		Image image = Obj(name, parent).AddComponent<Image>();
		// Without a sprite name the Image has no sprite, which Player's show command prints as
		// sprite=none.
		if (sprite != null) image.sprite = new Sprite(sprite);
		return image;
	}

	public static Text Txt(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<Text>();
	}

	public static Button Btn(string name, Transform parent, UnityAction click = null)
	{
		// The sprite is named after the lowercased button name, so "Skip" gets "skip". The Button
		// sits on the same object as the Image, so Player's tap command finds it by that name.
		Button button = Img(name, parent, name.ToLower()).gameObject.AddComponent<Button>();
		// The listener is bound to the instance whose method group was passed, so it acts on that
		// scene's script.
		if (click != null) button.onClick.AddListener(click);
		return button;
	}

	public static TouchDispatcher Taps(GameObject go, string touchUpEvent)
	{
		TouchDispatcher touch = go.AddComponent<TouchDispatcher>();
		// Player's tap command sends OnMouseDown to this component and then calls OnMouseUp on it.
		touch.touchUpEventToDispatch = touchUpEvent;
		return touch;
	}

	public static AudioClip Snd(string name) { return new AudioClip(name); }

	public static Sprite[] Sprites(params string[] names)
	{
		// The sprites keep the order of the names, and the fields that take these arrays rely on
		// that order, e.g. handles is [handleOpen, handleDone].
		return System.Array.ConvertAll(names, n => new Sprite(n));
	}

	/// <summary>The main camera with the scene's music, and the canvas that holds the UI.</summary>
	public static RectTransform Scene(string music, out AudioSource musicSource)
	{
		// The object initializer sets the MainCamera tag before any component is added.
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		musicSource = cam.AddComponent<AudioSource>();
		// The clip is named after the music argument and set to loop, but nothing here starts
		// playback.
		musicSource.clip = Snd(music);
		musicSource.loop = true;
		cam.AddComponent<CameraFitScreen>();
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		// Adding a Canvas in Unity gives the object a RectTransform, which is what makes this cast
		// hold.
		return (RectTransform)canvas.transform;
	}

	static void Splash()
	{
		Scene("splashMusic", out AudioSource music);
		// SplashScene's Start passes bundleName to AssetLoadingManager.InitManager, so this must
		// be the bundle that Register received.
		new GameObject("Splash").AddComponent<SplashScene>().bundleName = bookBundle;
	}

	static void Intro()
	{
		RectTransform canvas = Scene("introMusic", out AudioSource music);
		IntroScript intro = Obj("Intro", canvas).AddComponent<IntroScript>();
		intro.book = Img("Book", canvas);
		// The Skip button calls the skip method of the IntroScript created just above.
		intro.skipButton = Btn("Skip", canvas, intro.skip);
		intro.aSource = music;
		intro.musicStartFrame = 10;
		intro.clickSnd = Snd("clickSnd");
		intro.splashSnd = Snd("splashSnd");
		intro.altMusic = Snd("altMusic");
		intro.canvas = canvas;
		// No field keeps this button, so it can be reached only through its name "DeleteUser".
		Btn("DeleteUser", canvas, intro.DeleteUser);
	}

	static void IntroAnimPrefab()
	{
		GameObject root = new GameObject("IntroAnim");
		IntroAnim anim = root.AddComponent<IntroAnim>();
		anim.clip = root.AddComponent<GAFMovieClip>();
		anim.hand = Img("Hand", root.transform);
		anim.title = Img("Title", root.transform);
		anim.enterButton = Btn("Enter", root.transform);
		anim.enterSplash = Obj("EnterSplash", root.transform);
		// SplashScene requests "IntroAnim" when it starts, and RegisterPrefab stores this tree
		// under "animassets/IntroAnim" after passing it through Engine.MakeAsset.
		AssetBundleManager.RegisterPrefab("animassets", "IntroAnim", root);
	}

	static void LevelSelection()
	{
		RectTransform canvas = Scene("mapMusic", out AudioSource music);
		LevelScene map = Obj("Map", canvas).AddComponent<LevelScene>();
		Taps(Img("Background", canvas).gameObject, "OnBaseTap");
		// levels.txt is read synchronously from streaming assets and split on '\n' only. Every row
		// after the first needs at least two comma-separated columns, because MapHolder reads
		// column 1.
		string[] rows = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, bookBundle, "levels.txt")).Split('\n');
		// The same rows feed all three holders, so each map gets its own node objects and arrays
		// with the same layout.
		map.levelSeqHolderHC = MapHolder("MapHC", canvas, rows, out map.allNodes, out map.unitNodes, out map.reviewNodes);
		map.levelSeqHolderSC = MapHolder("MapSC", canvas, rows, out map.allNodesSC, out map.unitNodesSC, out map.reviewNodesSC);
		map.levelSeqHolderSCWelcome = MapHolder("MapSCWelcome", canvas, rows, out map.allNodesSCWelcome, out map.unitNodesSCWelcome, out map.reviewNodesSCWelcome);
		map.smoke = Img("Smoke", canvas).gameObject;
		map.smokeAnimator = map.smoke.AddComponent<Animator>();
		map.waterFlow = Img("WaterFlow", canvas).gameObject;
		map.waterInside = Img("WaterInside", canvas).gameObject;
		map.transitionOut = Img("TransitionOut", canvas).gameObject;
		// TransitionOut starts at y = 1800 in local space.
		map.transitionOut.transform.localPosition = new Vector3(0, 1800);
		map.tapEndHolder = Obj("TapEnd", canvas);
		map.levelTapSnd = Snd("levelTapSnd");
		map.clickSnd = Snd("clickSnd");
		Btn("Practice", canvas, map.LoadPractice);
		Btn("Trophy", canvas, map.LoadTrophy);
		Btn("Settings", canvas, map.ShowSettings);
		// Popup adds Music, Sound and Resume, and the Eula and Credits buttons are added after it.
		SettingsPopup settings = Popup<SettingsPopup>("SettingsPopup", canvas);
		Btn("Eula", settings.transform, settings.ReadEula);
		Btn("Credits", settings.transform, settings.ReadCredits);
		map.settingsPopup = settings;
	}

	static Color32[] Colors(params uint[] rgb)
	{
		// Each value is split into bytes and alpha is set to 255, e.g. 0x5ac85a gives r 90, g 200,
		// b 90. Any bits above the low 24 are dropped by the byte casts.
		return System.Array.ConvertAll(rgb, c => new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, 255));
	}

	/// <summary>One node per row of the book's levels.txt, in row order: units, then reviews, then all.</summary>
	static GameObject MapHolder(string name, Transform canvas, string[] rows, out UnitNode[] all, out UnitNode[] units, out ReviewNode[] reviews)
	{
		GameObject holder = Obj(name, canvas);
		var allList = new List<UnitNode>();
		// The loop starts at 1 so that row 0, the header, makes no node; this matches
		// SplashScene's levelData.Length - 1.
		for (int row = 1; row < rows.Length; row++)
		{
			string title = rows[row].Split(',')[1];
			// The test is case-sensitive. "Unit 1" or "Chapter 2" gives a UnitNode, and any other
			// title, e.g. "Review 1", gives a ReviewNode.
			bool isUnit = title.Contains("Unit") || title.Contains("Chapter");
			// Spaces are removed, so "Unit 1" gives the node "Unit1" with children "Unit1State",
			// "Unit1Label" and so on.
			string nodeName = title.Replace(" ", "");
			GameObject go = Obj(nodeName, holder.transform);
			// This assignment compiles only because ReviewNode derives from UnitNode, which is
			// also what lets all three arrays share their nodes.
			UnitNode node = isUnit ? go.AddComponent<UnitNode>() : go.AddComponent<ReviewNode>();
			node.unitStateImg = Img(nodeName + "State", go.transform);
			node.unitText = Txt(nodeName + "Label", go.transform);
			node.handleImg = Img(nodeName + "Handle", go.transform, "handle");
			node.handles = Sprites("handleOpen", "handleDone");
			node.filledPipe = new Sprite("pipeFilled");
			// Only the node of the first data row has no pipe from a previous node.
			if (row > 1) node.prevPipeImg = Img(nodeName + "Pipe", go.transform, "pipeEmpty");
			// Unit nodes get six state colours and review nodes get three.
			if (isUnit) node.stateColors = Colors(0x787878, 0x5ac85a, 0xfac828, 0x3ca0fa, 0xf064a0, 0xa06ef0);
			else
			{
				((ReviewNode)node).stageText = Txt(nodeName + "Stage", go.transform);
				node.isReview = true;
				node.stateColors = Colors(0x787878, 0x5ac85a, 0xfa9632);
			}
			Taps(go, "OnUnitTap");
			allList.Add(node);
		}
		all = allList.ToArray();
		// FindAll keeps the row order, and ConvertAll casts the review entries back to their real
		// type.
		units = allList.FindAll(n => !(n is ReviewNode)).ToArray();
		reviews = allList.FindAll(n => n is ReviewNode).ConvertAll(n => (ReviewNode)n).ToArray();
		return holder;
	}

	/// <summary>A pause popup with its sound and music toggles and Resume; callers add the other buttons.</summary>
	public static T Popup<T>(string name, Transform canvas) where T : PausePopup
	{
		// The constraint lets SettingsPopup and PausePopup share these parts; the popup sits on an
		// Image using the "popup" sprite.
		T popup = Img(name, canvas, "popup").gameObject.AddComponent<T>();
		// GetComponent returns the Image that Btn's Img call put on the same object.
		popup.musicButtonImage = Btn("Music", popup.transform, popup.ToggleMusic).GetComponent<Image>();
		popup.soundButtonImage = Btn("Sound", popup.transform, popup.ToggleSound).GetComponent<Image>();
		popup.musicTextSprite = Img("MusicText", popup.transform);
		popup.soundTextSprite = Img("SoundText", popup.transform);
		// The six sprites come in on and off pairs: sound, then music, then label.
		popup.spritesToToggle = Sprites("soundOn", "soundOff", "musicOn", "musicOff", "labelOn", "labelOff");
		Btn("Resume", popup.transform, popup.Resume);
		return popup;
	}

	static void Practice()
	{
		RectTransform canvas = Scene("practiceMusic", out AudioSource music);
		PracticeScene practice = Obj("Practice", canvas).AddComponent<PracticeScene>();
		practice.contentArea = Obj("Content", canvas);
		practice.clickSnd = Snd("clickSnd");
		Btn("Back", canvas, practice.BackToLevel);
	}

	static void PracticePrefabs()
	{
		GameObject line = new GameObject("PracticeLine");
		PracticeLine practiceLine = line.AddComponent<PracticeLine>();
		practiceLine.lockGo = Img("Lock", line.transform, "lock").gameObject;
		practiceLine.unitText = Txt("UnitName", line.transform);
		AssetBundleManager.RegisterPrefab("commonassets", "PracticeLine", line);

		GameObject grid = new GameObject("GridHolder");
		grid.AddComponent<GridLayoutGroup>();
		AssetBundleManager.RegisterPrefab("commonassets", "GridHolder", grid);

		// Img with a null parent leaves the card at the root, where RegisterPrefab picks it up.
		GameObject card = Img("PracticeCard", null, "cardBase").gameObject;
		PracticeCard practiceCard = card.AddComponent<PracticeCard>();
		practiceCard.innerCardImage = Img("CardImage", card.transform);
		practiceCard.itemNameText = Txt("ItemName", card.transform);
		card.AddComponent<Button>().onClick.AddListener(practiceCard.TapItem);
		AssetBundleManager.RegisterPrefab("commonassets", "PracticeCard", card);
	}

	static void Trophy()
	{
		RectTransform canvas = Scene("trophyMusic", out AudioSource music);
		TrophyScene trophy = Obj("Trophy", canvas).AddComponent<TrophyScene>();
		trophy.clickSnd = Snd("clickSnd");
		trophy.trophyCells = new TrophyCell[4];
		// One material object is shared by all sixteen tier images, and show prints material=grey
		// for each.
		Material grey = new Material { name = "grey" };
		// TrophyScene.Start loops over these four cells and reads currentUser.trophies[i] for
		// each, so the user's trophies need at least four entries.
		for (int i = 0; i < 4; i++)
		{
			string cellName = "Trophy" + (i + 1);
			// The cells are children of the Trophy object, not of the canvas.
			TrophyCell cell = Obj(cellName, trophy.transform).AddComponent<TrophyCell>();
			cell.stageText = Txt(cellName + "Stage", cell.transform);
			cell.scoreText = Txt(cellName + "Score", cell.transform);
			cell.trophies = Sprites("trophyGrey", "trophyBronze", "trophySilver", "trophyGold");
			cell.trophyImages = new Image[4];
			for (int t = 0; t < 4; t++)
			{
				cell.trophyImages[t] = Img(cellName + "Tier" + (t + 1), cell.transform);
				cell.trophyImages[t].material = grey;
			}
			trophy.trophyCells[i] = cell;
		}
		Btn("Back", canvas, trophy.BackToLevel);
	}

	/// <summary>What every game scene holds; the tap games (all but the review) add bonus, score, timer
	/// and end popups. The parts come before "Game", so their Start runs before the game hides them.</summary>
	static T Game<T>(string music, out RectTransform canvas) where T : BaseGame
	{
		// The camera's AudioSource from Scene becomes the game's aSource below.
		canvas = Scene(music, out AudioSource source);
		Speaker speaker = Img("Speaker", canvas, "speaker").gameObject.AddComponent<Speaker>();
		speaker.speakerFrames = Sprites("speaker0", "speaker1", "speaker2");
		speaker.speakerRenderer = speaker.GetComponent<Image>();
		speaker.textBase = Img("SpeakerBubble", canvas, "bubble").gameObject;
		speaker.itemText = Txt("SpeakerText", speaker.textBase.transform);
		Taps(speaker.gameObject, "OnSpeakerTap");
		// The test is an exact type comparison, so only ReviewGame itself skips the bonus, score,
		// timer and end popups.
		bool tapGame = typeof(T) != typeof(ReviewGame);
		// For the review game these three stay null and are assigned to the game as null.
		Bonus bonus = null;
		Score score = null;
		Timer timer = null;
		if (tapGame)
		{
			bonus = Obj("Bonus", canvas).AddComponent<Bonus>();
			bonus.blueBlob = new Sprite("blueBlob");
			bonus.purpleBlob = new Sprite("purpleBlob");
			bonus.liquid = Img("BonusLiquid", bonus.transform, "bonusLiquid");
			bonus.firstBonus = Img("BonusFirst", bonus.transform);
			bonus.secondBonus = Img("BonusSecond", bonus.transform);
			bonus.thirdBonus = Img("BonusThird", bonus.transform);
			bonus.purpleButton = Img("BonusStar", bonus.transform, "bonusStar").gameObject;
			Taps(bonus.purpleButton, "OnBonusTap");
			bonus.fillSnd = Snd("fillSnd");
			score = ScoreParts("Score", canvas);
			timer = Obj("Timer", canvas).AddComponent<Timer>();
			timer.liquid = Img("TimerLiquid", timer.transform, "timerLiquid");
			timer.timerUpNotificationName = "OnTimerUp";
			timer.refillSnd = Snd("refillSnd");
		}
		// Objects created after this line, such as the transition and the popups, come after Game
		// among the canvas children.
		T game = Obj("Game", canvas).AddComponent<T>();
		game.speakerScript = speaker;
		game.bonusScript = bonus;
		game.scoreScript = score;
		game.timerScript = timer;
		game.transitionIn = Img("TransitionIn", canvas, "wipe").gameObject;
		game.tutorialAlerts = Sprites("tutorialHard", "tutorialGame");
		game.levelAlertSprites = Sprites("levelAlert1", "levelAlert2", "levelAlert3");
		game.levelAlertOverlay = Img("LevelAlert", canvas).gameObject;
		game.disablerOverlay = Img("Disabler", canvas, "disabler").gameObject;
		game.tutorialRenderer = Img("Tutorial", canvas);
		Taps(game.tutorialRenderer.gameObject, "OnTutorialTap");
		game.mainMusic = Snd(music);
		game.aSource = source;
		PausePopup pause = Popup<PausePopup>("PausePopup", canvas);
		Btn("Replay", pause.transform, pause.Reload);
		Btn("Map", pause.transform, pause.BackToMap);
		game.pausePopup = pause;
		// The Pause button sits on the canvas itself, outside the popup it opens.
		Btn("Pause", canvas, game.PauseGame);
		// The order matches Indexes_Achievement, e.g. 4 is doubleTrouble, 6 to 8 are wordsmith1 to
		// wordsmith3, and 10 is explorer.
		game.allAchievementSprites = Sprites("allBonus", "perfect", "noHit", "speed", "doubleTrouble", "fastFingers", "wordsmith1", "wordsmith2", "wordsmith3", "pioneer", "explorer");
		game.clickSnd = Snd("clickSnd");
		if (tapGame)
		{
			// With an empty prefix this popup's buttons are "Next", "Again" and "Back"; the second
			// popup's are "ClearNext", "ClearAgain" and "ClearBack".
			game.gameEndPopup = EndPopup<GameEndPopup>("GameEnd", "", canvas);
			game.stageClearPopup = EndPopup<GameEndPopup>("StageClear", "Clear", canvas);
		}
		return game;
	}

	static Score ScoreParts(string name, Transform parent)
	{
		Score score = Img(name, parent, "level1").gameObject.AddComponent<Score>();
		score.baseRenderer = score.GetComponent<Image>();
		// level1 is the Sprite object that Img just created, not a second sprite with the same
		// name.
		score.level1 = score.baseRenderer.sprite;
		score.level2 = new Sprite("level2");
		score.level3 = new Sprite("level3");
		score.level4 = new Sprite("level4");
		score.currentScoreTxt = Txt(name + "Current", score.transform);
		score.targetScoreTxt = Txt(name + "Target", score.transform);
		score.scoreAchieveNotificationName = "OnScoreAchieved";
		return score;
	}

	/// <summary>An end popup; its buttons are named with the prefix, e.g. "ClearNext".</summary>
	static T EndPopup<T>(string name, string buttonPrefix, Transform canvas) where T : GameEndPopup
	{
		T popup = Img(name, canvas, "popup").gameObject.AddComponent<T>();
		popup.congratsTxt = Txt(name + "Congrats", popup.transform);
		popup.scorePrefab = ScoreParts(name + "Score", popup.transform);
		popup.charRenderer = Img(name + "Char", popup.transform);
		Taps(popup.charRenderer.gameObject, "OnPopupTap");
		popup.happy = new Sprite("happy");
		popup.sad = new Sprite("sad");
		popup.giggle = Snd("giggle");
		popup.win = Snd("win");
		popup.loose = Snd("loose");
		popup.clear = Snd("clear");
		popup.achievementHolder = Obj(name + "Achievements", popup.transform);
		// The item is built with no parent and passed to Engine.MakeAsset, the same call that
		// RegisterPrefab and Character use.
		GameObject item = new GameObject("AchievementItem");
		Image icon = Img("AchievementIcon", item.transform);
		// The icon's AchievementImage points at the Image on its own object.
		icon.gameObject.AddComponent<AchievementImage>().innerImage = icon;
		popup.achievementItem = Engine.MakeAsset(item);
		popup.stageCompleteTitleGo = Img(name + "Title", popup.transform, "stageComplete").gameObject;
		// Only the Next button is kept in a field; Again and Back can be reached only by name.
		popup.nextButton = Btn(buttonPrefix + "Next", popup.transform, popup.Next);
		Btn(buttonPrefix + "Again", popup.transform, popup.Reload);
		Btn(buttonPrefix + "Back", popup.transform, popup.BackToMap);
		return popup;
	}

	static void SingleTapGame()
	{
		SingleTapGame game = Game<SingleTapGame>("game1Music", out RectTransform canvas);
		game.canvas = canvas;
		game.platforms = Platforms(canvas);
	}

	static void DoubleTapGame()
	{
		DoubleTapGame game = Game<DoubleTapGame>("game3Music", out RectTransform canvas);
		game.canvas = canvas;
		game.platforms = Platforms(canvas);
	}

	/// <summary>The five platforms of the single and double tap games, at the x where they rest.</summary>
	static GameObject[] Platforms(Transform canvas)
	{
		var platforms = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			platforms[i] = Img("Platform" + i, canvas, "platform").gameObject;
			// x = -800 + 400 * i, so the platforms stand at -800, -400, 0, 400 and 800, all at y =
			// -300.
			platforms[i].transform.localPosition = new Vector3(-800 + 400 * i, -300);
		}
		return platforms;
	}

	static void ReviewGame()
	{
		ReviewGame game = Game<ReviewGame>("reviewMusic", out RectTransform canvas);
		game.canvas = canvas;
		RoundTimer timer = Obj("RoundTimer", canvas).AddComponent<RoundTimer>();
		timer.liquid = Img("RoundTimerLiquid", timer.transform, "timerLiquid");
		timer.scoreText = Txt("RoundScore", timer.transform);
		timer.timerUpNotificationName = "OnRoundTimerUp";
		game.roundTimerScript = timer;
		game.musicLoops = new AudioClip[10];
		for (int i = 0; i < 10; i++) game.musicLoops[i] = Snd("loop" + (i + 1));
		// Three icons, each starting with the "life" sprite, which is also entry 0 of lifeSprites.
		game.lifeIcons = new[] { Img("Life1", canvas, "life"), Img("Life2", canvas, "life"), Img("Life3", canvas, "life") };
		game.achievementAlerts = Sprites("alertDouble", "alertFast", "alertWordsmith1", "alertWordsmith2", "alertWordsmith3");
		game.lifeSprites = Sprites("life", "lifeLost");
		game.multiplierSprite = Img("Multiplier", canvas, "multiplier");
		game.achievementAlertSprite = Img("AchievementAlert", canvas);
		string[] parts = { "Gear0", "Gear1", "Gear2", "Machine", "TopBelt1", "TopBelt2", "LowerBelt1", "LowerBelt2" };
		game.contraptions = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			// Sprites use the lowercased part name, e.g. "topbelt1". Gear0 to Gear2 and Machine
			// stay at the origin.
			game.contraptions[i] = Img(parts[i], canvas, parts[i].ToLower()).gameObject;
			// Only the belts move. Even i goes to x 0 and odd i to x 1136; i 4 and 5 go to y 71, i
			// 6 and 7 to y -440. So LowerBelt2, at i = 7, sits at (1136, -440).
			if (i >= 4) game.contraptions[i].transform.localPosition = new Vector3(i % 2 == 0 ? 0 : 1136, i < 6 ? 71 : -440);
		}
		// Built through EndPopup, so its buttons are "Next", "Again" and "Back"; the review-only
		// fields are filled in afterwards.
		ReviewEndPopup popup = EndPopup<ReviewEndPopup>("ReviewEnd", "", canvas);
		popup.badge = Img("ReviewEndBadge", popup.transform);
		popup.scoreText = Txt("ReviewEndPoints", popup.transform);
		popup.titleText = Txt("ReviewEndHeading", popup.transform);
		game.reviewEndPopup = popup;
		game.lifeLostSnd = Snd("lifeLostSnd");
		game.multiplierSnd = Snd("multiplierSnd");
	}

	static void DragAndDropGame()
	{
		DragAndDropGame game = Game<DragAndDropGame>("game2Music", out RectTransform canvas);
		game.canvas = canvas;
		Transform shelf = Img("Shelf", canvas, "shelf").transform;
		shelf.localPosition = new Vector3(0, -400);
		game.allCardsInShelf = new DraggingCard[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject go = Img("Card" + (i + 1), shelf, "cardBase").gameObject;
			// Local x = -300 + 200 * i places the cards at -300, -100, 100 and 300 on the shelf,
			// which itself sits at y = -400.
			go.transform.localPosition = new Vector3(-300 + 200 * i, 0);
			go.AddComponent<LayoutElement>();
			DraggingCard card = go.AddComponent<DraggingCard>();
			card.innerCardImage = Img("Card" + (i + 1) + "Image", go.transform);
			card.innerCardImage.gameObject.AddComponent<CanvasGroup>();
			// This is the Canvas that Scene added to the object behind the returned RectTransform.
			card.myCanvas = canvas.GetComponent<Canvas>();
			card.shelf = shelf;
			game.allCardsInShelf[i] = card;
		}
		game.dropPositions = new Vector2[5];
		// This gives five drop positions for four cards, at x -200, -100, 0, 100 and 200, all at y
		// 100.
		for (int i = 0; i < 5; i++) game.dropPositions[i] = new Vector2(-200 + 100 * i, 100);
		game.cardDrop = Obj("Drop", canvas);
		// Player's drag command looks up its target by name, so this object is reached as "Drop".
		game.cardDrop.AddComponent<CardDropSlot>();
	}

	/// <summary>The scale: a clip with five card faces and five card bases, idle then add1..add5.</summary>
	static void WeightAnimPrefab()
	{
		GameObject root = new GameObject("WeightAnim");
		WeightAnimation weight = root.AddComponent<WeightAnimation>();
		weight.clip = root.AddComponent<GAFMovieClip>();
		var faces = new GAFObject[5];
		var bases = new GAFObject[5];
		for (int i = 0; i < 5; i++)
		{
			faces[i] = Obj("Card" + (i + 1) + "Face", root.transform).AddComponent<GAFObject>();
			bases[i] = Obj("Card" + (i + 1) + "Base", root.transform).AddComponent<GAFObject>();
		}
		// The arrays are zero-based, so faces[0] goes to card1Obj and faces[4] to card5Obj, and
		// the bases follow the same pattern.
		weight.card1Obj = faces[0]; weight.card2Obj = faces[1]; weight.card3Obj = faces[2]; weight.card4Obj = faces[3]; weight.card5Obj = faces[4];
		weight.card1BaseObj = bases[0]; weight.card2BaseObj = bases[1]; weight.card3BaseObj = bases[2]; weight.card4BaseObj = bases[3]; weight.card5BaseObj = bases[4];
		weight.cardBrokenFrame = new Sprite("cardBrokenFrame");
		weight.cardFrame = new Sprite("cardFrame");
		string[] tags = { "idle", "add1", "add2", "add3", "add4", "add5" };
		weight.animNames = new WeightAnimation.NamedAnimation[6];
		for (int i = 0; i < 6; i++)
			weight.animNames[i] = new WeightAnimation.NamedAnimation { animTag = tags[i], animFrames = new Vector2(i * 40, i * 40 + 30) };
		// Five groans come first, so discard is entry 5.
		weight.audioArray = new[] { Snd("groan1"), Snd("groan2"), Snd("groan3"), Snd("groan4"), Snd("groan5"), Snd("discard") };
		weight.groanFrame = 10;
		weight.discardFrame = 20;
		weight.animEndEventToDispatch = "OnWeightAnimEnd";
		AssetBundleManager.RegisterPrefab("animassets", "WeightAnim", root);
	}

	static MM_AnimatedCharacter.NamedAnimation Anim(string animTag, float start, float end)
	{
		return new MM_AnimatedCharacter.NamedAnimation { animTag = animTag, animFrames = new Vector2(start, end) };
	}

	/// <summary>A character prefab: four idle variants, then correct, wrong, whistle, flipon, flipoff.</summary>
	static GameObject Character(int number)
	{
		GameObject go = new GameObject("Character" + number);
		MM_AnimatedCharacter character = go.AddComponent<MM_AnimatedCharacter>();
		character.clip = go.AddComponent<GAFMovieClip>();
		// The tags repeat: idle and idlehidden each have two frame ranges, which gives nine
		// entries for seven tags.
		character.animNames = new[] {
			Anim("idle", 0, 30), Anim("idle", 31, 60), Anim("idlehidden", 61, 90), Anim("idlehidden", 91, 120),
			Anim("correct", 121, 150), Anim("wrong", 151, 180), Anim("whistle", 181, 210),
			Anim("flipon", 211, 220), Anim("flipoff", 221, 230) };
		character.cheerFrame = 5;
		character.cryFrame = 5;
		character.whistleFrame = 5;
		character.picObj = Obj("Card", go.transform).AddComponent<GAFObject>();
		// Four clips in a fixed order: flip, cheer, cry, whistle.
		character.audioArray = new[] { Snd("flip"), Snd("cheer"), Snd("cry"), Snd("whistle") };
		character.animEndEventToDispatch = "OnCharacterAnimEnd";
		Taps(go, "OnCharacterTap");
		// The result of Engine.MakeAsset is what Managers stores in GameManager.AllCharacters.
		return Engine.MakeAsset(go);
	}
}
