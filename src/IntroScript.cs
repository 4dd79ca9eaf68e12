/*
 * Plays the title intro. It instantiates the animation object held by GameManager.Instance under
 * the canvas, fills its images through asynchronous sprite loads, and sets frame triggers on the
 * GAF clip. The triggers start the music, reveal the title, hand and enter button, and finally
 * hide skip and pulse the enter button. Skip jumps straight to that end state with alternate
 * music. Enter plays a splash, then after 0.5 s saves user data and opens level selection.
 */
using UnityEngine;
using UnityEngine.UI;
using GAF;
using GAF.Core;
using GAF.Assets;

public class IntroScript : MonoBehaviour {
	private GameObject introAnimObj;
	private Image hand;
	public Image book;
	private Image title;
	private GAFMovieClip clip;
	public Button skipButton;
	private Button enterButton;
	private GameObject enterSplash;
	public AudioSource aSource;
	public uint musicStartFrame;

	public AudioClip clickSnd;
	public AudioClip splashSnd;
	public AudioClip altMusic;
	public RectTransform canvas;
	public float scaleValue = 1.1f;
	/// <summary>
	/// Set by Enter so further taps during the 0.5 s wait are ignored.
	/// </summary>
	private bool sceneDone = false;

	#region Setup
	void Awake(){
		// Hidden until ParseIntro has set up the clip, which shows it again at the end.
		skipButton.gameObject.SetActive (false);
		ParseIntro ();
	}
	private void ParseIntro(){
		introAnimObj = Instantiate<GameObject> (GameManager.Instance.introAnimObj);
		introAnimObj.transform.SetParent (canvas, false);

		IntroAnim introAnim = introAnimObj.GetComponent<IntroAnim>();
		hand = introAnim.hand;
		title = introAnim.title;
		clip = introAnim.clip;
		enterButton = introAnim.enterButton;
		enterSplash = introAnim.enterSplash;

		AssetLoadingManager.LoadSpriteAsset ("P_Arm_01", OnArmLoad);
		AssetLoadingManager.LoadSpriteAsset("logo", OnTitleLoad);
		AssetLoadingManager.LoadSpriteFromMain("BOOKCOVER", OnBookLoad);

		enterSplash.SetActive (false);
		enterButton.onClick.AddListener (Enter);

		hand.gameObject.SetActive (false);
		title.gameObject.SetActive (false);
		enterButton.gameObject.SetActive (false);

		// Triggers by frame: title at 326, hand at 397, enter at 471, skip hidden at 545; the
		// music frame comes from the inspector.
		clip.addTrigger(MusicCallBack, musicStartFrame);
		clip.addTrigger(TitleCallBack, 326);
		clip.addTrigger(HandCallBack, 397);
		clip.addTrigger (SkipCallBack, 545);
		clip.addTrigger (EnterCallBack, 471);

		skipButton.gameObject.SetActive (true);

		// The shared reference is cleared once this scene has its own copy.
		GameManager.Instance.introAnimObj = null;
	}

	private void OnArmLoad(Sprite spr){
		hand.sprite = spr;
	}
	private void OnTitleLoad(Sprite spr){
		title.sprite = spr;
	}
	private void OnBookLoad(Sprite spr){
		book.gameObject.SetActive(true);
		book.sprite = spr;
	}

	void Start(){
		book.gameObject.SetActive (false);
	}

	#endregion

	#region Animation Callbacks
	private void MusicCallBack(GAFBaseClip bClip){
		aSource.Play ();
	}

	private void TitleCallBack(GAFBaseClip bClip){
		title.gameObject.SetActive (true);
	}

	private void HandCallBack(GAFBaseClip bClip){
		hand.gameObject.SetActive (true);
	}

	private void EnterCallBack(GAFBaseClip bClip){
		enterButton.gameObject.SetActive (true);
	}

	private void SkipCallBack(GAFBaseClip bClip){
		skipButton.gameObject.SetActive (false);
		StartPulsing ();
	}

	#endregion

	#region Button Functions
	public void skip(){
		title.gameObject.SetActive (true);
		hand.gameObject.SetActive (true);
		enterButton.gameObject.SetActive (true);

		AudioManager.Main.PlayNewSound (clickSnd, false, false, null);
		// Frame 550 is past every trigger, so skip applies their results itself: title, hand and
		// enter shown, and music switched to altMusic.
		clip.gotoAndStop (550);
		skipButton.gameObject.SetActive (false);
		aSource.Stop ();
		aSource.clip = altMusic;
		aSource.Play ();

		StartPulsing ();
	}
	private void StartPulsing(){
		// Scales the enter button back and forth toward scaleValue, 1.1 by default, in 0.25 s
		// steps.
		iTween.ScaleTo(enterButton.gameObject, iTween.Hash("x", scaleValue, "y", scaleValue, "time", 0.25, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
	}
	public void Enter(){
		if (sceneDone) {
			return;
		}

		// The pulse is stopped before the scale is fixed at 0.3.
		iTween.Stop (enterButton.gameObject);
		enterButton.gameObject.transform.localScale = Vector3.one * 0.3f;

		AudioManager.Main.PlayNewSound (splashSnd, false, false, null);
		sceneDone = true;
		enterSplash.SetActive (true);
		Invoke ("LoadHome", 0.5f);
	}

	public void LoadHome(){
		UserDataManager.SaveUserData ();
		WindowManager.ChangeScene (WindowManager.GameScenes.levelselection);
	}
	#endregion

	/// <summary>
	/// Erases saved user data and reloads the scene at build index 0.
	/// </summary>
	public void DeleteUser(){
		UserDataManager.DeleteUserData ();
		Application.LoadLevel(0);
	}
}
