/*
 * Row that shows a unit name, with a lock overlay turned on or off by the locked flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeLine : MonoBehaviour {

	public GameObject lockGo;
	public Text unitText;

	public void InitialiseLine(string unitName, bool locked) {
		unitText.text = unitName;
		lockGo.SetActive(locked);
	}
}
