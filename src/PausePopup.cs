/*
 * Pause menu that shows and toggles the current user's music and sound flags, and on leaving saves
 * user data and posts a notification (back to map, resume or replay) for observers to act on.
 * UpdateDisplay refreshes the toggle sprites and, the first time it runs after being hidden,
 * scales the popup in. Disappear scales it out and deactivates it once the tween ends. Every
 * button handler returns at once unless the window manager allows popup interaction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PausePopup : MonoBehaviour {
	public Image musicButtonImage;
	public Image soundButtonImage;
	public Image musicTextSprite;
	public Image soundTextSprite;

	/// <summary>
	/// Fixed slots: 0/1 are the sound button on/off, 2/3 the music button on/off, and 4/5 the label
	/// on/off shared by both rows, so at least six entries are needed.
	/// </summary>
	public Sprite[] spritesToToggle;
	
	bool appeared = false;
	
	UserData currentUser;
	
	void Start() {
		currentUser = Singleton<UserDataManager>.Instance.currentUser;
	}

	public void UpdateDisplay() {
		// Re-read on every refresh so that the toggles below write to whichever user is current
		// when the popup is shown.
		currentUser = Singleton<UserDataManager>.Instance.currentUser;

		if(currentUser.isSoundEnabled)
		{
			soundButtonImage.sprite = spritesToToggle[0];
			soundTextSprite.sprite = spritesToToggle[4];
		}
		else
		{
			soundButtonImage.sprite = spritesToToggle[1];
			soundTextSprite.sprite = spritesToToggle[5];
		}

		if(currentUser.isMusicEnabled)
		{
			musicButtonImage.sprite = spritesToToggle[2];
			musicTextSprite.sprite = spritesToToggle[4];
		}
		else
		{
			musicButtonImage.sprite = spritesToToggle[3];
			musicTextSprite.sprite = spritesToToggle[5];
		}
		
		// appeared keeps a toggle, which also calls UpdateDisplay, from replaying the scale-in on
		// a popup that is already visible.
		if(!appeared) Appear();
	}
	
	public void ToggleMusic() {
		if(!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;

		currentUser.isMusicEnabled = !currentUser.isMusicEnabled;
		UpdateDisplay();

		// Music plays through the AudioSource on the main camera, so that camera must have one.
		AudioSource asrc = Camera.main.GetComponent<AudioSource>();
		if(currentUser.isMusicEnabled) {
			asrc.Play();
		} else {
			asrc.Pause();
		}
	}
	
	public void ToggleSound() {
		if(!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		
		currentUser.isSoundEnabled = !currentUser.isSoundEnabled;
		UpdateDisplay();
	}
	
	public void BackToMap() {
		if(!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		
		Disappear();
		// The payload has a single "name" entry for observers of OnBackToMap.
		Hashtable userInfo = new Hashtable(1);
		userInfo.Add("name", "none");
		UserDataManager.SaveUserData();
		NotificationCenter.DefaultCenter.PostNotification(this, "OnBackToMap", userInfo);
	}
	
	public void Resume() {
		if(!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		
		Disappear();
		UserDataManager.SaveUserData();
		NotificationCenter.DefaultCenter.PostNotification(this, "OnResumeGame");
	}
	
	public void Reload() {
		if(!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		
		// Unlike Resume and BackToMap, this does not call Disappear, so the popup stays on screen.
		UserDataManager.SaveUserData();
		NotificationCenter.DefaultCenter.PostNotification(this, "OnReplayGame");
	}
	
	void Appear() {
		gameObject.transform.localScale = Vector3.one * 0.1f;
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "easeType", "easeOutBack", "time", 0.5));
		appeared = true;
	}
	
	void Disappear() {
		// When the tween completes, iTween calls Hide on this object, so deactivation waits for
		// the 0.5-second shrink.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.1, "y", 0.1, "easeType", iTween.EaseType.easeInBack, "time", 0.5, "onComplete", "Hide", "onCompleteTarget", gameObject));
		appeared = false;
	}
	
	void Hide() {
		gameObject.SetActive(false);
	}
}
