using UnityEngine;
/*
Base class represents a card being shown on screen
Can derive to customise for each game
*/
[System.Serializable]
public class MM_Card {

	// weight values
	const int kFirstCorrectPts = 2;
	const int kNextCorrectPts = 1;


	// fields
	public string key;					// needs to make sure key (aka word) is unique in each unit/level

	public int displayedTimes;			// served times, higher weight
	public int correctTimes;			// correct times, higher weight

	public bool isHighPriority;			// can be upvoted manually
	public bool isAnswered;				// has been served correctly

	public Sprite cardSprite;			// one sprite only, can have variants of other media

	public MM_AnimatedCharacter characterHoldingThis;
	public DraggingCard cardHoldingThis;			// holder

	public string keySoundName;			// sound name if the word has special name

	private System.Action CompletionMethod;

	//
	// init key and load corresponding image from folder
	public void InitCard(string newKey, System.Action axn = null) {
		if (axn!=null) {
			CompletionMethod = axn;
		}

		keySoundName = key = newKey;
		displayedTimes = correctTimes = 0;
		isHighPriority = false;
		isAnswered = false;

		SpecialWord sw = Singleton<GameManager>.Instance.FindSpecialWord(key);
		// A special word changes only the sound name. The sprite is still loaded by key.
		if (sw!=null) {
			// set to a prerecord sound name
			keySoundName = sw.sound;
		}

		// do the loading here
		AssetLoadingManager.LoadSpriteAsset(
			key,
			OnSpriteLoad
		);

	}

	// called by load asset
	private void OnSpriteLoad(Sprite aSprite) {
		cardSprite = aSprite;

		if (CompletionMethod!=null) {
			CompletionMethod();
		}

		// A holder that is already set when the sprite arrives is logged as a late load.
		if (characterHoldingThis!=null || cardHoldingThis!=null) {
			Debug.LogError("Late load " + key);
		}

	}

	//
	// lower weight, picked first
	public int weight {
		get {
			if (isHighPriority) {
				// makes high priority cards come first after sorting in list
				return -1;
			} else {
				// Each showing adds 1 and each correct answer adds 3. For example, shown 2 times
				// and correct once gives 1*2 + 3*1 = 5.
				return kNextCorrectPts*displayedTimes + (kFirstCorrectPts+kNextCorrectPts) * correctTimes;
			}
		}
	}

	//value of the card
	public int value {
		get {
			if (isAnswered) {
				// An answered card is worth 1 point and an unanswered one 2.
				return kNextCorrectPts;
			} else {
				return kFirstCorrectPts;
			}
		}
	}


}
