/*
 * Builds the practice list: a header line for each unit or chapter row in the GameManager level
 * data, and for unlocked rows a grid of word cards. The three prefabs load through callbacks; the
 * card callback schedules InitScrollArea a second later, which also needs the line and grid
 * prefabs set by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeScene : MonoBehaviour
{
	public GameObject contentArea;
	
	public AudioClip clickSnd;
	
	GameObject linePrefab;
	GameObject cardPrefab;
	GameObject gridHolderPrefab;
	
	string[] levelData;
	
	float newWidth;
	
	UserData currentUser;
	
	void Awake()
	{
		AssetLoadingManager.LoadPrefabAsset("PracticeLine", OnPracticeLineLoad);
		AssetLoadingManager.LoadPrefabAsset("GridHolder", OnGridLoad);
		AssetLoadingManager.LoadPrefabAsset("PracticeCard", OnPracticeCardLoad);
	}
	
	void OnPracticeCardLoad(GameObject gO)
	{
		levelData = Singleton<GameManager>.Instance.levelData;
		cardPrefab = gO;
		
		// Nothing else here orders InitScrollArea after the line and grid callbacks, so the
		// one-second delay is all that keeps linePrefab and gridHolderPrefab from being null.
		Invoke("InitScrollArea", 1);
	}
	
	void OnPracticeLineLoad(GameObject gO)
	{
		linePrefab = gO;	
	}
	
	void OnGridLoad(GameObject gO)
	{
		gridHolderPrefab = gO;
	}
	
	void Start()
	{
		currentUser = Singleton<UserDataManager>.Instance.currentUser;
		
		if(currentUser.isMusicEnabled)
		{	
			Camera.main.GetComponent<AudioSource>().Play();
		}
	}
	
	public void BackToLevel()
	{
		AudioManager.Main.PlayNewSound(clickSnd);
		WindowManager.ChangeScene(WindowManager.GameScenes.levelselection);	
	}
	
	void InitScrollArea()
	{
		int count = levelData.Length;
		
		bool isLocked=false;
		
		// Row 0 is skipped; rows beyond currentUnit are locked and get only their header line.
		for(int l=0; l<count-1; l++)
		{
			string dataString = levelData[l+1];
			string[] itemsA = dataString.Split(","[0]);
			
			if(itemsA[1].IndexOf("Unit")>=0 || itemsA[1].IndexOf("Chapter")>=0)
			{
				// The last comma field holds the row's words separated by semicolons.
				string allWordsString = itemsA[itemsA.Length-1];
				string[] words = allWordsString.Split(";"[0]);
				
				if(l+1<=currentUser.currentUnit)
				{
					isLocked = false;	
				}
				else
				{
					isLocked = true;	
				}
				
				GameObject newLine = Instantiate(linePrefab);
				PracticeLine line = newLine.GetComponent<PracticeLine>();
				line.InitialiseLine(itemsA[1], isLocked);
				newLine.transform.SetParent(contentArea.transform, false);	
				
				if(!isLocked)
				{
					GameObject itemHolder = Instantiate(gridHolderPrefab);
					GridLayoutGroup grid = itemHolder.GetComponent<GridLayoutGroup>();			
					itemHolder.transform.SetParent(contentArea.transform, false);
					
					for(int w=0; w<words.Length; w++)
					{
						GameObject newItem = Instantiate(cardPrefab);
						PracticeCard practice = newItem.GetComponent<PracticeCard>();
					    string currentValue = words[w];
						string imageName = currentValue;
						string spellLetter = currentValue;
						
						string soundLetter = currentValue;
						
						
						// The last word loses its final character, e.g. a field "cat;dogX" gives
						// cards "cat" and "dog"; the trimmed word is also the lookup key below.
						if(w==words.Length-1)
						{
							string newString = imageName.Substring(0, imageName.Length - 1);
							imageName = newString;
							spellLetter = newString;
							soundLetter = newString;
						}
	
						// A special word swaps in its own sound and spelling; the image name stays
						// as the raw word.
						SpecialWord special = Singleton<GameManager>.Instance.FindSpecialWord(imageName);
						if(special != null)
						{
							soundLetter = special.sound;
							spellLetter = special.spell;
						}
						
						practice.InitialiseItemCard(spellLetter, soundLetter, imageName);
						// Parenting with worldPositionStays false lets the grid layout place each
						// card.
						newItem.transform.SetParent(itemHolder.transform, false);
					}
				}
			}
		}
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
