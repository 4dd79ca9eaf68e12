/*
 * Runs a tap-the-spoken-card round. InitScene hides the platforms, shows any tutorial alert that
 * is due, and creates 3 to 5 distinct characters based on difficulty. SceneIntro then tweens the
 * platforms in, and the end of platform 0's tween calls StartGame, which leads to InitGame and
 * StartQuestions. Each question speaks a random on-screen card and waits for a tap notification.
 * The resulting animation's end event, handled in OnCharacterAnimEnd, replaces that card and asks
 * again. While gameIsRunning is false, each step is stored in MethodToCall instead of running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SingleTapGame : BaseGame
{
	public GameObject[] platforms;
	public float girderTweenTime = 1f;
	public RectTransform canvas;

	
	private int displayNum;
	private int consecutiveHit;
	/// <summary>
	/// Resting local x of each platform, captured in InitScene before PresentGirders moves them
	/// off-screen; sized for the five platforms PresentGirders indexes.
	/// </summary>
	private float[] girderDestinations = new float[5];
	private MM_AnimatedCharacter[] characters;
	private int charNum;
	private MM_AnimatedCharacter tappedChar;
	
	
	private static Dictionary<string, int> bb;
	
	// Use this for initialization
	protected override void InitScene()
	{
		GameObject currentObj;
		
		// Records each platform's local x as its slide-in target, then hides the platform until
		// PresentGirders reveals it.
		for (int i = 0; i < platforms.Length; i ++)
		{
			currentObj = platforms[i];
			girderDestinations[i] = currentObj.transform.localPosition.x;
			currentObj.SetActive(false);
		}
		
		currentObj = platforms[0];
		// Platform 0 grows from zero scale instead of sliding in.
		currentObj.transform.localScale = Vector3.zero;
		
		
		// check tutorialalert
		if (currentUser.tutorialStatus[1] == 0)
		{
			// first time game 2
			needToShowTut = true;
			tutorialRenderer.sprite = tutorialAlerts[1];
			disablerOverlay.SetActive(true);
			tutorialRenderer.gameObject.SetActive(true);

		}
		else if (currentUser.tutorialStatus[0] == 0 && Singleton<GameManager>.Instance.selectedDifficulty > 1)
		{
			// not first time, but first time hard level
			needToShowTut = true;
			tutorialRenderer.sprite = tutorialAlerts[0];
			disablerOverlay.SetActive(true);
			tutorialRenderer.gameObject.SetActive(true);
			
		}
		else
		{
			disablerOverlay.SetActive(false);
			tutorialRenderer.gameObject.SetActive(false);
		}
		
		// Sets the number of characters and cards on screen: 3 by default, 4 at difficulty 2, 5 at
		// difficulty 3. It must be set before AddCharacters sizes its array from it.
		displayNum = 3;
		if (currentDifficulty == 2)
		{
			displayNum = 4;
		}
		
		if (currentDifficulty == 3)
		{
			displayNum = 5;
		}
		
		scoreScript.InitialiseScoreGUI(currentGoal);
		
		// adding characters
		AddCharacters();


		base.InitScene();
	}
	
	protected override void SceneIntro()
	{
		base.SceneIntro();
		
		PresentGirders();

		levelAlertOverlay.SetActive(true);
		
		iTween.ScaleTo(levelAlertOverlay, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", girderTweenTime));
	}
		
	private void StartGame()
	{
		levelAlertOverlay.SetActive(false);

		InitGame();
	}
	
	protected override void InitGame()
	{
		base.InitGame();
		consecutiveHit = 0;
		score = 0;

		StartQuestions();
	}
				
	protected override void AskQuestion()
	{
		// Deferred: stored in MethodToCall so the question is asked when play resumes.
		if (!gameIsRunning)
		{
			MethodToCall = AskQuestion;
			return;
		}
		
		// Once the goal is won, the timer-up path ends the round instead of asking again.
		if (gameWon)
		{
			OnTimerUp();
			return;
		}
		
		Debug.Log("ask");
		// ask next question at a random index
		int rand = UnityEngine.Random.Range(0,displayNum);
		
		currentCard = cardsOnScreen[rand];
		
		// play a sound
		speakerScript.Say(currentCard.key);
		
		MethodToCall = null;
		Singleton<WindowManager>.Instance.DefaultInteractionState();
	}
	
	private void OnCharacterTap(NotificationCenter.Notification note)
	{
		// Taps are ignored while interaction is off. Disabling it at once stops a second tap from
		// landing before the animation ends.
		if (!Singleton<WindowManager>.Instance.gameInteractionEnabled)
		{
			return;
		}
		Debug.Log("tap char");
		Singleton<WindowManager>.Instance.DisableInteractionState();
		
		tappedChar = note.sender.gameObject.GetComponent<MM_AnimatedCharacter>();
		// The tap is correct only if it hits the character that StartQuestions or ReplaceAndAsk
		// gave the current card.
		if (currentCard.characterHoldingThis.Equals(tappedChar))
		{
			OnCorrectAnswer();
		}
		else
		{
			OnWrongAnswer();
		}
	}
	
	private void OnCharacterAnimEnd(NotificationCenter.Notification note)
	{
		
		Hashtable info = note.data;
		string animName = (string)info["anim"];
		Debug.Log(animName + " just ended!");
		// Chain of animation ends: correct leads to ReplaceAndAsk; wrong makes the holder of the
		// right card whistle; whistle leads to ReplaceAndAsk.
		switch (animName)
		{
		case "correct":
			if (!gameIsRunning)
			{
				MethodToCall = ReplaceAndAsk;
				return;
			}
			ReplaceAndAsk();
			break;
		case "wrong":
			if (!gameIsRunning)
			{
				MethodToCall = Whistle;
				return;
			}
			currentCard.characterHoldingThis.playTaggedAnimation("whistle");
			break;
		case "whistle":
			if (!gameIsRunning)
			{
				MethodToCall = ReplaceAndAsk;
				return;
			}
			ReplaceAndAsk();
			break;
		}
	}
	
	protected override void OnCorrectAnswer()
	{
		if (!gameIsRunning)
		{
			MethodToCall = OnCorrectAnswer;
			return;
		}
		
		consecutiveHit++;
		// The bonus meter is used only from difficulty 2 up, as is the timer in StartQuestions.
		if (currentDifficulty > 1)
		{
			bonusScript.AddLiquid(kBonusHitValue);
		}
		
		score += currentCard.value;
		scoreScript.UpdateScore(score);
		
		// play tap animation
		currentCard.characterHoldingThis.playTaggedAnimation("correct");
		currentCard.correctTimes++;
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
		
		if (currentDifficulty > 1)
		{
			bonusScript.RemoveBonusStreak();
		}
		
		// The wrong animation plays on the character that was tapped, not on the one holding the
		// card.
		tappedChar.playTaggedAnimation("wrong");
	}
	
	private void PresentGirders()
	{
		GameObject currentObj;
		
		currentObj = platforms[0];
		currentObj.SetActive(true);
		// Only this tween has an onComplete, so StartGame runs after 0.4 s delay plus
		// girderTweenTime, which is 1.4 s with the default.
		iTween.ScaleTo(currentObj, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", girderTweenTime, 
		                                       "delay", 0.4, "onComplete", "StartGame", "onCompleteTarget", gameObject));
		
		currentObj = platforms[1];
		currentObj.SetActive(true);
		Vector3 newPos = currentObj.transform.localPosition;
		float screenWidth = Screen.width;
		// Platforms 1 and 3 start Screen.width to the left and 2 and 4 to the right, then slide
		// back to their stored x. Their staggered delays are 0, 0.1, 0.3 and 0.2 s.
		newPos.x -= screenWidth;
		currentObj.transform.localPosition = newPos;
		iTween.MoveTo(currentObj, iTween.Hash("x", girderDestinations[1], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime));
		
		currentObj = platforms[2];
		currentObj.SetActive(true);
		newPos = currentObj.transform.localPosition;
		newPos.x += screenWidth;
		currentObj.transform.localPosition = newPos;
		iTween.MoveTo(currentObj, iTween.Hash("x", girderDestinations[2], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.1));
		
		currentObj = platforms[3];
		currentObj.SetActive(true);
		newPos = currentObj.transform.localPosition;
		newPos.x -= screenWidth;
		currentObj.transform.localPosition = newPos;
		iTween.MoveTo(currentObj, iTween.Hash("x", girderDestinations[3], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.3));
		
		currentObj = platforms[4];
		currentObj.SetActive(true);
		newPos = currentObj.transform.localPosition;
		newPos.x += screenWidth;
		currentObj.transform.localPosition = newPos;
		iTween.MoveTo(currentObj, iTween.Hash("x", girderDestinations[4], "islocal", true, "easeType", "easeOutBack", "time", girderTweenTime, "delay", 0.2));
	}
	
	private void AddCharacters()
	{
		List<GameObject> charPool = new List<GameObject>();
		// Draws from the first five GameManager characters. Removing each drawn index keeps the
		// displayNum picks distinct.
		for (int i = 0; i < 5; i++)
		{
			charPool.Add(Singleton<GameManager>.Instance.AllCharacters[i]);
		}
		
		characters = new MM_AnimatedCharacter[displayNum];
		charNum = 0;
		for (int i = 0; i < displayNum; i++)
		{
			int j = UnityEngine.Random.Range(0,charPool.Count);
			InitCharacter(charPool[j]);
			charPool.RemoveAt(j);
		}
		
		// Subscribes this object to the tap and animation-end notifications handled by the methods
		// of those names.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCharacterTap");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCharacterAnimEnd");

	}
	
	private void InitCharacter(GameObject gO)
	{
		GameObject newChar = Instantiate(gO);
		newChar.transform.SetParent(canvas, false);
		MM_AnimatedCharacter newAnimChar = newChar.GetComponent<MM_AnimatedCharacter>();
		// charNum is the next free slot; StartQuestions waits until it reaches displayNum.
		characters.SetValue(newAnimChar, charNum);
		newChar.SetActive(false);
		charNum++;
	}
	
	private void StartQuestions()
	{
		// Retries every 0.5 s via Invoke until every character has been created.
		if (charNum == displayNum)
		{
			for (int i = 0; i < displayNum; i++)
			{
				MM_Card nextCard = GetSortedCardByWeight();
				characters[i].gameObject.SetActive(true);
				
				// A card with a sprite shows it; otherwise the character sets up its card from the
				// sound name.
				if (nextCard.cardSprite != null)
				{
					characters[i].SetCardTexture(nextCard.cardSprite);
				}
				else
				{
					characters[i].InitialiseCard(nextCard.keySoundName);
				}
				
				nextCard.characterHoldingThis = characters[i];
			}

			
			if (currentDifficulty > 1)
			{
				timerScript.StartTimer();
			}
			
			// Set before AskQuestion so that call runs instead of deferring itself.
			gameIsRunning = true;
			
			AskQuestion();
		}
		else
		{
			Invoke("StartQuestions", 0.5f);
		}
	}
	
	private void ReplaceAndAsk()
	{
		MM_AnimatedCharacter theChar = currentCard.characterHoldingThis;
		// The answered card goes back to the deck before the next draw. The same character then
		// holds the new card, so the characters on screen never change.
		cardsOnScreen.Remove(currentCard);
		cardsOnDeck.Add(currentCard);
		MM_Card nextCard = GetSortedCardByWeight();
		
		if (nextCard.cardSprite != null)
		{
			theChar.SetCardTexture(nextCard.cardSprite);
		}
		else
		{
			theChar.InitialiseCard(nextCard.keySoundName);
		}
		nextCard.characterHoldingThis = theChar;
		
		AskQuestion();
	}
	
	private void Whistle()
	{
		currentCard.characterHoldingThis.playTaggedAnimation("whistle");
	}
	
	protected override void OnTutorialTap()
	{
		// Clears whichever alert InitScene showed, tested with the same conditions in the same
		// order.
		if (currentUser.tutorialStatus[1] == 0)
		{
			currentUser.tutorialStatus[1] = 1;
		}
		else if (currentUser.tutorialStatus[0] == 0 && Singleton<GameManager>.Instance.selectedDifficulty > 1)
		{
			currentUser.tutorialStatus[0] = 1;
		}
		base.OnTutorialTap();
	}
	
	protected override void OnReplayGame()
	{
		AudioManager.Main.PlayNewSound(clickSnd, false, false, null);
		
		Singleton<GameManager>.Instance.isReloading = true;
		// Replay reloads the game1 scene with isReloading set on the GameManager.
		WindowManager.ChangeScene(WindowManager.GameScenes.game1);
		
	}
}
