using System;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

using LordarioGames;

public class ReviewGame : BaseGame
{
	private const int kCountPreSpeedUp = 5;

	// Public variables -----------------------------------------------------------

	public AudioClip[] musicLoops;

	public Image[] lifeIcons;
	public Sprite[] achievementAlerts;
	public Sprite[] lifeSprites;
	public Image multiplierSprite;
	public Image achievementAlertSprite;

	public GameObject[] contraptions;
	public RectTransform canvas;

	public ReviewEndPopup reviewEndPopup;

	public AudioClip lifeLostSnd;
	public AudioClip multiplierSnd;

	// Private variables

	private int consecutiveHit; // Track once it reaches 3, turn to double amount

	public float girderTweenTime = 1f;
	public Vector2 belt1SpawnPos = new Vector2(1600, 71);
	public Vector2 belt1DespawnPos = new Vector2(-1300, 71);
	public Vector2 belt2SpawnPos = new Vector2(-1300, -440);
	public Vector2 belt2DespawnPos = new Vector2(1500, -440);

	public float conveyorSpeed = 150;
	private float beltSpeedIncrement = 5f;
	private float roundTimerMaxTime = 8f;

	private GameObject[] characters; // Each unit has a set of characters (broken into 2 lines x2 to replenish them when they leave the screen)
	private int charNum;

	private List<GameObject> characterPool;
	private List<GameObject> charactersInScene;

	private int characterPadding = 560; // Variation

	private Vector3 rotateSpeed = new Vector3(0f, 0f, -0.5f);
	private Vector3 slowRotateSpeed = new Vector3(0f, 0f, -10f); // Every 2 second
	private float trackedGearTime;
	private int trackedSpeedStage;
	private Vector2 beltPos = new Vector2(); 


	private bool hasMultipleBelts = true;
	private GameObject lastItemOnRight;
	private GameObject lastItemOnLeft;

	private GameObject charToReposition;
	private bool conveyorRunning;
	private MM_AnimatedCharacter tappedChar;

	private int life;
	private int currentSpeed;
	private int cardsLoaded;
	List<GameObject> itemsToRemove = new List<GameObject>();

	protected override void InitScene()
	{
		if(currentUser.bookId.ToLower().IndexOf("hc") > -1)
		{
			hasMultipleBelts = false;
			if(currentUnit == 12)
			{
				hasMultipleBelts = true;
			}
		}

		if (currentUser.tutorialStatus[(int)GameID.GameFour] == (int)Tut_States.TUT_STATE_INCOMPLETE)
		{
			needToShowTut = true;
			
			tutorialRenderer.sprite = tutorialAlerts[(int)Tut_Sprites.TUT_SPRITE_MIDDLE];
			disablerOverlay.SetActive (true);
			tutorialRenderer.gameObject.SetActive (true);
		}
		else
		{
			disablerOverlay.SetActive (false);
			tutorialRenderer.gameObject.SetActive (false);
		}

		// No longer has timer
		reviewEndPopup.gameObject.SetActive(false);
		achievementAlertSprite.gameObject.SetActive(false);
		multiplierSprite.gameObject.SetActive(false);

		// Load up the Sprites
		LoadCharacters();

		// Always show at the end. Centralised
		base.InitScene ();
	}

	protected override void SceneIntro()
	{
		base.SceneIntro ();

		levelAlertOverlay.SetActive(true);
		iTween.ScaleTo(levelAlertOverlay,
			iTween.Hash("x",1,"y",1,
				"easeType", "easeOutBack",
				"time",girderTweenTime
			));

		if(!hasMultipleBelts)
		{
			contraptions[6].SetActive(false);
			contraptions[7].SetActive(false);
		}
	}

	private void StartGame()
	{
		// For now
		levelAlertOverlay.SetActive(false);

		InitGame ();
	}

	protected override void InitGame()
	{
		base.InitGame ();
		// Reset
		consecutiveHit = 0;

		score = 0;
		life = 3;

		NotificationCenter.DefaultCenter.AddObserver (this, "OnRoundTimerUp");

		foreach(Image thisLife in lifeIcons)
		{
			thisLife.sprite = lifeSprites[(int)Life_State.LIFE_STATE_NORMAL];
		}

		gameIsRunning = true; // Start game loop
		AskQuestion ();
	}

