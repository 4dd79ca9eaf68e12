using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Achievement item shown on the end popups; innerImage holds the achievement's sprite.
/// </summary>
public class AchievementImage : MonoBehaviour {
	public Image innerImage;
}
