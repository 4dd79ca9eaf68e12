/*
 * End-of-review popup that shows the score and happy or sad feedback, and stores the best score
 * for each review in the user's trophy list. It then picks a badge tier from the game settings.
 * reviewId, taken from the stage name, selects the trophy slot, the title and the badge sprite
 * name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ReviewEndPopup : GameEndPopup {

	public Image badge;
	public Text scoreText;

	public Text titleText;

	public void UpdateReviewDisplay(int score, string reviewStageName, List<Sprite> achievements) {
		scoreText.text = score.ToString();
		if (score == 0) {
			congratsTxt.text = "Try again!";
			AudioManager.Main.PlayNewSound(loose);
			charRenderer.sprite = sad;
		} else {
			congratsTxt.text = "Great job!";
			AudioManager.Main.PlayNewSound(clear);
			charRenderer.sprite = happy;
		}
		//Parse reviewId
		int reviewId = 0;
		//final
		if (reviewStageName.ToLower().IndexOf("final") > -1) {
			// "final" is matched without regard to case and is checked first, so a final stage
			// whose name ends in a digit still maps to 4; otherwise the last digit gives 1–3.
			reviewId = 4;
		} else 
		//r1
		if (reviewStageName.EndsWith("1")) {
			reviewId = 1;
		} else 
		//r2
		if (reviewStageName.EndsWith("2")) {
			reviewId = 2;
		} else 
		//r3
		if (reviewStageName.EndsWith("3")) {
			reviewId = 3;
		} 
		// There is one best score per review, at index reviewId - 1; e.g. "Review 2" uses
		// trophies[1], and only a higher score replaces it.
		List<int> trophies = Singleton<UserDataManager>.Instance.currentUser.trophies;
		if (score > trophies[reviewId - 1]) {
			trophies[reviewId - 1] = score;
		}
		if (reviewId == 4) {
			titleText.text = "FINAL REVIEW\nCOMPLETE";
		} else {
			titleText.text = "REVIEW " + reviewId + "\nCOMPLETE";
		}

		NotificationCenter.DefaultCenter.AddObserver(this, "OnPopupTap");
		Appear();

		//achievements
		base.AddAchievements(achievements);

		string badgeSpriteName = "badge_" + reviewId + "_";
		// Tiers are checked from highest to lowest, so stage 2 with a score that meets tier 3 but
		// not tier 4 loads badge_2_3. A score below tier 1 turns the badge off and loads nothing.
		if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER4]) {
			badgeSpriteName += "4";
		} else if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER3]) {
			badgeSpriteName += "3";
		} else if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER2]) {
			badgeSpriteName += "2";
		} else if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER1]) {
			badgeSpriteName += "1";
		} else {
			badge.sprite = null;
			badge.gameObject.SetActive(false);
			return;
		}
		AssetLoadingManager.LoadSpriteFromCommon(badgeSpriteName, OnSpriteLoad);
	}

	void OnSpriteLoad(Sprite spr) {
		badge.sprite = spr;
	}
}
