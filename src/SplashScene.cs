using UnityEngine;

/// <summary>
/// The start: loads the book's data and the intro animation, then the saved user (or a new one on
/// first use), and moves on to the intro.
/// </summary>
public class SplashScene : MonoBehaviour
{
	public string bundleName;
	
	DataParser parser = new DataParser();
	
	// the four text assets and the intro animation
	int assetsToLoad = 5;
	
	void Start()
	{
		AssetLoadingManager.InitManager(bundleName, Singleton<GameManager>.Instance.artQuality, OnInitComplete);
	}
	
	void OnInitComplete()
	{
		AssetLoadingManager.LoadTextAsset("settings", OnSettingsLoad);
		AssetLoadingManager.LoadTextAsset("levels", OnLevelsLoad);
		AssetLoadingManager.LoadTextAsset("achievements", OnAchievementsLoad);
		AssetLoadingManager.LoadTextAsset("specialwords", OnSpecialWordsLoad);
		AssetLoadingManager.LoadPrefabVariantAsset("IntroAnim", OnIntroAnimLoad);
	}
	
	void OnSettingsLoad(TextAsset tA)
	{
		parser.ParseSettings(tA);
		AssetLoaded("settings");
	}
	
	void OnLevelsLoad(TextAsset tA)
	{
		parser.ParseLevelData(tA);
		AssetLoaded("levels");
	}
	
	void OnAchievementsLoad(TextAsset tA)
	{
		parser.ParseAchievements(tA);
		AssetLoaded("achievements");
	}
	
	void OnSpecialWordsLoad(TextAsset tA)
	{
		parser.ParseSpecialWords(tA);
		AssetLoaded("specialwords");
	}
	
	void OnIntroAnimLoad(GameObject gO)
	{
		Singleton<GameManager>.Instance.introAnimObj = gO;
		AssetLoaded("IntroAnim");
	}
	
	void AssetLoaded(string assetName)
	{
		Debug.Log("Loaded " + assetName);
		assetsToLoad--;
		if(assetsToLoad == 0)
		{
			string bookId = (string)Singleton<GameManager>.Instance.settings[GameManager.BOOKID];
			UserDataManager.LoadUserData(bookId, OnUserLoad, OnFirstUse);
		}
	}
	
	void OnFirstUse()
	{
		GameManager gM = Singleton<GameManager>.Instance;
		// the first row of the level data is the header
		UserDataManager.CreateNewUserData((string)gM.settings[GameManager.BOOKID], gM.levelData.Length-1, gM.achievements.Count);
		OnUserLoad();
	}
	
	void OnUserLoad()
	{
		WindowManager.ChangeScene(WindowManager.GameScenes.intro);
	}
}
