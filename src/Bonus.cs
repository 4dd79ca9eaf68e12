/*
 * Keeps a liquid meter from 0 to 100 and a count of up to three bonuses on the current user, shown
 * as three blob images that turn purple for each bonus held. AddLiquid fills the meter, and each
 * time it reaches 100 a bonus is added; below three bonuses the meter empties, and at three it
 * stays full. UseBonus spends one bonus and RemoveBonusStreak animates the meter empty. Changes
 * that should draw the eye call Pop, a two-step iTween scale up and back whose end runs
 * UpdateDisplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bonus : MonoBehaviour {

	public Sprite blueBlob;
	public Sprite purpleBlob;
	public float scaleSize = 1.2f;
	public float tweenTime = 1.0f;
	public GameObject purpleButton;

	public Image liquid;
	public Image firstBonus;
	public Image secondBonus;
	public Image thirdBonus;

	public AudioClip fillSnd;

	bool tweening;
	int liquidLevel;
	UserData currentUser;

	// Use this for initialization
	void Start () {
		currentUser = UserDataManager.Instance.currentUser;
		InitialiseBonusGUI();
	}

	//Drop the three stars with blob matching the current bonus to reflect the state
	public void InitialiseBonusGUI(){
		liquidLevel = 0;
		// With three bonuses held the meter starts full, the same state AddLiquid leaves at the
		// cap.
		if(currentUser.currentBonus == 3) liquidLevel = 100;

		UpdateDisplay();
	}

	//Use the current bonus, removing a purple star
	public void UseBonus(){
		if(currentUser.currentBonus > 0){
			currentUser.currentBonus --;
		}

		//Always reset the blob when using the bonus
		if(liquidLevel >= 100){
			liquidLevel = 0;
		}

		// Hidden at once; UpdateDisplay, run when Pop's animation ends, shows it again if bonuses
		// remain.
		purpleButton.SetActive(false);

		Pop();
	}

	//Add liquid to the current meter, dropping a purple star when full
	public void AddLiquid(int moreLiquid){
		liquidLevel += moreLiquid;
		if(liquidLevel >= 100){
			// Set here because the full-meter branches leave UpdateDisplay to Pop's end. Example:
			// 90 + 30 = 120 sets 1.2, the bonus goes from 1 to 2, the meter resets to 0 and Pop
			// runs.
			liquid.fillAmount = liquidLevel/100.0f;
			currentUser.currentBonus ++;

			//Always pop when reaching full bonus
			if(currentUser.currentBonus >= 3){
				
				if (currentUser.currentBonus == 3) {
					Pop();
					AudioManager.Main.PlayNewSound(fillSnd);
				}

				currentUser.currentBonus = 3;
				liquidLevel = 100;
			}else{
				AudioManager.Main.PlayNewSound(fillSnd);
				liquidLevel = 0;
				Pop ();
			}
		}else{
			UpdateDisplay();
		}
	}

	public void RemoveBonusStreak() {
		if (liquidLevel <= 0) {
			return;
		}
		// An empty meter skips this; otherwise it shrinks, then ResetLiquid on this object empties
		// it and restores its scale.
		iTween.ScaleTo(liquid.gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "easeType", "easeInBack", "time", tweenTime/2.0f,"onComplete","ResetLiquid","onCompleteTarget",gameObject));
	}

	void ResetLiquid() {
		liquidLevel = 0;
		liquid.fillAmount = liquidLevel / 100.0f;
		liquid.gameObject.transform.localScale = Vector3.one;
	}

	void UpdateDisplay(){
		// All three go blue first so purple marks only bonuses held now, e.g. 2 turns the first
		// and second purple.
		firstBonus.sprite = secondBonus.sprite = thirdBonus.sprite = blueBlob;
		if(currentUser.currentBonus >= 3){
			thirdBonus.sprite = purpleBlob;
		}
		if(currentUser.currentBonus >= 2){
			secondBonus.sprite = purpleBlob;
		}
		if(currentUser.currentBonus >= 1){
			firstBonus.sprite = purpleBlob;
		}
		if(currentUser.currentBonus == 0){
			purpleButton.SetActive(false);
		}else{
			purpleButton.SetActive(true);
		}
		liquid.fillAmount = liquidLevel/100.0f;
	}

	//Grab attention...
	void Pop(){
		// A Pop during a running one refreshes at once instead of restarting; StopTween refreshes
		// again when the running animation ends.
		if (tweening) {
			UpdateDisplay();
			return;
		}
		tweening = true;
		iTween.ScaleTo(gameObject, iTween.Hash("x", scaleSize, "y", scaleSize, "easeType", iTween.EaseType.easeInOutCubic, "time",tweenTime/2.0f,"onComplete","ScaleBack","onCompleteTarget",gameObject));
	}

	void ScaleBack(){
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "easeType", "easeOutBack", "time",tweenTime/2.0f,"onComplete","StopTween","onCompleteTarget",gameObject));
	}

	void StopTween(){
		tweening = false;
		UpdateDisplay();
	}
}
