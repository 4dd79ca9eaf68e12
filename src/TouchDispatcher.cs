/*
 * Turns mouse events on this object into NotificationCenter posts whose names are set per object.
 * Each of down, up and drag is posted only when its track flag is on.
 */
using UnityEngine;
using System.Collections;
/*
Tap detection for any GUIElement in the scene
*/
public class TouchDispatcher : MonoBehaviour {

	public bool trackTapDown;
	public bool trackTapUp = true;
	public bool trackTapDrag;

	public string touchDownEventToDispatch;
	public string touchUpEventToDispatch;
	public string touchDragEventToDispatch;


	public string dataParam;    // sample

	public bool affectedByPause = true;

	private void OnMouseDown () {
		if (!trackTapDown)
			return;

		NotificationCenter.DefaultCenter.PostNotification(this, touchDownEventToDispatch);
	}


	public void OnMouseUp () {
		if (!trackTapUp)
			return;

		// Releases are dropped during a pause unless affectedByPause is false.
		if (affectedByPause && Singleton<GameManager>.Instance.isPaused)
			return;

		// A non-empty dataParam is sent under the key "name", which OnBackToMap reads.
		if (dataParam.Length>0) { 
			Hashtable userInfo = new Hashtable(1);
			userInfo.Add("name", dataParam);
			NotificationCenter.Notification note = new NotificationCenter.Notification(this, touchUpEventToDispatch, userInfo);
			NotificationCenter.DefaultCenter.PostNotification(note);
		} else {
			NotificationCenter.DefaultCenter.PostNotification(this, touchUpEventToDispatch);
		}
	}

	private void OnMouseDrag () {
		if (!trackTapDrag)
			return;

		NotificationCenter.DefaultCenter.PostNotification(this, touchDragEventToDispatch);
	}
}
