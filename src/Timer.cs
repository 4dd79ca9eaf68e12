/*
 * Countdown gauge. Update adds to the elapsed time only while the timer runs and no refill is
 * playing, and turns it into a liquid level from 0 to 100. DeductTime clamps the level at zero,
 * pauses the timer, posts the configured notification, and pulses the gauge below the low
 * threshold. AddLiquid winds elapsed time back with a 1.5-second tween whose updates go through
 * DeductTime, then pops the gauge. Subclasses override UpdateDisplay and can change the threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	
	public Image liquid;
	
	public string timerUpNotificationName;
	public bool changeColorOnLow = false;
	public AudioClip refillSnd;

	/// <summary>
	/// Percent of time left, 100 when full; e.g. 30 s total with 12 s elapsed gives 60.
	/// </summary>
	protected float liquidLevel;
	
	bool isPulsing = false;
	bool tweening = false;
	
	float totalTime;
	bool timerStarted = false;
	float elapsedTime;

	public float scaleValue = 1.3f;
	public float pulseTime = 0.4f;
	
	public Color lowLevelColor = Color.red;
	protected int kPercentageLowThreshold = 30;
	
	// Use this for initialization
	void Start () {
		InitialiseTimerGUI(30);
	}
	
	/// <summary>
	/// Resets to full and stopped; the level falls only after StartTimer is called.
	/// </summary>
	public void InitialiseTimerGUI(float newTotalTime) {
		totalTime = newTotalTime;
		timerStarted = false;
		liquidLevel = 100;
		elapsedTime = 0.0f;
		
		UpdateDisplay();
	}
	
	public void StartTimer() {
		if(timerStarted) return;

		timerStarted = true;
	}
	
	public void PauseTimer() {
		timerStarted = false;
	}
	
	void Update() {
		if(!timerStarted || tweening) return;
		elapsedTime += Time.deltaTime;
		liquidLevel = (((totalTime - elapsedTime)/totalTime) * 100);

		DeductTime();
	}
	
	public void AddLiquid(int moreLiquid) {
		AudioManager.Main.PlayNewSound(refillSnd);
		// moreLiquid is the number of seconds taken off the elapsed time, floored at 0 so the
		// level never goes above 100.
		float newElapsedTime = elapsedTime - moreLiquid;
		if(newElapsedTime < 0) newElapsedTime = 0;
		
		// Stops Update from adding time while the tween sets elapsedTime.
		tweening = true;
		// An earlier refill still running is stopped, so only one tween drives elapsedTime.
		iTween.StopByName(gameObject, "refillTween");
		iTween.ValueTo (gameObject, iTween.Hash (
			"name", "refillTween",
			"from", elapsedTime,
			"to", newElapsedTime, 		
			"time", 1.5f,
			"oncompletetarget", gameObject,
			"oncomplete", "TweenCompleteCallBack",
			"onupdatetarget",  gameObject,
			"onupdate", "TweenOnUpdateCallBack"));
	}
	
	void TweenOnUpdateCallBack(float newValue) {
		elapsedTime = newValue;
		liquidLevel = (((totalTime - elapsedTime)/totalTime) * 100);
		
		DeductTime();
	}
	
	void TweenCompleteCallBack() {
		tweening = false;
		Pop();
	}

	private void DeductTime() {
		if(liquidLevel <= 0)	{
			liquidLevel = 0;//Stop $#@!$ing going negative on $#@!$ing float $#@!$.
			PauseTimer();
			NotificationCenter.DefaultCenter.PostNotification(this, timerUpNotificationName);
		}
		UpdateDisplay();
		
		// Pulsing starts below the threshold and stops only once the level rises above it, so a
		// level exactly at the threshold changes nothing.
		if(liquidLevel < kPercentageLowThreshold) {
			StartPulsing();
		}
		if(liquidLevel > kPercentageLowThreshold &&  isPulsing) {
			StopPulsing();
		}
	}
	
	/// <summary>
	/// Reads the displayed fill, so the result follows the last UpdateDisplay and not the live
	/// elapsed time.
	/// </summary>
	public bool HasHalfTimeLeft(){
		return (liquid.fillAmount >= 0.5f);
	}
	
	protected virtual void UpdateDisplay() {
		liquid.fillAmount = liquidLevel/100;
	}
	
	void StartPulsing() {
		if(isPulsing) return;
		
		if(changeColorOnLow)
			liquid.color = lowLevelColor;
		
		isPulsing = true;
		
		gameObject.transform.localScale = Vector3.one;
		// Ping-pongs between 1 and scaleValue until StopPulsing stops the tween by its name.
		iTween.ScaleTo(gameObject, iTween.Hash("name", "scaleTween", "x", scaleValue, "y", scaleValue, "time", 0.25, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}
	
	void StopPulsing() {
		if(changeColorOnLow)
			liquid.color = Color.white;
		
		iTween.StopByName(gameObject, "scaleTween");
		
		isPulsing = false;
		
		gameObject.transform.localScale = Vector3.one;
	}
	
	void Pop() {
		iTween.ScaleTo(gameObject, iTween.Hash("x", scaleValue, "y", scaleValue, "easeType", iTween.EaseType.easeInOutCubic, "time", 0.3, "onComplete", "ScaleBack", "onCompleteTarget", gameObject)); 
	}
	
	void ScaleBack() {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "easeType", "easeOutBack", "time", 0.3)); 
	}
}
