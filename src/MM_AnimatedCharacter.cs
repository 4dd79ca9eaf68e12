/*
 * Plays named frame ranges of a GAF clip, loops idle animations with short random pauses, and
 * posts a notification when a non-idle animation ends. Each animNames entry maps a tag to a start
 * frame (x) and end frame (y); playTaggedAnimation jumps to the start and sets a trigger at the
 * end calling GoIdle. GoIdle stops the clip, posts the end event when the finished animation was
 * not idle, and after 0 to 0.4 seconds starts an idle. Some tags add sound triggers at offsets
 * from the start frame, or play a flip sound and change whether the card picture is hidden.
 */
using UnityEngine;
using System.Collections;





public class MM_AnimatedCharacter : MonoBehaviour {
	


	/// <summary>
	/// animFrames.x is the start frame and animFrames.y the frame where GoIdle fires.
	/// </summary>
	[System.Serializable]
	public struct NamedAnimation {
		public string animTag;
		public Vector2 animFrames;
	}

	public GAF.Core.GAFMovieClip clip;

	public NamedAnimation[] animNames;

	public uint cheerFrame;

	public bool has2Cheers;
	public uint cheerFrame2;

	public uint cryFrame;
	public uint whistleFrame;

	public bool picIsHidden;

	public MM_Card cardHeld;

	public GAF.Objects.GAFObject picObj;

	public AudioClip[] audioArray;

	public string animEndEventToDispatch;

	public string namedAnimPlaying;

	bool idleing= false;

	System.Collections.Hashtable data = new System.Collections.Hashtable(1);

	void Start () {
		playTaggedAnimation ("idle");
	}

	public void InitialiseCard(string cardName){
		AssetLoadingManager.LoadSpriteAsset(cardName , SetCardTexture);
	}

	public void SetCardTexture(Sprite spr){

		if (picObj.currentMaterial == null) {
			Debug.Log ("null material");
			return;
		}

		if (spr == null) {
			Debug.Log ("null sprite");
			return;
		}
		picObj.currentMaterial.color = Color.white;
		picObj.currentMaterial.mainTexture = spr.texture;
		picObj.reload ();
	}

    public void playTaggedAnimation (string anim) {
		// Stops a pending WaitAndResume so it cannot replace this animation with an idle.
		StopAllCoroutines ();
		// Triggers of an animation still running are cleared before the new one is set up.
		clip.removeAllTriggers ();
		bool noSound = false;
		// Plays the flipoff frames and hides the picture, but without the flip sound.
		if (anim.Equals ("silentflipoff")) {
			anim = "flipoff";
			noSound = true;
		}

		Vector2 framesToPlay = new Vector2 ();

		if(anim == "idle"){
			idleing = true;
			// The integer Range excludes its upper bound, giving 0 or 1, or 2 or 3 with the
			// picture hidden; idles are chosen by position in animNames, not by tag.
			int idleRand = Random.Range (0,2);
			if(picIsHidden){
				idleRand+=2;
			}

			framesToPlay = GetAnimFrames (idleRand);
		}else{
			idleing = false;
			framesToPlay = GetAnimFrames (anim);
			if(anim.Equals("flipon")){
				PlayFlip ();
				picIsHidden=false;
			}else if(anim.Equals("flipoff")){
				if (!noSound) {
					PlayFlip ();
				}
				picIsHidden = true;
			}else if(anim.Equals("correct")){
				// Offsets count from the start frame, e.g. start 40 with cheerFrame 12 plays the
				// cheer at frame 52.
				clip.addTrigger (PlayCheer, (uint)framesToPlay.x + cheerFrame);
				if(has2Cheers){
					clip.addTrigger (PlayCheer, (uint)framesToPlay.x + cheerFrame2);
				}
			}else if(anim.Equals("wrong")){
				clip.addTrigger (PlayCry, (uint)framesToPlay.x + cryFrame);
			}else if(anim.Equals("whistle")){
				clip.addTrigger (PlayWhistle, (uint)framesToPlay.x + whistleFrame);
			}

		}
		namedAnimPlaying = anim;

		clip.gotoAndPlay ((uint)framesToPlay.x);
		clip.addTrigger (GoIdle, (uint)framesToPlay.y);
    }

	void PlayFlip(){
		// audioArray is read by position: 0 flip, 1 cheer, 2 cry, 3 whistle.
		AudioManager.Main.PlayNewSound(audioArray[0]);
	}

	void PlayCheer(GAFInternal.Core.GAFBaseClip bClip){
		AudioManager.Main.PlayNewSound(audioArray[1]);
	}

	void PlayCry(GAFInternal.Core.GAFBaseClip bClip){
		AudioManager.Main.PlayNewSound(audioArray[2]);
	}

	void PlayWhistle(GAFInternal.Core.GAFBaseClip bClip){
		AudioManager.Main.PlayNewSound(audioArray[3]);
	}


	Vector2 GetAnimFrames(int Id){

		return animNames[Id].animFrames;
	}

	Vector2 GetAnimFrames(string tag){

		// A tag with no match returns the zero vector.
		Vector2 framesToPlay = new Vector2 ();

		for(int i = 0; i < animNames.Length; i ++){
			if(animNames[i].animTag.Equals(tag)){
				framesToPlay = animNames[i].animFrames;
				break;
			}
		}
		return framesToPlay;
	}

	void GoIdle(GAFInternal.Core.GAFBaseClip bClip){
		if (!idleing) {
			DispatchAnimEnd ();
		}
		//remove all listeners
		clip.stop ();
		clip.removeAllTriggers ();

		StartCoroutine (WaitAndResume ());
	}

	IEnumerator WaitAndResume(){
		yield return new WaitForSeconds (Random.Range(0.0f,0.4f));
		playTaggedAnimation ("idle");
	}

	void DispatchAnimEnd(){
		// One table is reused, so it is cleared first; anim carries the tag that ended, then
		// namedAnimPlaying is emptied.
		data.Clear ();
		data.Add ("anim", namedAnimPlaying);
		namedAnimPlaying = string.Empty;
		NotificationCenter.Notification evt = new NotificationCenter.Notification(this, animEndEventToDispatch,data);

		NotificationCenter.DefaultCenter.PostNotification(evt);
	}

	public void ChangeCSF(int newCsf){
		clip.settings.csf = newCsf;
		clip.reload ();
	}


}
