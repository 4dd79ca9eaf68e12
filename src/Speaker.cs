/*
 * Speaker widget. Say loads a word's sound, after letting a special-word entry replace its sound
 * and spelling, plays it, and cycles the speaker frames once. A tap replays the loaded clip,
 * cycles the frames, holds the last one briefly, and scales in a speech bubble that then shows the
 * spelling. Frame changes are scheduled with Invoke and cancelled at the start of each new word or
 * tap.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speaker : MonoBehaviour {

	public Sprite[] speakerFrames;

	public Text itemText;
	public GameObject textBase;
	public Image speakerRenderer;

	bool tweening = false;
	public float baseTweenTime = 0.5f;
	public float spriteSwitchTime = 0.2f;
	
	string currentWord;
	string currentWordSpelling;
	string currentWordSound;
	AudioClip audioClip;
	
	int changeCount;
	bool tappedDialog;

	Vector3 lScl;
	
	// Use this for initialization
	void Start(){
		lScl = textBase.transform.localScale;
		// Starting scale for the bubble's scale-in; only x is shrunk, and the other axes keep
		// their scene values.
		lScl.x = 0.1f;
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSpeakerTap");
		
		InitialiseSpeakerGUI();
	}
	
	public void InitialiseSpeakerGUI() {
		itemText.text = string.Empty;
		textBase.SetActive(false);
		speakerRenderer.sprite = speakerFrames[0];
	}
	
	void OnSpeakerTap() {
		// Taps before any word has been said are ignored.
		if(string.IsNullOrEmpty(currentWord)) return;
		
		if(!Singleton<WindowManager>.Instance.gameUIInteractionEnabled) return;
		
		CancelInvoke();//Cancel the previous speaker frame switch, & item text delays
		
		InitialiseSpeakerGUI();
		
		AudioManager.Main.PlayNewSound(audioClip);
		
		changeCount = 0;
		tappedDialog = true;
		Invoke("SpriteChange", spriteSwitchTime);
		textBase.transform.localScale = lScl;
		textBase.SetActive(true);
		iTween.ScaleTo(textBase, iTween.Hash("x",1.0f, "easeType", iTween.EaseType.easeOutCubic, "time", baseTweenTime, "onComplete", "StopTween", "onCompleteTarget", gameObject));
	}
	
	void StopTween() {
		itemText.text = currentWordSpelling;
	}
	
	public void Say (string newWord) {
		Debug.Log ("Saying " + newWord);
		CancelInvoke();//Cancel the previous speaker frame switch, & item text delays
		
		InitialiseSpeakerGUI();
		
		// All three start as the raw word; CheckSpecialWords may replace the sound and spelling,
		// while currentWord stays the lookup key.
		currentWordSound = currentWordSpelling = currentWord = newWord;
		CheckSpecialWords();
		
		AssetLoadingManager.LoadSoundAsset(currentWordSound, OnSoundLoad);
		
		changeCount = 0;
		tappedDialog = false;
		Invoke("SpriteChange", spriteSwitchTime);
	}
	
	void SpriteChange() {
		changeCount++;

		// After the last frame, a tap holds that frame for 0.8 s and then reverts to frame 0.
		// Otherwise the index wraps to 0 and the cycle ends, because no further change is
		// scheduled.
		if(changeCount == speakerFrames.Length) {
			if(tappedDialog) {
				Invoke ("RevertSprite", 0.8f);
				changeCount--;
			} else {
				changeCount = 0;
			}
		} else {
			Invoke("SpriteChange", spriteSwitchTime);
		}

		speakerRenderer.sprite = speakerFrames[changeCount];
	}
	
	void RevertSprite() {
		speakerRenderer.sprite = speakerFrames[0];
	}
	
	void OnSoundLoad(AudioClip aClip) {
		audioClip = aClip;
		AudioManager.Main.PlayNewSound(aClip);
	}
	
	void CheckSpecialWords() {
		SpecialWord sp = Singleton<GameManager>.Instance.FindSpecialWord(currentWord);
		if(sp != null) {
			currentWordSound = sp.sound;
			currentWordSpelling = sp.spell;
		}
	}
}
