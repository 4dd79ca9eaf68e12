/*
 * Shared runtime for the card games. Start reads the selected unit and difficulty from
 * GameManager, sets the goal and time limit, builds the cards from the unit's level string, and
 * plays the intro wipe; CheckTutorialDisplay then leads to the virtual SceneIntro. InitGame
 * registers the NotificationCenter handlers, and GetSortedCardByWeight deals cards from the deck.
 * Pause, resume, timer expiry and the end popups all route input through WindowManager.ShowPopup
 * and RevertInteractionState, with gameIsRunning gating pauses. Progress is written into the
 * shared UserData and saved through UserDataManager before the scene changes.
 */
using UnityEngine;
using System.Collections;
using Prime31.TransitionKit;
using UnityEngine.UI;

/*
Base game that can be derived to make the different games
Supposedly does what common logic in all 4 games
*/
public class BaseGame : MonoBehaviour {

	/// <summary>
	/// Amount passed to timerScript.AddLiquid on each bonus use.
	/// </summary>
	protected const int kBonusTimerIncreaseValue = 30;
	/// <summary>
	/// Default target score: Start uses it for difficulties 1 and 2, while difficulty 3 uses 25.
	/// </summary>
	protected const int kBonusHitValue = 20;

	// UI
	public Bonus bonusScript;
	public Score scoreScript;
	public Timer timerScript;
	public RoundTimer roundTimerScript;

	public Speaker speakerScript;

	public GameObject transitionIn;

	public Sprite[] tutorialAlerts;
	public Sprite[] levelAlertSprites;
	public GameObject levelAlertOverlay;
	public GameObject disablerOverlay;

	public Image tutorialRenderer;

	public AudioClip mainMusic;
	public AudioSource aSource;

	// UI components
	public PausePopup pausePopup;
	public GameEndPopup gameEndPopup;
	public GameEndPopup stageClearPopup;

	public Sprite[] allAchievementSprites;
	/// <summary>
	/// Sprites of achievements newly earned this round, filled by CheckEndGameAchievements and
	/// handed to the end popup.
	/// </summary>
	protected System.Collections.Generic.List<Sprite> runtimeAchievements = new System.Collections.Generic.List<Sprite>();

	public AudioClip clickSnd;

	// level info
	protected int currentUnit;
	protected int currentDifficulty;
	protected int currentGoal;
	protected float gameTimeLimit;

	protected MM_Card currentCard;
	protected int score;

	protected UserData currentUser;

	/// <summary>
	/// Stays false here; when true, CheckTutorialDisplay shows the tutorial popup once and waits
	/// for OnTutorialTap.
	/// </summary>
	protected bool needToShowTut = false;

	// these are of dynamic type
	[SerializeField] protected System.Collections.Generic.List<MM_Card> overallCards;
	/// <summary>
	/// Holds the same MM_Card objects as overallCards, so counter changes are seen through both
	/// lists.
	/// </summary>
	protected System.Collections.Generic.List<MM_Card> cardsOnDeck;
	protected System.Collections.Generic.List<MM_Card> cardsOnScreen;

	/// <summary>
	/// PauseGame does nothing while this is false; InitGame and OnTimerUp clear it, and SlowResume
	/// sets it.
	/// </summary>
	protected bool gameIsRunning = false;

	/// <summary>
	/// One-shot action run at the end of SlowResume and then cleared.
	/// </summary>
	protected System.Action MethodToCall;

	// send notification
	protected bool gameWon = false;

	// bonus counter
	protected int multiplier;
	/// <summary>
	/// Read by CheckEndGameAchievements: no mistake earns index 1, and no bonus use earns index 2.
	/// </summary>
	protected bool mistakeIsMade = false;
	protected bool hasUsedBonus = false;

	// counting how many cards are still loading their assets
	protected int cardsToLoad;

