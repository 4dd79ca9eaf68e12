/*
 * Shows the end of a level: score against target, a win or lose message, face and sound, and a row
 * of achievement images, then scales the popup in. Its button handlers pass the player's choice on
 * as notifications (OnBackToMap with a won or loose name, OnNextGame, OnReplayGame), each ignored
 * while WindowManager disables popup interaction. UpdateDisplay also registers for OnPopupTap,
 * which plays a giggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameEndPopup : MonoBehaviour {

	public Text congratsTxt;
	public Score scorePrefab;
	public Button nextButton;
	bool levelWon;

	public Image charRenderer;
	public Sprite happy;
	public Sprite sad;
	public AudioClip giggle;
	public AudioClip win;
	public AudioClip loose;
	public AudioClip clear;

	public GameObject achievementHolder;
	public GameObject achievementItem;

	public GameObject stageCompleteTitleGo;

	public void UpdateDisplay(int score, int target, List<Sprite> achievements, bool stageClear = false){
		scorePrefab.ForceDisplay (score, target);
		// A score equal to the target counts as a win; a loss hides the next button, a win leaves
		// it as it was.
		if (score < target) {
			congratsTxt.text = "Try again!";
			nextButton.gameObject.SetActive (false);
			AudioManager.Main.PlayNewSound (loose);
			charRenderer.sprite = sad;

			// On a lost stage-clear call the stage-complete title is hidden.
			if (stageClear) {
				stageCompleteTitleGo.SetActive (false);
			}
		} else {
			congratsTxt.text = "Great job!";
            
			if (stageClear) {
				AudioManager.Main.PlayNewSound (clear);
			} else {
				AudioManager.Main.PlayNewSound (win);
			}

			// Only set here, so after a loss it stays false and BackToMap sends the loose name.
			levelWon = true;
			charRenderer.sprite = happy;
		}

		NotificationCenter.DefaultCenter.AddObserver (this, "OnPopupTap");
		Appear();

		AddAchievements (achievements);
	}

	protected void AddAchievements(List<Sprite> achievements){
		if (achievements.Count == 0) {
			achievementHolder.SetActive (false);
			return;
		}

		achievementHolder.SetActive (true);

		// Create Achievement Items
		for (int x = 0; x < achievements.Count; x++) {
			GameObject tmpGo = GameObject.Instantiate (achievementItem);
			// Passing false keeps the item's local layout values under the holder instead of its
			// world position.
			tmpGo.transform.SetParent (achievementHolder.transform, false);

			AchievementImage tmpAI = tmpGo.GetComponentInChildren <AchievementImage> ();		
			tmpAI.innerImage.sprite = achievements [x];
		}
	}

	protected void Appear(){
		// Starts at a tenth of full size so the easeOutBack tween grows it with a slight
		// overshoot.
		gameObject.transform.localScale = Vector3.one * 0.1f;
		iTween.ScaleTo (gameObject, iTween.Hash ("x", 1, "y", 1, "easeType", "easeOutBack", "time", 0.5f));
	}

	protected void OnPopupTap(){

		if (!WindowManager.Instance.gamePopupInteractionEnabled) {
			return;
		}

		AudioManager.Main.PlayNewSound (giggle);
	}

	public void BackToMap(){

		if (!WindowManager.Instance.gamePopupInteractionEnabled) {
			return;
		}

		Hashtable table = new Hashtable(1);
		// The receiver reads the outcome under the key name.
		if(levelWon){
			table.Add("name", "won");
		}else{
			table.Add("name", "loose");
		}

		NotificationCenter.DefaultCenter.PostNotification(this,"OnBackToMap", table);
	}

	public void Next(){

		if (!WindowManager.Instance.gamePopupInteractionEnabled) {
			return;
		}

		NotificationCenter.DefaultCenter.PostNotification(this,"OnNextGame");
	}

	public void Reload(){

		if (!WindowManager.Instance.gamePopupInteractionEnabled) {
			return;
		}

		NotificationCenter.DefaultCenter.PostNotification (this,"OnReplayGame");
	}
}
