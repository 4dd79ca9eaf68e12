/*
 * Runs a drag-and-drop listening game: the player drags the shelf card matching a spoken word onto
 * a drop target, and each correct card is added to a weighing-scale animation with five slots.
 * Awake loads the scale prefab asynchronously. After the level alert tween, StartGame and InitGame
 * register the drag, drop and animation observers and fill the shelf. A correct drop plays "add"
 * for the current slot. When that animation ends, emptyCardPointer moves on, the scale resets
 * after the fifth card, and the card is replaced before the next question. Weighed cards are kept
 * apart in cardsInWeigh until the scale resets or the deck empties.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DragAndDropGame : BaseGame
{
	private WeightAnimation weightAnimation;
	public RectTransform canvas;
	public DraggingCard[] allCardsInShelf;
	public Vector2[] dropPositions;
	public GameObject cardDrop;
	public float levelAlertTweenTime = 1.0f;
	private int consecutiveHit;
	private int displayNum;
	/// <summary>
	/// The scale slot for the next correct card, from 1 to 5. AskQuestion places the drop target at
	/// dropPositions[emptyCardPointer - 1], so dropPositions needs five entries.
	/// </summary>
	private int emptyCardPointer;

	/// <summary>
	/// True from a drag start until its stop, the pause or the timer end; OnCardDrop ignores drops
	/// while it is false.
	/// </summary>
	private bool  isDragging;
	private GameObject cardDragged;
	/// <summary>
	/// Cards already placed on the scale, kept out of cardsOnDeck.
	/// </summary>
	protected List<MM_Card> cardsInWeigh;

	void Awake(){
		AssetLoadingManager.LoadPrefabVariantAsset ("WeightAnim", OnAnimLoad);
	}

	private void OnAnimLoad(GameObject gO){
		GameObject animObj = Instantiate<GameObject> (gO);
		animObj.transform.SetParent (canvas, false);
		weightAnimation = animObj.GetComponent<WeightAnimation> ();
		weightAnimation.playTaggedAnimation ("idle");

		// ResetWeightAnimation needs both the weightAnimation set above and the cardsInWeigh list
		// that InitScene creates.
		ResetWeightAnimation ();
	}

	#region Tutorial functions
	protected override void InitScene(){
		foreach (DraggingCard card in allCardsInShelf) {
			card.gameObject.SetActive (false);
		}
		if (currentUser.tutorialStatus [2] == 0) {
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
		// Three shelf cards, or four above difficulty 1; allCardsInShelf must have at least that
		// many.
		if (currentDifficulty > 1) {
			displayNum = 4;
		}

		cardsInWeigh = new List<MM_Card> ();
		scoreScript.InitialiseScoreGUI (currentGoal);
		base.InitScene ();
	}
		
	protected override void SceneIntro(){
		base.SceneIntro();
		levelAlertOverlay.SetActive(true);
		// The game starts from this tween's completion through StartGame.
		iTween.ScaleTo(levelAlertOverlay, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", levelAlertTweenTime, "onComplete", "StartGame", "onCompleteTarget", this.gameObject));
	}

	protected override void OnTutorialTap(){
		if (currentUser.tutorialStatus [2] == 0) {
			currentUser.tutorialStatus [2] = 1;
		} else if (currentUser.tutorialStatus [0] == 0 && GameManager.Instance.selectedDifficulty > 1) {
			currentUser.tutorialStatus [0] = 1;
		}
		base.OnTutorialTap();
	}
	#endregion

	#region Game Functions
	private void StartGame(){
		levelAlertOverlay.SetActive(false);
		InitGame();
	}

	protected override void InitGame(){
		base.InitGame();

		consecutiveHit = 0;
		score = 0;
		NotificationCenter.DefaultCenter.AddObserver (this, "OnWeightAnimEnd");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCardStartDrag");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCardStopDrag");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCardDrop");

		Invoke ("StartQuestions", 0.1f);
	}

	protected override void AskQuestion(){
		if (!gameIsRunning) {
			MethodToCall = AskQuestion;
			return;
		}
		if (gameWon) {
			OnTimerUp ();
			return;
		}
		Debug.Log ("ask");
		int rnd = UnityEngine.Random.Range (0, displayNum);

		currentCard = cardsOnScreen [rnd];
		speakerScript.Say (currentCard.key);

		isDragging = false;
		cardDragged = null;
		MethodToCall = null;
		// Example: with two cards already weighed, emptyCardPointer is 3 and the target moves to
		// dropPositions[2].
		cardDrop.transform.localPosition = dropPositions [emptyCardPointer - 1];
		WindowManager.Instance.DefaultInteractionState ();
	}

	private void OnCardStartDrag(NotificationCenter.Notification note){
		isDragging = true;
		cardDragged = note.sender.gameObject;
		// A placeholder shows at the current slot during the drag and is hidden in OnCardStopDrag.
		// The other shelf cards are locked so only one card moves.
		weightAnimation.ShowBrokenCard (emptyCardPointer);
		DisableDragOnShelfCards ();
	}

	private void OnCardStopDrag(NotificationCenter.Notification note){
		if (!gameIsRunning) {
			return;
		}
		isDragging = false;
		DraggingCard card = cardDragged.GetComponent<DraggingCard> ();
		// foundCorrect is set by a correct OnCardDrop. Any other card slides back to initPos in
		// 0.3 s, and ReturnedToDeck then releases it and turns interaction back on.
		if (card.foundCorrect) {
			card.ForceEndDrag();
			EnableDragOnShelfCards ();
		} else {
			iTween.MoveTo (cardDragged, iTween.Hash ("x", card.initPos.x, "y", card.initPos.y, "time", 0.3f, "onComplete", "ReturnedToDeck", "onCompleteTarget", this.gameObject));
		}
		weightAnimation.HideBrokenCard (emptyCardPointer);
	}

	private void OnCardDrop(NotificationCenter.Notification note){
		if (!gameIsRunning || !isDragging) {
			return;
		}
		DraggingCard card = cardDragged.GetComponent<DraggingCard> ();
		// The drop is right only if the dragged card is the shelf card holding currentCard.
		// Example: a correct drop at slot 2 plays "add2", and its end moves the game on through
		// OnWeightAnimEnd. A wrong drop only records the mistake; the card returns through
		// OnCardStopDrag.
		if (currentCard.cardHoldingThis.Equals(card)) {
			weightAnimation.ShowCard (emptyCardPointer);
			weightAnimation.SetCard (emptyCardPointer, card.innerCardImage.sprite);
			weightAnimation.playTaggedAnimation ("add" + emptyCardPointer.ToString ());
			currentCard.cardHoldingThis.foundCorrect = true;
			OnCorrectAnswer ();
		} else {
			OnWrongAnswer ();
		}
		// Stays disabled until ReturnedToDeck or the next AskQuestion.
		WindowManager.Instance.DisableInteractionState ();
	}

	private void ReturnedToDeck ()
	{
		DraggingCard card = cardDragged.GetComponent<DraggingCard> ();
		card.ForceEndDrag ();
		cardDragged = null;
		WindowManager.Instance.DefaultInteractionState ();
		EnableDragOnShelfCards ();
	}

	protected override void OnCorrectAnswer ()
	{
		// Has no gameIsRunning check; OnCardDrop calls it only while the game runs.
		consecutiveHit++;
		if (currentDifficulty > 1) {
			bonusScript.AddLiquid (kBonusHitValue);
		}
		score += currentCard.value;
		scoreScript.UpdateScore (score);
		currentCard.correctTimes++;
	}

	protected override void OnWrongAnswer ()
	{
		mistakeIsMade = true;
		consecutiveHit = 0;
		if (currentDifficulty > 1) {
			bonusScript.RemoveBonusStreak ();
		}
	}

	/// <summary>
	/// Every weight-animation end moves to the next slot and stores the finished stage. Trace: slot
	/// 5 filled, "add5" ends, the pointer becomes 6, ResetWeightAnimation sets it back to 1, and
	/// ReplaceAndAsk then returns that card to the deck.
	/// </summary>
	private void OnWeightAnimEnd(NotificationCenter.Notification note){
		Hashtable data = note.data;

		string anim = (string)data ["anim"];
		Debug.Log (anim + " just ended!");

		emptyCardPointer++;
		weightAnimation.animStage = emptyCardPointer-1;
		if (emptyCardPointer == 6) {
			emptyCardPointer = 1;
			ResetWeightAnimation ();
		}

		if (!gameIsRunning) {
			MethodToCall = ReplaceAndAsk;
			return;
		}
		ReplaceAndAsk ();
	}

	private void StartQuestions(){
		DraggingCard card;
		MM_Card nextCard;

		for (int i = 0; i < displayNum; i++) {
			card = allCardsInShelf [i];
			card.gameObject.SetActive (true);
			nextCard = GetSortedCardByWeight ();
			if (nextCard.cardSprite != null) {
				card.SetCard (nextCard.cardSprite);
			} else {
				card.LoadCard (nextCard.keySoundName);
			}
			// Links the MM_Card to its shelf card so OnCardDrop can compare the dragged card with
			// currentCard.
			nextCard.cardHoldingThis = card;
		}
		if (currentDifficulty > 1) {
			timerScript.StartTimer ();
		}
		gameIsRunning = true;
		// Starts with an empty scale at slot 1.
		ResetWeightAnimation ();
		AskQuestion ();
	}

	private void ReplaceAndAsk(){
		DraggingCard card = currentCard.cardHoldingThis;
		cardsOnScreen.Remove (currentCard);
		// Weighed cards are held out of the deck until the scale resets or the deck runs out; the
		// card that filled the scale has just been reset with the others, so it goes to the deck.
		if (emptyCardPointer == 1) {
			cardsOnDeck.Add (currentCard);
		} else {
			cardsInWeigh.Add (currentCard);
		}
		MM_Card nextCard = GetSortedCardByWeight();
		if (nextCard.cardSprite != null) {
			card.SetCard (nextCard.cardSprite);
		} else {
			card.LoadCard (nextCard.keySoundName);
		}
		nextCard.cardHoldingThis = card;
		card.gameObject.SetActive (true);
		AskQuestion ();
	}

	protected override MM_Card GetSortedCardByWeight ()
	{
		// When the deck is empty, weighed cards go back first so the base pick has cards to choose
		// from.
		if (cardsOnDeck.Count == 0) {
			foreach (MM_Card card in cardsInWeigh) {
				cardsOnDeck.Add (card);
			}
			cardsInWeigh.Clear ();
		}
		return base.GetSortedCardByWeight ();
	}

	/// <summary>
	/// Moves every weighed card back to the deck, restarts at slot 1 and clears the scale graphics.
	/// </summary>
	private void ResetWeightAnimation(){
		foreach (MM_Card card in cardsInWeigh) {
			cardsOnDeck.Add (card);
		}
		cardsInWeigh.Clear ();
		emptyCardPointer = 1;
		weightAnimation.ResetCards ();
	}
	#endregion
	#region  Drag Functions
	private void DisableDragOnShelfCards(){
		foreach (DraggingCard card in allCardsInShelf) {
			// The card being dragged keeps its drag enabled.
			if (!card.isTheMovingCard) {
				card.isDragDisabled = true;
			}
		}
	}

	private void EnableDragOnShelfCards(){
		foreach (DraggingCard card in allCardsInShelf) {
			card.isDragDisabled = false;
		}
	}
	#endregion
	#region Pausing Functions
	protected override void OnTimerUp(){
		// A drag still in progress when time runs out is ended and the shelf unlocked before the
		// base class handles the timer.
		if (isDragging) {
			DraggingCard card = cardDragged.GetComponent<DraggingCard> ();
			card.ForceEndDrag ();
			isDragging = false;
			cardDragged = null;
			EnableDragOnShelfCards ();
		}
		base.OnTimerUp ();
	}

	public override void PauseGame ()
	{
		if (!gameIsRunning) {
			return;
		}

		// Same clean-up as OnTimerUp, so no card is left held during the pause.
		if (isDragging) {
			DraggingCard card = cardDragged.GetComponent<DraggingCard> ();
			card.ForceEndDrag ();
			isDragging = false;
			cardDragged = null;
			EnableDragOnShelfCards ();
		}
		base.PauseGame ();
	}
	#endregion
	#region Button Functions
	protected override void OnReplayGame(){
		AudioManager.Main.PlayNewSound (clickSnd, false, false, null);
		// Replay reloads this game's scene with the reloading flag set.
		GameManager.Instance.isReloading = true;
		WindowManager.ChangeScene (WindowManager.GameScenes.game2);
	}
	#endregion
}