	private void Start() {

		// Blocks game, UI and popup input while the scene sets up and the intro plays.
		Singleton<WindowManager>.Instance.DisableInteractionState();

		currentUser = Singleton<UserDataManager>.Instance.currentUser;

		// Any difficulty above 3 wraps back to 1, because later code only handles 1 to 3 and
		// indexes sprites with difficulty-1.
		if (Singleton<GameManager>.Instance.selectedDifficulty>3) {
			Singleton<GameManager>.Instance.selectedDifficulty = 1;
		}

		currentUnit = Singleton<GameManager>.Instance.selectedUnit;
		currentDifficulty = Singleton<GameManager>.Instance.selectedDifficulty;

		// set time limit depending on level, flags set in manager
		currentGoal = kBonusHitValue;
		// Difficulty 1 keeps a zero limit, 2 reads STAGEB_TIME, and 3 reads STAGEC_TIME and raises
		// the goal to 25.
		gameTimeLimit = 0;
		if (currentDifficulty == 2) {
			gameTimeLimit = (int)Singleton<GameManager>.Instance.settings[GameManager.STAGEB_TIME];
		} else if (currentDifficulty == 3) {
			currentGoal = 25;
			gameTimeLimit = (int)Singleton<GameManager>.Instance.settings[GameManager.STAGEC_TIME];
		}

		if (Singleton<GameManager>.Instance.currentUnitType!=4) {
			Image overlayRenderer = levelAlertOverlay.GetComponent<Image>();
			// Difficulty 1..3 picks sprite 0..2; unit type 4 skips this.
			overlayRenderer.sprite = levelAlertSprites[currentDifficulty-1];
		}
		
		aSource.clip = mainMusic;
		
		// InitScene runs first and parks the transition panel at y=1800, which the reload or wipe
		// path then moves.
		InitScene();

		// load all cards
		string levelStr = Singleton<GameManager>.Instance.levelData[currentUnit];
		// The cards are the last comma-separated field, split on semicolons; a field "cat;dog;pig"
		// gives three cards.
		string[] levelArr = levelStr.Split(","[0]);
		string levelCardsAsString = levelArr[levelArr.Length-1];
		string[] cardsArr = levelCardsAsString.Split(";"[0]);
		overallCards = new System.Collections.Generic.List<MM_Card>();
		// Set before any InitCard call, so an OnCardSpriteLoad override counting down starts from
		// the full total.
		cardsToLoad = cardsArr.Length;

		Debug.Log("currentUnit " + currentUnit);

		Debug.Log("c2l " + cardsToLoad);

		for (int i=0; i<cardsArr.Length; ++i) {
			// letter is the last on in the level for phonics
			string cardStr = cardsArr[i];
			// When FindNextUnit(0) is not -1, the final key loses its last character.
			if (Singleton<GameManager>.Instance.FindNextUnit(0)!=-1 && i==cardsArr.Length-1) {
				cardStr = cardStr.Substring(0, cardStr.Length-1);
			}

			MM_Card card= new MM_Card();
			card.InitCard(cardStr, OnCardSpriteLoad);
			overallCards.Add( card );

		}

		cardsOnDeck = new System.Collections.Generic.List<MM_Card>();
		for (int i=0; i<overallCards.Count; ++i) {
			cardsOnDeck.Add( overallCards[i] );
		}

		cardsOnScreen = new System.Collections.Generic.List<MM_Card>();

		// whether to add the wipe out anim
		if (Singleton<GameManager>.Instance.isReloading) {
			// A reload comes from OnNextGame; the flag is cleared, and the panel jumps straight to
			// y=-1800 without animating.
			Singleton<GameManager>.Instance.isReloading = false;
			CheckTutorialDisplay();
			Vector3 t = transitionIn.transform.localPosition;
			t.y = -1800;
			transitionIn.transform.localPosition = t;
		} else {
			// A normal entry waits 1 second before the wipe; Invoke finds the method by name.
			Invoke("AddWhiteWipeOut", 1f);
		}
	}

