/*
 * Plays tagged frame ranges on a GAF movie clip and manages five card slots drawn on its objects.
 * playTaggedAnimation looks up a tag's start and end frames and registers frame triggers for
 * sounds and for GoIdle at the end frame. GoIdle posts an animation-end notification unless
 * idling, stops the clip, and after a short random pause restarts idle. animStage selects both the
 * idle pose and the groan sound, and ResetCards returns it to 0. The card methods swap textures
 * and alpha on paired face and base objects.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;
using GAF.Assets;
using GAF.Objects;

public class WeightAnimation : MonoBehaviour
{
	public GAFMovieClip clip;
	
	public GAFObject card1Obj;
	public GAFObject card2Obj;
	public GAFObject card3Obj;
	public GAFObject card4Obj;
	public GAFObject card5Obj;
	
	public GAFObject card1BaseObj;
	public GAFObject card2BaseObj;
	public GAFObject card3BaseObj;
	public GAFObject card4BaseObj;
	public GAFObject card5BaseObj;
	
	public Sprite cardBrokenFrame;
	public Sprite cardFrame;
	
	/// <summary>
	/// Maps each tag to a frame range, where x is the first frame and y the last; both are cast to
	/// uint frame numbers.
	/// </summary>
	public NamedAnimation[] animNames;
	
	public AudioClip[] audioArray;
	

	/// <summary>
	/// Offsets added to an animation's start frame to place the groan and discard sound triggers.
	/// </summary>
	public uint groanFrame;
	public uint discardFrame;
	
	public string animEndEventToDispatch;
	public string namedAnimPlaying;
	
	/// <summary>
	/// At 0, idle plays as a loop. Higher values freeze idle on the last frame of "add"+animStage
	/// and pick audioArray[animStage] as the groan.
	/// </summary>
	public int animStage = 0;
	
	/// <summary>
	/// True while idle is current, which stops GoIdle from posting an end notification.
	/// </summary>
	bool idleing = false;
	
	Color alphaZero;
	Color alphaOne;
	
	/// <summary>
	/// Reused for every notification and cleared before the next one, so listeners should copy the
	/// anim value rather than keep the table.
	/// </summary>
	System.Collections.Hashtable data = new System.Collections.Hashtable(1);
	
	
	void Awake()
	{
		// Both colours start from card1's material colour so that only alpha differs between them.
		alphaZero = alphaOne = card1Obj.currentMaterial.color;
		alphaZero.a = 0f;
		alphaOne.a = 1f;
	}
	void Start ()
	{
		playTaggedAnimation("idle");
		
		
		
	}

	public void playTaggedAnimation(string anim)
	{
		// Cancels any pending WaitAndResume so that it cannot replace the animation requested now.
		StopAllCoroutines();
		// Triggers of an animation still running are cleared before the new one is set up.
		clip.removeAllTriggers();
		
		Vector2 animFrames = new Vector2();
		
		
		if(anim == "idle") {
			
			idleing = true;
			// For a nonzero stage, idle is a still frame. With animStage 3, the clip stops at the
			// end frame of "add3" and returns before GoIdle is scheduled, so no end trigger fires.
			if(animStage == 0) {
				animFrames = GetAnimFrames(anim);
			} else {
				animFrames = GetAnimFrames("add"+animStage);
				namedAnimPlaying = anim+animStage;
				
				clip.gotoAndStop((uint)animFrames.y);
				return;
			}
		} else {
			idleing = false;
			animFrames = GetAnimFrames(anim);
			
			// add5 gets an extra discard sound. Every non-idle animation gets a groan at start
			// plus groanFrame, so a start of 120 with groanFrame 15 fires at frame 135.
			if(anim == "add5"){
				
				clip.addTrigger(PlayDiscard, (uint)animFrames.x+discardFrame);
				clip.addTrigger(PlayGroan, (uint)animFrames.x+groanFrame);
				

			} else {
				clip.addTrigger(PlayGroan, (uint)animFrames.x+groanFrame);
			}
			
		}
		

		namedAnimPlaying = anim;
		
		// Stage-0 idle also reaches here, so idle repeats through GoIdle and WaitAndResume.
		clip.gotoAndPlay( (uint)animFrames.x);
		// GoIdle runs at the end frame and clears the triggers, so each call's triggers fire once.
		clip.addTrigger(GoIdle, (uint)animFrames.y);
	}
	

	
	void PlayDiscard(GAFInternal.Core.GAFBaseClip bClip)
	{
		// Index 5 is the discard sound, so audioArray needs at least six entries whenever add5
		// plays.
		AudioManager.Main.PlayNewSound(audioArray[5],false);
	}
	void PlayGroan(GAFInternal.Core.GAFBaseClip bClip)
	{
		// animStage is read when the trigger fires, not when it was registered.
		AudioManager.Main.PlayNewSound(audioArray[animStage],false);
	}
	/// <summary>
	/// Indexes animNames directly, so an out-of-range Id throws.
	/// </summary>
	Vector2 GetAnimFrames(int Id)
	{
		return animNames[Id].animFrames;
	}
	/// <summary>
	/// Returns the first matching entry; an unknown tag gives frames (0,0) rather than an error.
	/// </summary>
	Vector2 GetAnimFrames(string tag)
	{
		Vector2 animFrames = new Vector2();
		for(int i = 0; i < animNames.Length; i++) {
			if(animNames[i].animTag.Equals(tag)) {
				animFrames = animNames[i].animFrames;
				break;
			}
		}
		return animFrames;
	}
	void GoIdle(GAFInternal.Core.GAFBaseClip bClip)
	{
		
		if(!idleing) {
			DispatchAnimEnd();
		}
		
		
		clip.stop();
		
		clip.removeAllTriggers();
		// Waits a random 0.1 to 0.5 seconds before idle restarts; any playTaggedAnimation call in
		// the meantime cancels the wait.
		StartCoroutine(WaitAndResume());

	}
	
	IEnumerator WaitAndResume()
	{
		yield return new WaitForSeconds(Random.Range(0.1f,0.5f));
		playTaggedAnimation("idle");
	}
	
	void DispatchAnimEnd()
	{
				
		data.Clear();
		data.Add("anim",namedAnimPlaying);
		// The name is already stored in data, so listeners still receive it after the field is
		// cleared.
		namedAnimPlaying = string.Empty;
		NotificationCenter.Notification note = new NotificationCenter.Notification(this,animEndEventToDispatch,data);
		NotificationCenter.DefaultCenter.PostNotification(note);
		
	}
	
	/// <summary>
	/// For ids 1 to 5, sets the face texture and gives the base the normal frame at full alpha, but
	/// leaves the face's alpha unchanged. Any other id changes nothing.
	/// </summary>
	public void SetCard(int cardId, Sprite spr)
	{
		switch(cardId) {
			
		case 1:
			card1Obj.currentMaterial.mainTexture = spr.texture;
			card1BaseObj.currentMaterial.color = alphaOne;
			card1BaseObj.currentMaterial.mainTexture = cardFrame.texture;
			break;
		case 2:
			card2Obj.currentMaterial.mainTexture = spr.texture;
			card2BaseObj.currentMaterial.color = alphaOne;
			card2BaseObj.currentMaterial.mainTexture = cardFrame.texture;
			break;
			
		case 3:
			card3Obj.currentMaterial.mainTexture = spr.texture;
			card3BaseObj.currentMaterial.color = alphaOne;
			card3BaseObj.currentMaterial.mainTexture = cardFrame.texture;
			break;
		
		case 4:
			card4Obj.currentMaterial.mainTexture = spr.texture;
			card4BaseObj.currentMaterial.color = alphaOne;
			card4BaseObj.currentMaterial.mainTexture = cardFrame.texture;
			break;
		
		case 5:
			
			card5Obj.currentMaterial.mainTexture = spr.texture;
			card5BaseObj.currentMaterial.color = alphaOne;
			card5BaseObj.currentMaterial.mainTexture = cardFrame.texture;
			break;
			
		}
		
		
		// All ten objects are reloaded, not only the slot that changed.
		card1Obj.reload();
		card2Obj.reload();
		card3Obj.reload();
		card4Obj.reload();
		card5Obj.reload();
		
		card1BaseObj.reload();
		card2BaseObj.reload();
		card3BaseObj.reload();
		card4BaseObj.reload();
		card5BaseObj.reload();
		
		
	}
 
	/// <summary>
	/// Zero alpha hides every face and base. animStage goes back to 0, so the next idle plays as a
	/// loop.
	/// </summary>
	public void ResetCards()
	{
		card1Obj.currentMaterial.color = alphaZero;
		card1BaseObj.currentMaterial.color = alphaZero;
		
		card2Obj.currentMaterial.color = alphaZero;
		card2BaseObj.currentMaterial.color = alphaZero;
		
		card3Obj.currentMaterial.color = alphaZero;
		card3BaseObj.currentMaterial.color = alphaZero;
		
		
		card4Obj.currentMaterial.color = alphaZero;
		card4BaseObj.currentMaterial.color = alphaZero;
		
		card5Obj.currentMaterial.color = alphaZero;
		card5BaseObj.currentMaterial.color = alphaZero;
		
		
		
		animStage = 0;
	}
	
	/// <summary>
	/// Makes face and base opaque and restores the normal frame, which also undoes ShowBrokenCard's
	/// texture.
	/// </summary>
	public void ShowCard(int cardId)
	{
		switch(cardId) {
			
			case 1:
				card1Obj.currentMaterial.color = alphaOne;
				card1BaseObj.currentMaterial.color = alphaOne;
				card1BaseObj.currentMaterial.mainTexture = cardFrame.texture;
				break;
			case 2:
				card2Obj.currentMaterial.color = alphaOne;
				card2BaseObj.currentMaterial.color = alphaOne;
			card2BaseObj.currentMaterial.mainTexture = cardFrame.texture;
				break;
				
			case 3:
				card3Obj.currentMaterial.color = alphaOne;
				card3BaseObj.currentMaterial.color = alphaOne;
			card3BaseObj.currentMaterial.mainTexture = cardFrame.texture;
				break;
			
			case 4:
				card4Obj.currentMaterial.color = alphaOne;
				card4BaseObj.currentMaterial.color = alphaOne;
			card4BaseObj.currentMaterial.mainTexture = cardFrame.texture;
				break;
			
			case 5:
				card5Obj.currentMaterial.color = alphaOne;
				card5BaseObj.currentMaterial.color = alphaOne;
			card5BaseObj.currentMaterial.mainTexture = cardFrame.texture;
				break;
			
		}			
	}
	/// <summary>
	/// Only the base changes: it becomes opaque with the broken frame, and the face keeps its
	/// state.
	/// </summary>
	public void ShowBrokenCard(int cardId)
	{
		switch(cardId) {
			
			case 1:
				
				card1BaseObj.currentMaterial.color = alphaOne;
				card1BaseObj.currentMaterial.mainTexture = cardBrokenFrame.texture;
				break;
			case 2:
				
				card2BaseObj.currentMaterial.color = alphaOne;
				card2BaseObj.currentMaterial.mainTexture = cardBrokenFrame.texture;
				break;
				
			case 3:
				
				card3BaseObj.currentMaterial.color = alphaOne;
				card3BaseObj.currentMaterial.mainTexture = cardBrokenFrame.texture;
				break;
			
			case 4:
				
				card4BaseObj.currentMaterial.color = alphaOne;
				card4BaseObj.currentMaterial.mainTexture = cardBrokenFrame.texture;
				break;
			
			case 5:
				
				card5BaseObj.currentMaterial.color = alphaOne;
				card5BaseObj.currentMaterial.mainTexture = cardBrokenFrame.texture;
				break;
			
		}			
	}
	/// <summary>
	/// Hides the base only while it still shows the broken frame, so a base restored by ShowCard or
	/// SetCard stays visible.
	/// </summary>
	public void HideBrokenCard(int cardId)
	{
		switch(cardId) {
			
			case 1:
			if(card1BaseObj.currentMaterial.mainTexture.Equals(cardBrokenFrame.texture)) {
				card1BaseObj.currentMaterial.color = alphaZero;
			}
				break;
			case 2:
			if(card2BaseObj.currentMaterial.mainTexture.Equals(cardBrokenFrame.texture)) {
				card2BaseObj.currentMaterial.color = alphaZero;
			}
				break;
				
			case 3:
			if(card3BaseObj.currentMaterial.mainTexture.Equals(cardBrokenFrame.texture)) {
				card3BaseObj.currentMaterial.color = alphaZero;
			}
				break;
			
			case 4:
			if(card4BaseObj.currentMaterial.mainTexture.Equals(cardBrokenFrame.texture)) {
				card4BaseObj.currentMaterial.color = alphaZero;
			}
				break;
			
			case 5:
			if(card5BaseObj.currentMaterial.mainTexture.Equals(cardBrokenFrame.texture)) {
				card5BaseObj.currentMaterial.color = alphaZero;
			}
				break;
			
		}			
	}
	
	public void ChangeCSF(int newCsf)
	{
		clip.settings.csf = newCsf;
	}
	
	/// <summary>
	/// Serializable so that the animNames array of tag and frame pairs can be edited in the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public struct NamedAnimation
	{
		public string animTag;
		public Vector2 animFrames;
	}
	
}
