using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row showing one review's best score with up to four trophies lit by score tier.
/// </summary>
public class TrophyCell : MonoBehaviour {
	public Text stageText;
	public Text scoreText;
	public Sprite[] trophies; // 0: grey, others are coloured
	public Image[] trophyImages;

	public void InitTrophyCell(int reviewId, int reviewScore) {
		// Review ids 4 and above are labelled as the final review.
		if (reviewId < 4) {
			stageText.text = "Review " + reviewId;
		} else {
			stageText.text = "Final review";
		}
		UpdateTrophies(reviewScore);
	}

	void UpdateTrophies(int score) {
		// Assigns trophies[i] to each image, so trophies needs at least as many sprites as
		// trophyImages.
		for (int i = 0; i < trophyImages.Length; i++) {
			trophyImages[i].sprite = trophies[i];
		}
		scoreText.text = score.ToString();

		//trophy 1
		// Each tier met clears that image's material; unmet tiers keep the one set in the scene.
		if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER1]) {
			trophyImages[0].material = null;
		}
		
		//trophy 2
		if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER2]) {
			trophyImages[1].material = null;
		}
		
		
		//trophy 3
		if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER3]) {
			trophyImages[2].material = null;
		}
		
		//trophy 4
		if (score >= (int)Singleton<GameManager>.Instance.settings[GameManager.REVIEW_SCORE_TIER4]) {
			trophyImages[3].material = null;
		}
	}
}