	protected virtual void InitScene() {
		Vector3 t = transitionIn.transform.localPosition;
		t.y = 1800;
		transitionIn.transform.localPosition = t;

		// levels are unlocked
		if (Singleton<GameManager>.Instance.currentUnitType!=4) {
			// For unit type 4, the bonus, timer and end popups are left as the scene has them.
			bonusScript.gameObject.SetActive( false );
			timerScript.gameObject.SetActive( false );
			gameEndPopup.gameObject.SetActive( false );
			stageClearPopup.gameObject.SetActive( false );
		}

		levelAlertOverlay.transform.localScale = Vector3.one*0.1f;
		levelAlertOverlay.SetActive(false);
		
		pausePopup.gameObject.SetActive( false );
		if (currentUser.isMusicEnabled) {
			aSource.Play();
		}
	}


	/// <summary>
	/// Each registered string equals a handler method of this class. The bonus and timer handlers
	/// and the timer GUI are set up only for difficulty 2 or 3 outside unit type 4.
	/// </summary>
	protected virtual void InitGame() {

		// establish listeners
		// for phonics, not needed at all
		if (currentDifficulty<2) {
		} else {
			if (Singleton<GameManager>.Instance.currentUnitType!=4) {
				bonusScript.gameObject.SetActive( true );
				timerScript.gameObject.SetActive( true );

				NotificationCenter.DefaultCenter.AddObserver(this, "OnBonusTap");
				NotificationCenter.DefaultCenter.AddObserver(this, "OnTimerUp");

				timerScript.InitialiseTimerGUI(gameTimeLimit);
			}
		}

		// Left false here, so PauseGame is ignored until gameIsRunning is set.
		gameIsRunning = false;

		NotificationCenter.DefaultCenter.AddObserver(this, "OnScoreAchieved");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBackToMap");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResumeGame");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnReplayGame");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnNextGame");
	}
	
	protected virtual void AskQuestion() {
		// override and write in child classes
	}

	/// <summary>
	/// Tweens the panel from y=1800 to y=-1800 over 0.6 seconds, then iTween calls
	/// CheckTutorialDisplay on this object by name.
	/// </summary>
	private void AddWhiteWipeOut() {
		iTween.MoveTo(transitionIn, iTween.Hash(
			"y", -1800,
			"islocal", true,
			"easeType", iTween.EaseType.linear,
			"time", 0.6f,
			"onComplete", "CheckTutorialDisplay",
			"onCompleteTarget", gameObject));
	}

	protected virtual void CheckTutorialDisplay() {
		if (needToShowTut) {
			// ShowPopup saves the current flags and allows popup input only, which OnTutorialTap
			// requires.
			Singleton<WindowManager>.Instance.ShowPopup();
			needToShowTut = false;
			NotificationCenter.DefaultCenter.AddObserver(this, "OnTutorialTap");
		} else {
			SceneIntro();
		}
	}

	protected virtual void OnTutorialTap() {
		if (!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled)
			return;
		Singleton<WindowManager>.Instance.DisableInteractionState();
		disablerOverlay.SetActive(false);
		tutorialRenderer.gameObject.SetActive(false);
		SceneIntro();
	}

	protected virtual void SceneIntro() {
		// The base step only hides the transition panel.
		transitionIn.SetActive(false);
	}

	//
	// UI events
	//
	protected virtual void OnBonusTap() {
		// Ignored while UI input is off, for example while a popup is shown.
		if (!Singleton<WindowManager>.Instance.gameUIInteractionEnabled)
			return;
		hasUsedBonus = true;
		bonusScript.UseBonus();
		// Each use adds 30 to the timer, and hasUsedBonus forfeits achievement index 2.
		timerScript.AddLiquid( kBonusTimerIncreaseValue );
	}
	
	/// <summary>
	/// Ends the round: the overlay blocks input, the music stops, and input switches to popup-only
	/// before the result popup appears.
	/// </summary>
	protected virtual void OnTimerUp() {
		Debug.Log ("Timer Up");
		disablerOverlay.SetActive(true);
		gameIsRunning = false;

		aSource.Stop();

		Singleton<WindowManager>.Instance.ShowPopup();

		// The score is capped at the goal, so 23 against a goal of 20 is shown as 20.
		if (score>currentGoal) {
			score = currentGoal;
		}

		// then save achievements in here
		if (currentDifficulty>1) {
			CheckEndGameAchievements();
		}



		// Difficulties 1 and 2 show gameEndPopup; difficulty 3 shows stageClearPopup with its
		// final argument true.
		if (currentDifficulty<3) {
			// end now
			gameEndPopup.UpdateDisplay(score, currentGoal, runtimeAchievements, false);
			gameEndPopup.gameObject.SetActive( true );
		} else {
			stageClearPopup.UpdateDisplay(score, currentGoal, runtimeAchievements, true);
			stageClearPopup.gameObject.SetActive( true );
		}
	}

	protected virtual void OnScoreAchieved() {
		Debug.Log ("Target reached");
		// Difficulty 1 has no running timer, so only difficulties 2 and 3 pause it.
		if (currentDifficulty>1) // not for easy
			timerScript.PauseTimer();
		gameWon = true;
	}

	//
	// Achievement logic
	//
	private void CheckEndGameAchievements() {
		// Each achievement is granted once: its slot must still be 0, then it is set to 1 and its
		// sprite is queued; the file is saved only if something changed.
		bool needSave = false;

		// AB
		if (currentUser.currentBonus==3 && currentUser.achievements[0]==0) {
			currentUser.achievements[0] = 1;
			runtimeAchievements.Add(allAchievementSprites[0]);
			needSave = true;
		}

		// no hit
		if (!hasUsedBonus && currentUser.achievements[2]==0) {
			currentUser.achievements[2] = 1;
			runtimeAchievements.Add(allAchievementSprites[2]);
			needSave = true;
		}

		// perfect
		if (!mistakeIsMade && currentUser.achievements[1]==0 ) {
			currentUser.achievements[1] = 1;
			runtimeAchievements.Add(allAchievementSprites[1]);
			needSave = true;
		}

		// speed
		if (timerScript.HasHalfTimeLeft() && currentUser.achievements[3]==0) {
			currentUser.achievements[3] = 1;
			runtimeAchievements.Add(allAchievementSprites[3]);
			needSave = true;
		}

		// mark unit as complete
		if (currentDifficulty==3) {
			// selectedUnit is 1-based, so unit 3 writes completedUnits[2].
			currentUser.completedUnits[Singleton<GameManager>.Instance.selectedUnit-1] = 1;

			int cmpTotal = 0;
			for (int i=0; i<currentUser.completedUnits.Count; ++i) {
				if (currentUser.completedUnits[i]==1) {
					cmpTotal+=1;
				}
			}

			// pioneer
			Achievement ach = Singleton<GameManager>.Instance.achievements[9];
			if (cmpTotal>=ach.complete && currentUser.achievements[9]==0) {
				currentUser.achievements[9] = 1;
				runtimeAchievements.Add(allAchievementSprites[9]);
				needSave = true;
			}
			
			// explorer
			ach = Singleton<GameManager>.Instance.achievements[10];
			// Pioneer uses >= against its threshold but explorer uses >, so with an explorer
			// threshold of 5, six completed units are needed.
			if (cmpTotal>ach.complete && currentUser.achievements[10]==0) {
				currentUser.achievements[10] = 1;
				runtimeAchievements.Add(allAchievementSprites[10]);
				needSave = true;
			}
		}

		// save 
		if (needSave) {
			UserDataManager.SaveUserData();
		}
	}
	
	//
	// data logic
	//
	protected virtual MM_Card GetSortedCardByWeight() {
		// Ascending order puts high-priority cards (weight -1) first, then lower displayedTimes +
		// 3*correctTimes. A card shown twice and correct once scores 5. List.Sort is not stable,
		// so tied cards can come out in any order.
		cardsOnDeck.Sort(delegate( MM_Card a, MM_Card b ) {
			return a.weight.CompareTo( b.weight );
		}
		                 );
		
		// always remove the first card
		MM_Card card = cardsOnDeck[0];
		// The deck must be non-empty for index 0 above. The picked card moves to cardsOnScreen,
		// and its displayedTimes rise, adding 1 to its next weight.
		cardsOnScreen.Add( card );
		cardsOnDeck.Remove( card );
		card.displayedTimes++;
		return card;
	}
	
	protected virtual void OnCorrectAnswer() {
		
	}

	protected virtual void OnWrongAnswer() {
		
	}
	


	/// <summary>
	/// Repeated calls are ignored once paused. Unit type 4 pauses roundTimerScript; other types
	/// pause timerScript only at difficulty 2 or 3.
	/// </summary>
	public virtual void PauseGame() {
		if (!gameIsRunning)
			return;
		disablerOverlay.SetActive(true);
		AudioManager.Main.PlayNewSound( clickSnd, false, false, null );
		gameIsRunning = false;
		Singleton<WindowManager>.Instance.ShowPopup();
		pausePopup.UpdateDisplay();
		pausePopup.gameObject.SetActive( true );
		
		if (currentDifficulty>1 && Singleton<GameManager>.Instance.currentUnitType!=4)
			timerScript.PauseTimer();
		else if (Singleton<GameManager>.Instance.currentUnitType==4)
			roundTimerScript.PauseTimer();
 	}

	/// <summary>
	/// The overlay is removed at once, but play and input return only after SlowResume's delay.
	/// </summary>
	protected virtual void OnResumeGame() {
		AudioManager.Main.PlayNewSound( clickSnd, false, false, null );
		// unpause
		disablerOverlay.SetActive(false);
		StartCoroutine( SlowResume() );
	}

	/// <summary>
	/// Waits 0.6 seconds, then sets the round running, restores the input flags saved by the last
	/// ShowPopup, restarts the timer PauseGame stopped, and runs MethodToCall once.
	/// </summary>
	private IEnumerator SlowResume() {
		// wait for the popup animation to finish
		yield return new WaitForSeconds( 0.6f );

		// FINALLY continue the game
		gameIsRunning = true;
		Singleton<WindowManager>.Instance.RevertInteractionState();

		if (currentDifficulty>1 && Singleton<GameManager>.Instance.currentUnitType!=4)
			timerScript.StartTimer();
		else if (Singleton<GameManager>.Instance.currentUnitType==4)
			roundTimerScript.StartTimer();

		if (MethodToCall!=null) {
			MethodToCall();
			MethodToCall = null;
		}
	}

	protected virtual void OnReplayGame() {
		// override in child classes if needed
	}

	protected virtual void OnCardSpriteLoad() {
		// for child classes
	}

	//
	//
	//
	protected virtual void OnBackToMap(NotificationCenter.Notification note) {
		// The "name" entry comes from a TouchDispatcher dataParam; only "won" counts as
		// completion.
		Hashtable data = note.data;

		bool isCompleted = false;
		
		if ( data["name"].Equals("won") ) {
			isCompleted = true;
			Debug.Log ("need to save level");
		}

		AudioManager.Main.PlayNewSound( clickSnd, false, false, null );
		
		if (isCompleted) {
			// ONLY UNLOCKS THE LEVEL
			// DOES NOT work in phonics books, but is here anyw
			
			int unitType = Singleton<GameManager>.Instance.currentUnitType;
			// Unit type 4 marks the unit done at any stage, other types only at difficulty 3; the
			// file is saved either way.
			if (unitType==4) {
				currentUser.completedUnits[Singleton<GameManager>.Instance.selectedUnit-1] = 1;
			} else {
				if (Singleton<GameManager>.Instance.selectedDifficulty==3) {
					currentUser.completedUnits[Singleton<GameManager>.Instance.selectedUnit-1] = 1;
				}
			}
		}
		
		UserDataManager.SaveUserData();
		
		WindowManager.ChangeScene(WindowManager.GameScenes.levelselection);
	}

	/// <summary>
	/// Non-review units step through difficulty 1, 2, 3; past 3 it wraps to 1, marks the unit
	/// complete and moves on. The saved currentUnit and currentStage advance only when the player
	/// is on their frontier unit.
	/// </summary>
	protected virtual void OnNextGame() {

		AudioManager.Main.PlayNewSound( clickSnd, false, false, null );
		
		// phonics
		int unitType = Singleton<GameManager>.Instance.currentUnitType;
		if (unitType==4) {
			// update review
			currentUser.completedUnits[Singleton<GameManager>.Instance.selectedUnit-1] = 1;

			Singleton<GameManager>.Instance.selectedDifficulty = 1;
			if (currentUser.currentUnit==Singleton<GameManager>.Instance.selectedUnit) {
				currentUser.currentStage = Singleton<GameManager>.Instance.selectedDifficulty;
				currentUser.currentUnit = Singleton<GameManager>.Instance.selectedUnit+1;
			}
			
			// FindNextUnitType gives the following unit's scene type, or -1, which leads to level
			// selection below.
			unitType = Singleton<GameManager>.Instance.FindNextUnitType(Singleton<GameManager>.Instance.selectedUnit);
			Singleton<GameManager>.Instance.selectedUnit+=1;
			
		} else {
			// unlock levels
			Singleton<GameManager>.Instance.selectedDifficulty++;
			if (Singleton<GameManager>.Instance.selectedDifficulty>3) {
				Singleton<GameManager>.Instance.selectedDifficulty = 1;
				currentUser.completedUnits[Singleton<GameManager>.Instance.selectedUnit-1] = 1;
				if (currentUser.currentUnit==Singleton<GameManager>.Instance.selectedUnit) {
					currentUser.currentStage = Singleton<GameManager>.Instance.selectedDifficulty;
					currentUser.currentUnit = Singleton<GameManager>.Instance.selectedUnit+1;
				}
				
				unitType = Singleton<GameManager>.Instance.FindNextUnitType(Singleton<GameManager>.Instance.selectedUnit);
				Singleton<GameManager>.Instance.selectedUnit+=1;
			} else if (currentUser.currentUnit==Singleton<GameManager>.Instance.selectedUnit) {
				// The saved stage only rises: finishing stage 1 with currentStage 3 sets selected
				// to 2 and leaves 3.
				if (currentUser.currentStage<Singleton<GameManager>.Instance.selectedDifficulty) {
					currentUser.currentStage = Singleton<GameManager>.Instance.selectedDifficulty;
				}
			}
		}

		// After a plain difficulty step, unitType is unchanged, so the same game scene reloads at
		// the next difficulty.
		Singleton<GameManager>.Instance.currentUnitType = unitType;
		UserDataManager.SaveUserData();

		if (unitType==-1) {
			WindowManager.ChangeScene(WindowManager.GameScenes.levelselection);
		} else {
			// Tells the next Start to skip the delayed wipe.
			Singleton<GameManager>.Instance.isReloading = true;
		
			if (unitType==1) {
				WindowManager.ChangeScene(WindowManager.GameScenes.game1);
			}
			
			if (unitType==2) {
				WindowManager.ChangeScene(WindowManager.GameScenes.game2);
			}
			
			if (unitType==3) {
				WindowManager.ChangeScene(WindowManager.GameScenes.game3);
			}
			
			if (unitType==4) {
				WindowManager.ChangeScene(WindowManager.GameScenes.game4);
			}
		}
	}

	void Update() {
		// hack to fix the esc bug
		if(Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
	    }
	}
}
