/*
 * Card that shows a word's spelling, loads its picture and sound asynchronously, and plays that
 * sound when tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeCard : MonoBehaviour {
	
	public Image innerCardImage;
	public Text itemNameText;

	AudioClip itemSnd;
	void Start() {

	}

	public void InitialiseItemCard(string itemSpelling, string itemSound, string itemSprite) {
		itemNameText.text = itemSpelling;

		AssetLoadingManager.LoadSoundAsset(itemSound, OnSoundLoad);
		AssetLoadingManager.LoadSpriteAsset(itemSprite, OnSpriteLoad);
	}

	void OnSoundLoad(AudioClip aClip) {
		itemSnd = aClip;
	}

	void OnSpriteLoad(Sprite aSprite) {
		innerCardImage.sprite = aSprite;
	}
	
	public void TapItem() {
		// Taps that come before the sound callback has run are ignored.
		if(itemSnd == null) return;
		AudioManager.Main.PlayNewSound(itemSnd);
	}
}
