/*
 * Score gauge that shows current/target and one of four base sprites chosen by the fill fraction,
 * and posts a configured notification when the target is reached. AddScore and UpdateScore both
 * clamp to the target. A change of sprite tier makes the gauge pop. ForceDisplay shows any pair of
 * numbers without touching the stored score or popping.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {	

	public Image baseRenderer;
	public Sprite level1;
	public Sprite level2;
	public Sprite level3;
	public Sprite level4;
	public Text currentScoreTxt;
	public Text targetScoreTxt;

	public float targetScore;
	public float currentScore;

	public string scoreAchieveNotificationName;

	/// <summary>
	/// Set while a pop is running so that a second tier change does not start another scale
	/// animation; StopTween clears it after ScaleBack.
	/// </summary>
	bool tweening = false;
	public float scaleSize = 1.5f;
	public float tweenTime = 1.0f;
	
	void Start () {

	}
	
	public void InitialiseScoreGUI(int newTarget) {
		currentScore = 0;
		targetScore = newTarget;
		
		UpdateDisplay();
	}
	
	public void AddScore(int moreScore) {
		
		currentScore += moreScore;
		
		// Reaching or passing the target clamps and notifies.
		if(currentScore >= targetScore) {
			currentScore = targetScore;
			// Posted again on every later call while the score stays at the target.
			NotificationCenter.DefaultCenter.PostNotification(this, scoreAchieveNotificationName);
		}
		
		UpdateDisplay();
	}

	public void UpdateScore(int newScore) {
		currentScore = newScore;
		
		// As in AddScore, reaching or passing the target clamps and notifies.
		if(currentScore >= targetScore) {
			currentScore = targetScore;
			NotificationCenter.DefaultCenter.PostNotification(this, scoreAchieveNotificationName);
		}
		
		UpdateDisplay();
	}
	
	public void ForceDisplay(int tmpScore, int tmpTarget) {
		currentScoreTxt.text = tmpScore.ToString();
		targetScoreTxt.text = "/" + tmpTarget.ToString();
		
		// Multiplying by 1.0f first forces float division; e.g. 3 of 4 gives 0.75 and level3, not
		// 0.
		float percentageFilled = 1.0f * tmpScore / tmpTarget;
		
		if(percentageFilled < 0.25f) {
			baseRenderer.sprite = level1;
		} else if (percentageFilled < 0.66f) { 
			baseRenderer.sprite = level2;
		} else if (percentageFilled < 1.0f) { 
			baseRenderer.sprite = level3;
		} else if (percentageFilled >= 1.0f) { 
			baseRenderer.sprite = level4;
		}
	}

	void UpdateDisplay() {
		currentScoreTxt.text = currentScore.ToString();
		targetScoreTxt.text = "/" + targetScore.ToString();
		
		// Thresholds 0.25, 0.66 and 1.0 divide the fill among the four sprites; e.g. 5 of 10 is
		// 0.5, which gives level2.
		float percentageFilled = currentScore/targetScore;
		
		if(percentageFilled < 0.25f) {
			// Pops only when the shown sprite is about to change. This compares against the
			// current sprite, so baseRenderer must already have one.
			if(!baseRenderer.sprite.Equals(level1)) {
				Pop();
			}
			baseRenderer.sprite = level1;
		} else if (percentageFilled < 0.66f) { 
			if(!baseRenderer.sprite.Equals(level2)) {
				Pop();
			}
			baseRenderer.sprite = level2;
		} else if (percentageFilled < 1.0f) { 
			if(!baseRenderer.sprite.Equals(level3)) {
				Pop();
			}
			baseRenderer.sprite = level3;
		} else if (percentageFilled >= 1.0f) { 
			if(!baseRenderer.sprite.Equals(level4)) {
				Pop();
			}
			baseRenderer.sprite = level4;
		}
	}
	
	void Pop() {
		if(tweening) return;
		tweening = true;
		
		// The gauge grows for half of tweenTime, and ScaleBack shrinks it back to 1 during the
		// other half.
		iTween.ScaleTo(gameObject, iTween.Hash("x", scaleSize, "y", scaleSize, "easeType", iTween.EaseType.easeInOutCubic, "time", tweenTime/2.0f, "onComplete", "ScaleBack", "onCompleteTarget", gameObject)); 
	}
	
	void ScaleBack() {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "easeType", "easeOutBack", "time", tweenTime/2.0f, "onComplete", "StopTween", "onCompleteTarget", gameObject)); 
	}
	
	void StopTween() {
		tweening = false;
	}
}
