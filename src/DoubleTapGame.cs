/*
 * Runs a listening game in which the player double-taps the animated character whose card matches
 * a spoken word. InitScene records and hides the girders, picks the tutorial alert, sizes the
 * round by difficulty and spawns the characters. SceneIntro slides the girders in, and the end of
 * the first girder's grow tween calls StartGame, which runs InitGame, then StartQuestions, then
 * the first AskQuestion. After that, tap and animation-end notifications drive each round: a
 * correct or wrong answer plays an animation, and when it ends the card is replaced and a new
 * question is asked. While gameIsRunning is false, each step is stored in MethodToCall instead of
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoubleTapGame : BaseGame
{

	public float girderTweenTime = 1.0f;
	public GameObject[] platforms;
	/// <summary>
	/// Holds five entries, one per girder, so InitScene and PresentGirders need platforms to have
	/// exactly five elements.
	/// </summary>
	private float[] girderDestinations = new float[5];
	public RectTransform canvas;
	/// <summary>
	/// Number of characters and cards on screen: 3, or 4 at difficulty 2 and 5 at difficulty 3. It
	/// also sets the range of the random pick in AskQuestion.
	/// </summary>
	private int displayNum;
	private int consecutiveHit;

	private MM_AnimatedCharacter[] characters;
	/// <summary>
	/// Count of characters spawned so far; StartQuestions waits until it equals displayNum.
	/// </summary>
	private int charNum;
	/// <summary>
	/// The character flipped on by a first tap, or null when none is selected; a second tap on this
	/// same character submits it as the answer.
	/// </summary>
	private MM_AnimatedCharacter tappedChar;

	protected override void InitScene ()
	{
		// platforms setup
		GameObject platform;
		for (int i = 0; i < platforms.Length; i++) {
			platform = platforms [i];
			// The girder's x as placed in the scene is kept as its slide-in target before
			// PresentGirders moves it off screen.
			girderDestinations [i] = platform.transform.localPosition.x;
			platform.SetActive (false);
		}

		platform = platforms [0];
		// Girder 0 starts at zero scale so PresentGirders can grow it into view; the end of that
		// tween starts the game.
		platform.transform.localScale = Vector3.zero;

		// second tutorial setup
		if (currentUser.tutorialStatus [3] == 0) {
			needToShowTut = true;
			tutorialRenderer.sprite = tutorialAlerts [1];
			disablerOverlay.SetActive (true);
			tutorialRenderer.gameObject.SetActive (true);
		} else if (currentUser.tutorialStatus [0] == 0 && GameManager.Instance.selectedDifficulty > 1) {
			needToShowTut = true;
			tutorialRenderer.sprite = tutorialAlerts [0];
			disablerOverlay.SetActive (true);
			tutorialRenderer.gameObject.SetActive (true);
		} else {
			disablerOverlay.SetActive (false);
			tutorialRenderer.gameObject.SetActive (false);
		}

		displayNum = 3;
		// Any other difficulty keeps three. Difficulty 3 gives five characters, which uses the
		// whole pool that AddCharacters draws from.
		if (currentDifficulty == 2) {
			displayNum = 4;
		}
		if (currentDifficulty == 3) {
			displayNum = 5;
		}
		scoreScript.InitialiseScoreGUI (currentGoal);
		AddCharacters ();
		base.InitScene ();
	}

	protected override void SceneIntro(){
		base.SceneIntro();
		// The girders and the level alert animate together, but only girder 0's completion
		// callback starts the game.
		PresentGirders();
		levelAlertOverlay.SetActive(true);
		iTween.ScaleTo(levelAlertOverlay, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", girderTweenTime));
	}
	#region Game Functions
	private void StartGame(){
		levelAlertOverlay.SetActive(false);
		InitGame();	
	}

	protected override void InitGame ()
	{
		base.InitGame ();
		consecutiveHit = 0;
		score = 0;
		StartQuestions ();
	}

	protected override void AskQuestion ()
	{
		if (!gameIsRunning) {
			MethodToCall = AskQuestion;
			return;
		}

		// Once the goal is reached, the round ends through OnTimerUp instead of asking again.
		if (gameWon) {
			OnTimerUp ();
			return;
		}

		Debug.Log ("ask");
		// Picks one of the cards on screen, for example index 0 to 3 with four characters, so
		// cardsOnScreen must hold at least displayNum cards.
		int rnd = UnityEngine.Random.Range (0, displayNum);

		currentCard = cardsOnScreen [rnd];
		speakerScript.Say (currentCard.key);

		// Clearing the selection makes the next tap count as a fresh first tap.
		tappedChar = null;

		MethodToCall = null;

		// Turns taps back on, since every handled tap turns them off.
		WindowManager.Instance.DefaultInteractionState (); 
	}

	/// <summary>
	/// Double-tap rule: a first tap flips a character on, and a tap on a different character flips
	/// the old one off and the new one on. A second tap on the selected character checks whether it
	/// holds currentCard. Example: tap A, tap B, tap B submits B. Each handled tap disables input
	/// until "flipon" ends or the next question is asked.
	/// </summary>
	private void OnCharacterTap(NotificationCenter.Notification note){
		if (!WindowManager.Instance.gameInteractionEnabled) {
			return;
		}
		Debug.Log ("tap char");
		MM_AnimatedCharacter newChar = note.sender.gameObject.GetComponent<MM_AnimatedCharacter>();
		if (tappedChar != null && newChar.Equals (tappedChar)) {
			// On a wrong pick, tappedChar stays on the chosen character so OnWrongAnswer animates
			// that one.
			if (currentCard.characterHoldingThis.Equals (tappedChar)) {
				OnCorrectAnswer ();
			} else {
				tappedChar = newChar;
				OnWrongAnswer ();
			}
		} else if (tappedChar == null) {
			tappedChar = newChar;
			tappedChar.playTaggedAnimation ("flipon");
		} else if (tappedChar != null && !newChar.Equals (tappedChar)) {
			tappedChar.playTaggedAnimation ("flipoff");
			tappedChar = newChar;
			tappedChar.playTaggedAnimation ("flipon");
		}
		WindowManager.Instance.DisableInteractionState (); 
	}

	/// <summary>
	/// Chains the answer feedback. When "correct" or "whistle" ends, the answered card is replaced
	/// after 0.8 seconds. When "wrong" ends, the character holding the right card whistles. When
	/// "flipon" ends, taps are turned back on. Other animation names are ignored.
	/// </summary>
	private void OnCharacterAnimEnd(NotificationCenter.Notification note){
		Hashtable data = note.data;
			
		string anim = (string)data ["anim"];
		Debug.Log (anim + " just ended!");
		switch (anim) {
		case "correct":
			if (!gameIsRunning) {
				MethodToCall = ReplaceAndAsk;
				return;
			}
			Invoke ("ReplaceAndAsk", 0.8f);
			break;
		case "wrong":
			if (!gameIsRunning) {
				MethodToCall = Whistle;
				return;
			}
			// After a wrong tap, the correct character is pointed out by its whistle before the
			// card is replaced.
			currentCard.characterHoldingThis.playTaggedAnimation ("whistle");
			break;
		case "whistle":
			if (!gameIsRunning) {
				MethodToCall = ReplaceAndAsk;
				return;
			}
			Invoke ("ReplaceAndAsk", 0.8f);
			break;
		case "flipon":
			if (!gameIsRunning) {
				MethodToCall = WindowManager.Instance.DefaultInteractionState;
				return;
			}
			WindowManager.Instance.DefaultInteractionState (); 
			break;
		}
	}

	protected override void OnCorrectAnswer ()
	{
		if (!gameIsRunning) {
			MethodToCall = OnCorrectAnswer;
			return;
		}
		consecutiveHit++;
		// The bonus meter is only used above difficulty 1, the same condition that starts the
		// timer in StartQuestions.
		if (currentDifficulty > 1) {
			bonusScript.AddLiquid (kBonusHitValue);
		}
		score += currentCard.value;
		scoreScript.UpdateScore (score);

		// When this animation ends, OnCharacterAnimEnd schedules ReplaceAndAsk for the next
		// question.
		currentCard.characterHoldingThis.playTaggedAnimation ("correct");
		currentCard.characterHoldingThis.picIsHidden = true;
		currentCard.correctTimes++;
		currentCard.isAnswered = true;
	}

	protected override void OnWrongAnswer ()
	{
		if (!gameIsRunning) {
			MethodToCall = OnWrongAnswer;
			return;
		}
		mistakeIsMade = true;
		// Any wrong tap restarts both the hit streak and, above difficulty 1, the bonus streak.
		consecutiveHit = 0;

		if (currentDifficulty > 1) {
			bonusScript.RemoveBonusStreak ();
		}

		// When "wrong" ends, OnCharacterAnimEnd makes the character holding the right card
		// whistle.
		tappedChar.playTaggedAnimation ("wrong");
		tappedChar.picIsHidden = true;
	}

	#endregion

	/// <summary>
	/// Girder 0 grows in after 0.4 s and its completion calls StartGame, so with the default tween
	/// time of 1 the game starts 1.4 s after the intro begins. Girders 1 and 3 start one screen
	/// width to the left and 2 and 4 one to the right. Each slides back to the x stored in
	/// InitScene, with delays of 0, 0.1, 0.3 and 0.2 seconds.
	/// </summary>
	private void PresentGirders(){
		GameObject platform;
		platform = platforms[0];
		platform.SetActive(true);
		iTween.ScaleTo(platform, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.4, "onComplete", "StartGame", "onCompleteTarget", this.gameObject));

		platform = platforms[1];
		platform.SetActive(true);
		Vector3 pos = platform.transform.localPosition;
		float screenWidth = Screen.width;
		pos.x -= screenWidth;
		platform.transform.localPosition = pos;
		iTween.MoveTo(platform, iTween.Hash("x", girderDestinations[1], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime));

		platform = platforms[2];
		platform.SetActive(true);
		pos = platform.transform.localPosition;
		pos.x += screenWidth;
		platform.transform.localPosition = pos;
		iTween.MoveTo(platform, iTween.Hash("x", girderDestinations[2], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.1));

		platform = platforms[3];
		platform.SetActive(true);
		pos = platform.transform.localPosition;
		pos.x -= screenWidth;
		platform.transform.localPosition = pos;
		iTween.MoveTo(platform, iTween.Hash("x", girderDestinations[3], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.3));

		platform = platforms[4];
		platform.SetActive(true);
		pos = platform.transform.localPosition;
		pos.x += screenWidth;
		platform.transform.localPosition = pos;
		iTween.MoveTo(platform, iTween.Hash("x", girderDestinations[4], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.2));
	}

	/// <summary>
	/// Chooses displayNum different characters at random from the first five in
	/// GameManager.Instance.AllCharacters. Each pick is removed from the pool, which prevents
	/// duplicates, and displayNum is at most five, so the pool never runs out. Example: with four
	/// to show, one of the five is left out.
	/// </summary>
	private void AddCharacters(){
		/* maximum 5 characters in a pool so choosing from random between them */ 
		List<GameObject> charPool = new List<GameObject> ();
		for (int i = 0; i < 5; i++) {
			charPool.Add (GameManager.Instance.AllCharacters [i]);
		}
		characters = new MM_AnimatedCharacter[displayNum];
		charNum = 0;
		int index;
		for (int i = 0; i < displayNum; i++) {
			index = UnityEngine.Random.Range (0, charPool.Count);
			InitCharacter (charPool [index]);
			charPool.RemoveAt (index);
		}
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCharacterTap");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCharacterAnimEnd");
	}

	/// <summary>
	/// The character is stored at slot charNum, plays "silentflipoff" and stays inactive until
	/// StartQuestions shows it.
	/// </summary>
	private void InitCharacter(GameObject gO){
		GameObject character = Instantiate<GameObject> (gO);
		character.transform.SetParent (canvas, false);
		MM_AnimatedCharacter newAnimChar = character.GetComponent<MM_AnimatedCharacter> ();
		characters.SetValue (newAnimChar, charNum);
		newAnimChar.playTaggedAnimation ("silentflipoff");
		character.SetActive (false);
		charNum++;
	}

	/// <summary>
	/// Checks again every 0.5 s until all displayNum characters exist, then gives each one a card.
	/// It uses the card's sprite when there is one and otherwise loads the card by its key sound
	/// name. gameIsRunning is set before AskQuestion so the first question is not deferred.
	/// </summary>
	private void StartQuestions(){
		if (charNum == displayNum) {
			MM_Card card;
			for (int i = 0; i < displayNum; i++) {
				card = GetSortedCardByWeight ();
				characters [i].gameObject.SetActive (true);
				if (card.cardSprite != null) {
					characters [i].SetCardTexture (card.cardSprite);
				} else {
					characters [i].InitialiseCard (card.keySoundName);
				}
				card.characterHoldingThis = characters [i];
			}
			if (currentDifficulty > 1) {
				timerScript.StartTimer ();
			}
			gameIsRunning = true;
			AskQuestion ();
		} else {
			Invoke ("StartQuestions", 0.5f);
		}
	}

	/// <summary>
	/// The answered card goes back to cardsOnDeck, and the same character gets a new card from
	/// GetSortedCardByWeight before the next question.
	/// </summary>
	private void ReplaceAndAsk(){
		MM_AnimatedCharacter character = currentCard.characterHoldingThis;
		cardsOnScreen.Remove (currentCard);
		cardsOnDeck.Add (currentCard);
		MM_Card card = GetSortedCardByWeight();
		if (card.cardSprite != null) {
			character.SetCardTexture(card.cardSprite);
		} else {
			character.InitialiseCard (card.keySoundName);
		}
		card.characterHoldingThis = character;
		AskQuestion ();
	}

	/// <summary>
	/// Deferred form of the step after "wrong", run from MethodToCall when a pause interrupted it.
	/// </summary>
	private void Whistle(){
		currentCard.characterHoldingThis.playTaggedAnimation ("whistle");
	}

	protected override void OnTutorialTap ()
	{
		if (currentUser.tutorialStatus [3] == 0) {
			currentUser.tutorialStatus [3] = 1;
		} else if (currentUser.tutorialStatus [0] == 0 && GameManager.Instance.selectedDifficulty > 1) {
			currentUser.tutorialStatus [0] = 1;
		}
		base.OnTutorialTap ();
	}

	#region Pausing functions
	public override void PauseGame(){
		if (!gameIsRunning) {
			return;
		}
		// A pending delayed replace is cancelled and kept for the resume to run.
		if (IsInvoking ("ReplaceAndAsk")) {
			MethodToCall = ReplaceAndAsk;
		}
		CancelInvoke ("ReplaceAndAsk");
		base.PauseGame ();
	}
	#endregion
	#region Button Functions
	protected override void OnReplayGame(){
		AudioManager.Main.PlayNewSound (clickSnd, false, false, null);
		// Replay reloads this game's scene with the reloading flag set.
		GameManager.Instance.isReloading = true;
		WindowManager.ChangeScene (WindowManager.GameScenes.game3);
	}
	#endregion
}
