/*
 * Timer with a 25% low threshold that also shows a running score. Whenever points are added the
 * score counts up in five steps over 0.8 seconds, and the remaining liquid can be turned into a
 * bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundTimer : Timer {

	public Text scoreText;
	public int currentScore = 0;
	
	int destinationScore = 0;
	int baseScore = 0;
	int scoreInc = 0;
	
	// Use this for initialization
	void Start () {
		kPercentageLowThreshold = 25;
		InitialiseTimerGUI(30);
		
		UpdateScore(0);
	}
	
	public void UpdateScore(int newScore) {
		AnimateScore(newScore);
	}
	
	protected override void UpdateDisplay() {
		liquid.fillAmount = liquidLevel/100;
		scoreText.text = currentScore.ToString();
	}

	/// <summary>
	/// newScore is added to currentScore; e.g. adding 50 to 100 sets the destination to 150 and the
	/// step to 10, so the display shows 110 to 140 and then 150 on completion, which also covers
	/// any remainder lost in the integer division.
	/// </summary>
	void AnimateScore(int newScore) {
		destinationScore = currentScore + newScore; 
		baseScore = currentScore;
		scoreInc = (int)(newScore / 5.0f);
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0,
			"to", 1, 		
			"time", 0.8f,
			"oncompletetarget", gameObject,
			"oncomplete", "AnimScoreComplete",
			"onupdatetarget",  gameObject,
			"onupdate", "AnimScoreUpdate"));
	}

	void AnimScoreUpdate(float newValue) {
		if (newValue < 0.2) {
			currentScore = baseScore + scoreInc;
		} else if (newValue < 0.4) {
			currentScore = baseScore + 2*scoreInc;
		} else if (newValue < 0.6) { 
			currentScore = baseScore + 3*scoreInc;
		} else if (newValue < 0.8) {
			currentScore = baseScore + 4*scoreInc;
		}
		scoreText.text = currentScore.ToString();
	}

	void AnimScoreComplete() {
		currentScore = destinationScore;
		scoreText.text = currentScore.ToString();
	}
	
	/// <summary>
	/// Bonus by remaining fill: above 75% gives 140, 50–75 gives 70, 25–49 gives 40, and anything
	/// lower gives 20.
	/// </summary>
	public int PercentageBasedScore() {
		int thisLiquid = (int)(liquid.fillAmount * 100.0f);
		if (thisLiquid > 75) {
			return 140; 
		}
		if (thisLiquid >= 50) {
			return 70;
		}
		if (thisLiquid >= 25) {
			return 40;
		}
		
		return 20;
	}
}
