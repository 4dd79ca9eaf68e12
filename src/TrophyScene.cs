using UnityEngine;

/// <summary>
/// Trophy screen: one row per review with the user's best score for it.
/// </summary>
public class TrophyScene : MonoBehaviour
{
	public TrophyCell[] trophyCells;
	
	public AudioClip clickSnd;
	
	void Start()
	{
		UserData currentUser = Singleton<UserDataManager>.Instance.currentUser;
		
		// Review numbers count from 1; trophies holds the best score of each review in order.
		for(int i=0; i<trophyCells.Length; i++)
		{
			trophyCells[i].InitTrophyCell(i+1, currentUser.trophies[i]);
		}
	}
	
	public void BackToLevel()
	{
		AudioManager.Main.PlayNewSound(clickSnd);
		WindowManager.ChangeScene(WindowManager.GameScenes.levelselection);
	}
}
