using UnityEngine;
using UnityEngine.UI;
using GAF.Core;

/// <summary>
/// Parts of the intro animation prefab that IntroScript shows at set frames.
/// </summary>
public class IntroAnim : MonoBehaviour {
	public Image hand;
	public Image title;
	public GAFMovieClip clip;
	public Button enterButton;
	public GameObject enterSplash;
}
