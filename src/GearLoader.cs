using UnityEngine;

public class GearLoader : MonoBehaviour {
	public GameObject gear;

	private Vector3 rotateSpeed = new Vector3(0.0f,0.0f,-0.5f);

	// Update is called once per frame
	void Update () {
		// Turns by -0.5 degrees on z each frame, so speed follows frame rate: 30 degrees a second
		// at 60 fps.
		gear.transform.Rotate (rotateSpeed);
	}
}