	private void TestThis()
	{
	}

	protected override void AskQuestion()
	{
		if (!gameIsRunning)
		{
			MethodToCall = AskQuestion;
			return;
		}
		Debug.Log ("ask");

		int questionPos = UnityEngine.Random.Range (0, charactersInScene.Count);
		currentCard = cardsOnScreen [questionPos];

		speakerScript.Say(currentCard.key);

		roundTimerScript.InitialiseTimerGUI (roundTimerMaxTime);
		roundTimerScript.StartTimer ();

		MethodToCall = null;
		WindowManager.Instance.DefaultInteractionState ();
	}

	private void OnCharacterTap(NotificationCenter.Notification note)
	{
		if(!WindowManager.Instance.gameInteractionEnabled)
		{
			return;
		}
		Debug.Log ("tap char");
		WindowManager.Instance.DisableInteractionState ();
		roundTimerScript.PauseTimer ();

		tappedChar = note.sender.gameObject.GetComponent<MM_AnimatedCharacter>();

		if(currentCard.characterHoldingThis.Equals (tappedChar))
		{
			OnCorrectAnswer ();
		}
		else
		{
			OnWrongAnswer ();
		}
	}

	protected override void OnCorrectAnswer()
	{
		if (!gameIsRunning)
		{
			MethodToCall = OnCorrectAnswer;
			return;
		}
		UpdateScore();
		currentCard.characterHoldingThis.playTaggedAnimation("correct");
		currentCard.correctTimes ++;
		currentCard.isAnswered = true;
	}

	protected override void OnWrongAnswer()
	{
		if (!gameIsRunning)
		{
			MethodToCall = OnWrongAnswer;
			return;
		}
		mistakeIsMade = true;
		consecutiveHit = 0;
		tappedChar.playTaggedAnimation("wrong");
		// Due to this being a Simultaneous animation, to wait for whistle
		this.Invoke("Whistle",2);      
	}

	private void UpdateScore()
	{
		// How long it took to tap? The sooner the better. Percentage Based?
		int pointsEarned = roundTimerScript.PercentageBasedScore();

		// If 120, or 130 need to check for consecutive hit counter
		if(pointsEarned == 140)
		{
			consecutiveHit ++;
		}
		else
		{
			consecutiveHit = 0;
		}
		// Check if its DOUBLE
		if(consecutiveHit == 3)
		{
			multiplier ++;
			AudioManager.Main.PlayNewSound(multiplierSnd);
			PlayDoubleAnim();
			pointsEarned = 2 * pointsEarned;
			consecutiveHit = 0;
		}
		roundTimerScript.UpdateScore (pointsEarned);
		score += pointsEarned;

		trackedSpeedStage ++;

		// After 5 correct, speed up
		if(trackedSpeedStage == kCountPreSpeedUp)
		{
			trackedSpeedStage = 0;

			currentSpeed ++;
			if(currentSpeed > 10 )
			{
				currentSpeed = 10; // Max speed 10 allowed
			}
			// Change Music
			aSource.clip = musicLoops[currentSpeed - 1];
			aSource.Play();

			SpeedUp();
		}
		// Add Check for Achievement
		CheckInGameAchievements();
	}

