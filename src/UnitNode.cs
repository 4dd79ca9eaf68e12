/*
 * Map node for a unit. It stores the id, type and state, colours the node by state, and fills the
 * pipe from the previous node unless the unit is locked. Non-review units also show a handle
 * sprite that depends on whether the unit is completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitNode : MonoBehaviour {
	public enum UnitStates {
		locked = 0,
		unlocked,
		completed
	}
	
	public Image unitStateImg;
	public Text unitText;
	public Image handleImg;
	public Sprite[] handles;
	public int unitId;
	public int unitType;
	public int nextUnitType;
	
	public bool isReview = false;
	/// <summary>
	/// Index 0 is locked, 1 is completed, and 1+unitType is unlocked, so the array needs more than
	/// unitType+1 entries.
	/// </summary>
	public Color32[] stateColors;
	public Image prevPipeImg;
	public Sprite filledPipe;
	public UnitStates currentState;
	
	public void InitUnit(string displayText, int id, int type, UnitStates state, bool review = false) {
		unitId = id;
		unitType = type;
		currentState = state;
		isReview = review;
		
		unitText.text = displayText;
		
		UpdateState();
		if (!isReview) {
			UpdateHandle();
		}
	}
	
	protected void FillPipe() {
		// prevPipeImg may be null, in which case nothing is filled.
		if (prevPipeImg != null) {
			prevPipeImg.sprite = filledPipe;
		}
	}
	
	protected virtual void UpdateState() {
		if(currentState == UnitStates.completed) {
			unitStateImg.color = stateColors[1];
			unitText.color = Color.black;
			FillPipe();
		} else if(currentState == UnitStates.locked) {
			unitStateImg.color = stateColors[0];
		}else if(currentState == UnitStates.unlocked) {
			unitStateImg.color = stateColors[1+unitType];
			unitText.color = Color.black;
			FillPipe();
		}
	}
	
	private void UpdateHandle() {
		if (currentState == UnitStates.completed) {
			handleImg.sprite = handles[1];
		} else {
			handleImg.sprite = handles[0];
		}
	}
}
