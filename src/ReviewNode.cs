/*
 * Map node for a review stage: it sets unitType to 4 and colours both its stage title and its unit
 * text by state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewNode : UnitNode {
	public Text stageText;
	
	public void InitReview(int unit_id, string reviewTitle, UnitStates state) {
		unitType = 4;
		unitId = unit_id;
		currentState = state;
		stageText.text = reviewTitle;

		UpdateState();
	}
	
	/// <summary>
	/// Unlocked reviews take stateColors[2] instead of the base class's 1+unitType.
	/// </summary>
	protected override void UpdateState() {
		if (currentState == UnitStates.completed) {
			unitStateImg.color = stateColors[1];
			stageText.color = Color.black;
			unitText.color = Color.black;
			FillPipe();
		} else if (currentState == UnitStates.locked) {
			unitStateImg.color = stateColors[0];
		} else if (currentState == UnitStates.unlocked) {
			unitStateImg.color = stateColors[2];
			stageText.color = Color.black;
			unitText.color = Color.black;
			FillPipe();
		}
	}
}