	private void CheckInGameAchievements()
	{
		bool didAchievement = false;

		if (multiplier >= 2)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_DOUBLE_TROUBLE] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED)
			{
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_DOUBLE_TROUBLE] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_DOUBLE_TROUBLE]);
				PlayAchievementAnim(0,(int)Indexes_Achievement.ACHIEVEMENT_DOUBLE_TROUBLE);
				didAchievement = true;
			}
		}
		Achievement tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_FAST_FINGERS];
		if (currentSpeed >= tempAchievement.speed)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_FAST_FINGERS] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED)
			{
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_FAST_FINGERS] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_FAST_FINGERS]);
				PlayAchievementAnim(1,(int)Indexes_Achievement.ACHIEVEMENT_FAST_FINGERS);
				didAchievement = true;
			}
		}
		tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_I];
		if (score >= tempAchievement.points)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_I] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED) {
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_I] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_I]);
				PlayAchievementAnim(2,(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_I);
				didAchievement = true;
			}
		}
		tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_II];
		if (score >= tempAchievement.points)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_II] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED)
			{
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_II] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_II]);
				PlayAchievementAnim(3,(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_II);
				didAchievement = true;
			}
		}
		tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_III];
		if (score >= tempAchievement.points)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_III] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED)
			{
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_III] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_III]);
				PlayAchievementAnim(4,(int)Indexes_Achievement.ACHIEVEMENT_WORDSMITH_III);
				didAchievement = true;
			}
		}
		if(didAchievement)
		{
			UserDataManager.SaveUserData();
		}
	}
	private void OnCharacterAnimEnd (NotificationCenter.Notification note)
	{
		// Check which anim ENDED
		Hashtable data = note.data;
		string anim = (string)data["anim"];
		// Can also pick up the character who ended

		Debug.Log (anim + " just ended!");

		switch (anim)
		{
		case "correct" :
			if (!gameIsRunning)
			{
				MethodToCall = ReplaceAndAsk;
				return;
			}
			ReplaceAndAsk();
			break;
		case "wrong" :
			// Interim solution. We are paying with Wrong anim already, besides, its better player experience
			break;
		case "whistle" :
			if (!gameIsRunning)
			{
				MethodToCall = DeductLife;
				return;
			}
			DeductLife();
			break;
		}
	}

	private void Whistle()
	{
		if (!gameIsRunning)
		{
			MethodToCall = Whistle;
			return;
		}
		// Play whistle. whatever. On this instance, its same character anyway
		currentCard.characterHoldingThis.playTaggedAnimation("whistle");
	}

	private void DeductLife()
	{
		if (!gameIsRunning)
		{
			MethodToCall = DeductLife;
			return;
		}
		// Play LOSE LIFE SND
		AudioManager.Main.PlayNewSound(lifeLostSnd);
		life --;

		// Update Life Icon
		Image thisLifeIcon;
		for(int i = 0 ; i < lifeIcons.Length;i++)
		{
			thisLifeIcon = lifeIcons[i];
			if(life > i)
			{
				thisLifeIcon.sprite =  lifeSprites[(int)Life_State.LIFE_STATE_NORMAL];
			}
			else
			{
				thisLifeIcon.sprite = lifeSprites[(int)Life_State.LIFE_STATE_LOST];
			}
		}
		if(life <= 0)
		{
			// GameOver
			aSource.Stop();
			disablerOverlay.SetActive(true);
			gameIsRunning = false;

			WindowManager.Instance.ShowPopup();

			// Check unit blank achievement
			CheckReviewEndGameAchievements();

			reviewEndPopup.UpdateReviewDisplay(score, GameManager.Instance.FindReviewName (GameManager.Instance.selectedUnit), runtimeAchievements);
			reviewEndPopup.gameObject.SetActive(true);

		}
		else
		{
			ReplaceAndAsk(); // Continue play
		}
	}

	private void CheckReviewEndGameAchievements()
	{
		bool didAchievement = false;
		currentUser.completedUnits[GameManager.Instance.selectedUnit - 1] = (int)Completed_State.COMPLETED_STATE_DONE;

		// Tabulate complete
		int totalCompleted = 0;
		for(int i = 0; i < currentUser.completedUnits.Count; i ++)
		{
			if(currentUser.completedUnits [i] == (int)Completed_State.COMPLETED_STATE_DONE)
			{
				totalCompleted ++;
			}
		}

		// Check Unit Complete achievement
		Achievement tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_PIONEER];
		if (totalCompleted >= tempAchievement.complete)
		{
			if(currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_PIONEER] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED)
			{
				currentUser.achievements[(int)Indexes_Achievement.ACHIEVEMENT_PIONEER] = 1;
				runtimeAchievements.Add(allAchievementSprites[(int)Indexes_Achievement.ACHIEVEMENT_PIONEER]);
				didAchievement = true;
			}
		}
		tempAchievement = GameManager.Instance.achievements[(int)Indexes_Achievement.ACHIEVEMENT_EXPLORER];
		if (totalCompleted > tempAchievement.complete) {

			if (currentUser.achievements [(int)Indexes_Achievement.ACHIEVEMENT_EXPLORER] == (int)Achievement_State.ACHIEVEMENT_NOT_EARNED) {
				currentUser.achievements [(int)Indexes_Achievement.ACHIEVEMENT_EXPLORER] = 1;
				runtimeAchievements.Add (allAchievementSprites [(int)Indexes_Achievement.ACHIEVEMENT_EXPLORER]);
				didAchievement = true;
			}
		}
		if(didAchievement)
		{
			UserDataManager.SaveUserData();
		}
	}

	private void OnRoundTimerUp()
	{
		// TIMER UP. CONSECUTIVE HIT REDUCED & BONUS CHANCE LOST
		Debug.Log ("Timer Up");
		consecutiveHit = 0;
		mistakeIsMade = true;
		WindowManager.Instance.DisableInteractionState ();

		Whistle ();
	}

	void FixedUpdate()
	{
		// Only update images if there is any activity
		if(!conveyorRunning)
		{
			return;
		}

		// Control the gears  ** does not matter if more than 1 conveyor
		contraptions[0].transform.Rotate(rotateSpeed);
		contraptions[2].transform.Rotate(2 * rotateSpeed);

		trackedGearTime -= Time.fixedDeltaTime;
		if(trackedGearTime <= 0f)
		{
			trackedGearTime = 2f;
			contraptions[1].transform.Rotate(slowRotateSpeed);
		}
		// Move the belts
		float moveDistance  = conveyorSpeed * Time.fixedDeltaTime ;
		beltPos = contraptions[4].transform.localPosition;
		beltPos.x -= moveDistance;
		contraptions[4].transform.localPosition = beltPos;

		beltPos = contraptions[5].transform.localPosition;
		beltPos.x -= moveDistance;
		contraptions[5].transform.localPosition = beltPos;

		if(contraptions[4].transform.localPosition.x <= -2272)
		{
			beltPos = contraptions[5].transform.localPosition;
			beltPos.x += 2272; // 2 x width
			contraptions[4].transform.localPosition = beltPos;
		}
		if(contraptions[5].transform.localPosition.x <= -2272)
		{
			beltPos = contraptions[4].transform.localPosition;
			beltPos.x += 2272;
			contraptions[5].transform.localPosition = beltPos;
		}
		int direction = 1;
		itemsToRemove.Clear ();

		// Check for active characters off screen (since they are moved/replenish)
		MM_AnimatedCharacter charScript;
		// For Storing Positions
		foreach(GameObject item in charactersInScene)
		{
			// Check which belt it is on
			beltPos = item.transform.localPosition;
			if(beltPos.y < 0)
			{
				direction = -1; // SECOND BELT
			}
			else
			{
				direction = 1;
			}
			beltPos.x -= direction * moveDistance;
			item.transform.localPosition = beltPos;

			// Going RIGHT Belt - outwards
			if(direction == 1)
			{
				if(beltPos.x <= belt1DespawnPos.x)
				{
					charScript = item.GetComponent<MM_AnimatedCharacter>();
					if(currentCard != null && currentCard.characterHoldingThis.Equals(charScript)) // Do not remove if it is the current tap front facing
					{
						item.SetActive(false);
						charToReposition = item;
					}
					else
					{
						itemsToRemove.Add(item);
					}
				}
			}
			// Going LEFT Belt -  - outwards
			else if( beltPos.x >= belt2DespawnPos.x )
			{
				charScript = item.GetComponent<MM_AnimatedCharacter>();
				if(currentCard != null && currentCard.characterHoldingThis.Equals(charScript))
				{
					item.SetActive(false);
					charToReposition = item;
				}
				else
				{
					itemsToRemove.Add(item);
				}
			}
		}

		foreach(GameObject item in itemsToRemove)
		{
			// Remove from Screen -> And reset image
			item.SetActive(false);
			// Add to List -> Reposition
			characterPool.Add(item);
			// Remove from List
			charactersInScene.Remove(item);

			ReplaceCardBack(item);
		}
		itemsToRemove.Clear ();

		beltPos = lastItemOnRight.transform.localPosition;
		if(beltPos.x <= belt1SpawnPos.x - characterPadding)
		{
			PlaceACharacter();
		}
		// Stop here if only 1 belt
		if (!hasMultipleBelts)
		{
			return;
		}
		beltPos = lastItemOnLeft.transform.localPosition;
		if(beltPos.x >= belt2SpawnPos.x + characterPadding)
		{
			PlaceACharacter(false);
		}

		// Moving Belts
		beltPos = contraptions[6].transform.localPosition;
		beltPos.x += moveDistance;
		contraptions[6].transform.localPosition = beltPos;

		beltPos = contraptions[7].transform.localPosition;
		beltPos.x += moveDistance;
		contraptions[7].transform.localPosition = beltPos;

		if(contraptions[6].transform.localPosition.x >= 2272)
		{
			beltPos = contraptions[7].transform.localPosition;
			beltPos.x -= 2272; // 2 x width
			contraptions[6].transform.localPosition = beltPos;
		}
		if(contraptions[7].transform.localPosition.x >= 2272)
		{
			beltPos = contraptions[6].transform.localPosition;
			beltPos.x -= 2272;
			contraptions[7].transform.localPosition = beltPos;
		}
	}

	// Turn into a 2D array AKA multiple dimensions. When unit changes, just switch the array set
	private void LoadCharacters()
	{
		int charCount = 7;
		if(hasMultipleBelts)
		{
			charCount = 14;
		}

		characters = new GameObject[charCount];
		charNum = 0;
		for(int i = 0; i < charCount; i ++)
		{
			InitCharacter(GameManager.Instance.AllCharacters[i]);
		}

		// Add Observer for Character Taps also
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCharacterTap");

		// Add Observer to see character animations complete?
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCharacterAnimEnd");
	}

	private void InitCharacter(GameObject gO)
	{
		characters.SetValue(gO, charNum);
		charNum ++;
	}

	private void PlaceCharacters()
	{
		int charCount = 7;
		if(hasMultipleBelts)
		{
			charCount = 14;
		}
		if(charNum == charCount)
		{
			// Add all the Language Characters into pool
			characterPool = new List<GameObject>();
			GameObject newChar;
			for(int i = 0 ; i < characters.Length;i++)
			{
				newChar = Instantiate(characters[i]);
				newChar.transform.SetParent(canvas,false );

				newChar.SetActive(false);

				characterPool.Add(newChar);		
			}
			Debug.Log ("Pool initialised with " + characterPool.Count);
			// Randomly Place onto belts
			charactersInScene = new List<GameObject>();

			PlaceACharacter(); // TOP & Bottom
			if(hasMultipleBelts)
			{
				PlaceACharacter(false);
			}
			conveyorRunning = true;
			// Machine Vibes
			#if !UNITY_WP8			
			iTween.ScaleTo(contraptions[3], 
				iTween.Hash("x", 1.2, "y", 0.95, "time", 1,"easetype",iTween.EaseType.linear,
					"looptype", iTween.LoopType.pingPong));
			#endif

		}
		else
		{
			this.Invoke("PlaceCharacters", 0.5f);
		}

	}
	protected override void CheckTutorialDisplay()
	{
		if(needToShowTut)
		{
			WindowManager.Instance.ShowPopup();
			needToShowTut = false;
			
			NotificationCenter.DefaultCenter.AddObserver (this, "OnTutorialTap");
		}
		else
		{
			SceneIntro ();
			PlaceCharacters();
		}
	}

	private void PlaceACharacter(bool onTop = true)
	{
		if(characterPool.Count <= 0) // No more
		{
			Debug.Log ("Nothing in pool " + characterPool.Count);
			return;
		}
		// Added conditional to double check if there are any previous cards locked/ out of screen, just reposition.
		if(charToReposition != null)
		{		
			charToReposition.SetActive(true);
			if(onTop)
			{
				charToReposition.transform.localPosition = belt1SpawnPos;
				lastItemOnRight = charToReposition;
			}
			else
			{
				charToReposition.transform.localPosition = belt2SpawnPos;
				lastItemOnLeft = charToReposition;
			}

			charToReposition = null;
			return;
		}
		// Get a card sorted by weightage. Place on screen IF CHOSE ON SCREEN OR DECK
		MM_Card thisCard = GetSortedCardByWeight();

		int itemPos = UnityEngine.Random.Range (0, characterPool.Count);
		GameObject thisPooledChar = characterPool [itemPos];


		MM_AnimatedCharacter script = thisPooledChar.GetComponent<MM_AnimatedCharacter> ();

		thisPooledChar.SetActive(true);
		if(onTop)
		{
			thisPooledChar.transform.localPosition = belt1SpawnPos;
			lastItemOnRight = thisPooledChar;
		}
		else
		{
			thisPooledChar.transform.localPosition = belt2SpawnPos;
			lastItemOnLeft = thisPooledChar;
		}

		if(thisCard.cardSprite != null)
		{
			script.SetCardTexture(thisCard.cardSprite);
		}
		else
		{
			script.InitialiseCard(thisCard.keySoundName);
		}

		// Set This Card and Character
		thisCard.characterHoldingThis = script;
		script.cardHeld = thisCard;

		characterPool.Remove(thisPooledChar);
		charactersInScene.Add(thisPooledChar);

		// Check if on start screen
		if(currentCard == null)
		{
			if(hasMultipleBelts && charactersInScene.Count > 6
				|| !hasMultipleBelts && charactersInScene.Count > 3)
				StartGame();
		}
	}

	private void ReplaceCardBack(GameObject thisCharacter)
	{
		MM_AnimatedCharacter script = thisCharacter.GetComponent<MM_AnimatedCharacter>();

		cardsOnScreen.Remove(script.cardHeld);
		cardsOnDeck.Add(script.cardHeld);

		script.cardHeld.characterHoldingThis = null;
		script.cardHeld = null;
	}

	private void ReplaceAndAsk()
	{
		MM_AnimatedCharacter script = currentCard.characterHoldingThis;

		// Replace CURRENT to Back & Select front
		cardsOnScreen.Remove(currentCard);

		cardsOnDeck.Add(currentCard);
		
		// Select New Card (Sorted by Priorities)
		MM_Card newCard = GetSortedCardByWeight();

		if(newCard.cardSprite != null)
		{
			script.SetCardTexture(newCard.cardSprite);
		}
		else
		{
			script.InitialiseCard(newCard.keySoundName);
		}

		// Set this new character to new card. Also passes it back to Current Card
		newCard.characterHoldingThis = script;

		// Set this script to new card
		script.cardHeld = newCard;

		AskQuestion ();
	}

	private void SpeedUp()
	{
		// Animations abit WEIRD
		iTween.ScaleTo(contraptions[0], 
			iTween.Hash("x", 1.1, "y", 1.1, "time", 0.3,"easetype",iTween.EaseType.linear,
				"looptype", iTween.LoopType.pingPong));

		this.Invoke ("StopSpeedUpAnim", 2.4f);

		// Speed up
		rotateSpeed.z += 0.01f;
		slowRotateSpeed.z += 0.05f;
		conveyorSpeed += beltSpeedIncrement;
	}

	private void StopSpeedUpAnim()
	{
		iTween.Stop(contraptions[0]);
		contraptions[0].transform.localScale = Vector2.one;
	}

	private void PlayDoubleAnim()
	{
		Vector2 currentPos = multiplierSprite.gameObject.transform.localPosition;
		currentPos.x = -375;
		multiplierSprite.gameObject.transform.localPosition = currentPos;
		// Play Multiplier ani. Multiplier when lands, add to current level
		multiplierSprite.gameObject.SetActive(true);
		Color currentColor = multiplierSprite.color;
		currentColor.a = 0f;
		multiplierSprite.color = currentColor;
		// iTween Value To
		iTween.ValueTo(multiplierSprite.gameObject,
			iTween.Hash(
				"from",0,
				"to",1,
				"time", 1f,
				"oncompletetarget", this.gameObject,
				"easetype",iTween.EaseType.easeOutBounce,
				"oncomplete","DoubleCompleteCallBack",
				"onupdatetarget", this.gameObject,
				"onupdate", "DoubleOnUpdateCallBack"
			));

	}
	// Function called in iTween for multiplier
	private void DoubleOnUpdateCallBack(float newValue)
	{
		var newColor = multiplierSprite.color;
		newColor.a = newValue;
		multiplierSprite.color = newColor;

		Vector2 currentPos = multiplierSprite.gameObject.transform.localPosition;
		currentPos.x = -375 - 300 * newValue;
		multiplierSprite.gameObject.transform.localPosition = currentPos;
	}

	private void DoubleCompleteCallBack()
	{
		multiplierSprite.gameObject.SetActive(false);
	}

	private void PlayAchievementAnim(int alertId, int iconId)
	{
		// Stop any tweening
		iTween.Stop(achievementAlertSprite.gameObject);
		iTween.Stop(levelAlertOverlay);

		achievementAlertSprite.color = Color.white;
		achievementAlertSprite.sprite = allAchievementSprites[iconId];
		Image tempImage = levelAlertOverlay.GetComponent<Image>();
		tempImage.sprite = achievementAlerts[alertId];
		tempImage.color = Color.white;

		levelAlertOverlay.transform.localScale = Vector3.one * 0.1f;
		levelAlertOverlay.SetActive (true);
		iTween.ScaleTo(levelAlertOverlay,
			iTween.Hash("x",2,"y",2,
				"easeType", iTween.EaseType.easeOutBack,
				"time",girderTweenTime, "oncompletetarget", this.gameObject,
				"oncomplete","FadeOutLabel"
			));

		achievementAlertSprite.gameObject.SetActive (true);
		achievementAlertSprite.gameObject.transform.localScale = Vector3.one;
		achievementAlertSprite.gameObject.transform.localRotation = Quaternion.Euler(0f,0f,40f);
		// Shrink - Only when IN FRONT
		iTween.ValueTo(achievementAlertSprite.gameObject,
			iTween.Hash(
				"from",0,
				"to",1,
				"time", girderTweenTime,
				"oncompletetarget", this.gameObject,
				"onupdatetarget", this.gameObject,
				"onupdate", "RotateUpdate"
			));
	}

	private void RotateUpdate(float newValue)
	{
		achievementAlertSprite.gameObject.transform.localScale = Vector3.one * (1f + newValue);

		float newRotateValue = 40f - 40f * newValue;

		achievementAlertSprite.gameObject.transform.localRotation = Quaternion.Euler(0f,0f,newRotateValue);
	}

	private void FadeOutLabel()
	{
		Debug.Log ("Fade Label");
		// Reverse label scale out and fade out
		iTween.ValueTo(levelAlertOverlay,
			iTween.Hash(
				"from",1,
				"to",0,
				"time", 1f,
				"oncompletetarget", this.gameObject,
				"oncomplete","FadeOutComplete",
				"onupdatetarget", this.gameObject,
				"onupdate", "FadeOutUpdate"
			));
	}
	// Function called in iTween for MOVE
	private void FadeOutUpdate(float newValue)
	{
		var newColor = achievementAlertSprite.color;
		newColor.a = newValue;
		achievementAlertSprite.color = newColor;
		Image tempImage = levelAlertOverlay.GetComponent<Image>();
		newColor = tempImage.color;
		newColor.a = newValue;
		tempImage.color = newColor;

		levelAlertOverlay.transform.localScale = Vector3.one * (2f + (1f - newValue));
	}

	private void FadeOutComplete()
	{
		achievementAlertSprite.gameObject.SetActive(false); // Stops double alert sprite then
		multiplierSprite.gameObject.SetActive(false);
	}

	protected override void OnTutorialTap()
	{
		if(currentUser.tutorialStatus[(int)GameID.GameFour] == (int)Tut_States.TUT_STATE_INCOMPLETE)
		{
			currentUser.tutorialStatus[(int)GameID.GameFour] = (int)Tut_States.TUT_STATE_COMPLETE;
		}
		base.OnTutorialTap ();
		PlaceCharacters ();
	}

	// This class does not need to load assetbundles
	protected override void OnCardSpriteLoad()
	{
		cardsLoaded ++;
		if(cardsLoaded == cardsToLoad)
		{
			// All Cards loaded
			Debug.Log ("All cards loaded " + cardsLoaded);
		}
	}

	public override void PauseGame()
	{
		// Overwritten, for cases where player pause before game starts
		if(!gameIsRunning)
		{
			return;
		}
		// Also stop belts from moving
		conveyorRunning = false;
		base.PauseGame ();
	}

	protected override void OnResumeGame()
	{
		// Resume movement of belts
		conveyorRunning = true;
		base.OnResumeGame ();
	}

	protected override void OnReplayGame()
	{
		// No longer a time based unit complete
		AudioManager.Main.PlayNewSound(clickSnd);
		GameManager.Instance.isReloading = true;
		WindowManager.ChangeScene(WindowManager.GameScenes.game4);
	}
}
