/*
 * Builds the level-selection map for the current user and moves to a game scene when a node is
 * tapped. Awake picks one of three node sequences from the user's book id. InitialiseNodes walks
 * the GameManager level rows to set each node's state, then registers for unit taps. An accepted
 * tap writes unit, type and difficulty into GameManager, slides the transition panel, and LoadGame
 * switches scene when the tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelScene : MonoBehaviour
{
	public UnitNode[] allNodes;
	public UnitNode[] unitNodes;
	public ReviewNode[] reviewNodes;
	public UnitNode[] allNodesSC;
	public UnitNode[] unitNodesSC;
	public ReviewNode[] reviewNodesSC;
	public UnitNode[] allNodesSCWelcome;
	public UnitNode[] unitNodesSCWelcome;
	public ReviewNode[] reviewNodesSCWelcome;
	
	public GameObject smoke;
	public GameObject waterFlow;
	public GameObject waterInside;
	public GameObject transitionOut;
	public Animator smokeAnimator;
	
	public AudioClip levelTapSnd;
	public AudioClip clickSnd;
	
	public SettingsPopup settingsPopup;
	
	public GameObject levelSeqHolderSC;
	public GameObject levelSeqHolderHC;
	public GameObject levelSeqHolderSCWelcome;
	
	public GameObject tapEndHolder;
	
	string[] levelData;
	
	UserData currentUser;
	
	bool useSC,useSCWelcome;
	
	void Awake()
	{
		levelSeqHolderSC.SetActive(false);
		levelSeqHolderHC.SetActive(false);
		levelSeqHolderSCWelcome.SetActive(false);
		
		currentUser = Singleton<UserDataManager>.Instance.currentUser;
		
		// "hc" anywhere in the lower-cased book id takes priority, leaving useSC and useSCWelcome
		// false, so InitialiseNodes falls back to allNodes, unitNodes and reviewNodes.
		if(currentUser.bookId.ToLower().IndexOf("hc")>-1)
		{
			levelSeqHolderHC.SetActive(true);
			tapEndHolder.transform.localPosition = Vector3.zero;
		}
		else
		{
			// Only the exact id "sc1" gets the welcome sequence; any other non-HC id uses the
			// plain SC sequence.
			if(currentUser.bookId.ToLower().Equals("sc1"))
			{
				Debug.Log("This is SC1");
				useSCWelcome = true;
				levelSeqHolderSCWelcome.SetActive(true);	
			}
			else
			{
				useSC = true;
				levelSeqHolderSC.SetActive(true);	
			}
			
			tapEndHolder.transform.localPosition = new Vector3(56, 0, 0);
		}
	}
	
	void Start()
	{
		if(Singleton<GameManager>.Instance.artQuality == "sd")
		{
			smoke.transform.localScale = Vector3.one*2f;
			waterInside.transform.localScale = Vector3.one*2f;
			waterFlow.transform.localScale = Vector3.one*2f;
		}
		
		settingsPopup.gameObject.SetActive(false);
		
		if(currentUser.isMusicEnabled)
		{
			Camera.main.GetComponent<AudioSource>().Play();
		}
		
		// Fires at once and then every 8 seconds, alongside base taps.
		InvokeRepeating("ReleaseSmoke", 0, 8f);
			
		levelData = Singleton<GameManager>.Instance.levelData;
		InitialiseNodes();
		
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBaseTap");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResumeGame");
	}
	
	void OnBaseTap()
	{
		if(!Singleton<WindowManager>.Instance.gameInteractionEnabled) return;
			
		ReleaseSmoke();	
	}
	
	void ReleaseSmoke()
	{
		// The bool doubles as a busy flag: during RevertVar's half-second wait further calls
		// return early, so pulses never overlap.
		if(smokeAnimator.GetBool("showSmoke")) return;
		
		smokeAnimator.SetBool("showSmoke", true);
		StartCoroutine(RevertVar());
	}
	
	IEnumerator RevertVar()
	{
		yield return new WaitForSeconds(0.5f);
		smokeAnimator.SetBool("showSmoke", false);
	}
	
	void InitialiseNodes()
	{
		UnitNode[] allLocalNodes;
		UnitNode[] unitLocalNodes;
		ReviewNode[] reviewLocalNodes;
		
		if(useSC)
		{
			// Array Clone is shallow, so the Init calls below still change the scene's node
			// components.
			allLocalNodes = (UnitNode[]) allNodesSC.Clone();
			unitLocalNodes = (UnitNode[]) unitNodesSC.Clone();
			reviewLocalNodes = (ReviewNode[]) reviewNodesSC.Clone();
		}
		else if(useSCWelcome)
		{
			allLocalNodes = (UnitNode[]) allNodesSCWelcome.Clone();
			unitLocalNodes = (UnitNode[]) unitNodesSCWelcome.Clone();
			reviewLocalNodes = (ReviewNode[]) reviewNodesSCWelcome.Clone();
		}
		else
		{
			allLocalNodes = (UnitNode[]) allNodes.Clone();
			unitLocalNodes = (UnitNode[]) unitNodes.Clone();
			reviewLocalNodes = (ReviewNode[]) reviewNodes.Clone();
		}
		
		// Row 0 of levelData is skipped; row l+1 splits into index, label, resource or title, and
		// type. Nodes must be ordered like the rows, and each array needs at least as many entries
		// as rows of its kind.
		int count = levelData.Length;
		
		int unitNodeCount=0;
		int reviewNodeCount=0;
		
		bool hasCompleted = true;
		
		for(int l=0; l<count-1; l++)
		{
			string dataString = levelData[l+1];
			string[] itemsA = dataString.Split(","[0]);
			int type = int.Parse(itemsA[3]);
			
			UnitNode.UnitStates state;
			
			// Example: currentUnit 3 with completedUnits starting 1,1,0 gives rows 1 and 2
			// completed, row 3 unlocked, row 4 on locked. hasCompleted survives only if every row
			// is completed.
			if(l+1<=currentUser.currentUnit)
			{
				if(currentUser.completedUnits[l]==1)
				{
					state = UnitNode.UnitStates.completed;
				}
				else
				{
					state = UnitNode.UnitStates.unlocked;
					hasCompleted = false;
				}
			}
			else
			{
				state = UnitNode.UnitStates.locked;
				hasCompleted = false;
			}
			
			int unitNum = 1+int.Parse(itemsA[0]);
			
			// "Unit" or "Chapter" labels fill unit nodes in order; all other rows fill review
			// nodes, each kind with its own counter.
			if(itemsA[1].IndexOf("Unit")>=0 || itemsA[1].IndexOf("Chapter")>=0)
			{
				string resource = itemsA[2];
				
				unitLocalNodes[unitNodeCount].InitUnit(resource, unitNum, type, state,false);
				unitNodeCount++;
			}
			else
			{
				string reviewTitle = itemsA[2];
				
				reviewLocalNodes[reviewNodeCount].InitReview(unitNum, reviewTitle, state);
				reviewNodeCount++;
			}
			
			if(l>0)
			{
				// Each node gets the type of the row after it; the last node gets none here.
				allLocalNodes[l-1].nextUnitType = type;
			}
		}
		
		// Water effects stay visible only when the whole map is completed.
		if(!hasCompleted)
		{
			waterFlow.SetActive(false);
			waterInside.SetActive(false);
		}
		
		NotificationCenter.DefaultCenter.AddObserver(this, "OnUnitTap");
	}
	
	void OnUnitTap(NotificationCenter.Notification note)
	{
		if(!Singleton<WindowManager>.Instance.gameInteractionEnabled) return;
			
		UnitNode node = note.sender.gameObject.GetComponent<UnitNode>();
		
		if(node.currentState == UnitNode.UnitStates.locked) return;
		
		AudioManager.Main.PlayNewSound(levelTapSnd);
		
		Singleton<GameManager>.Instance.selectedUnit = node.unitId;
		Singleton<GameManager>.Instance.currentUnitType = node.unitType;
		
		// Earlier units restart at difficulty 1; only the user's current unit resumes at the saved
		// stage.
		Singleton<GameManager>.Instance.selectedDifficulty = 1;
		if(currentUser.currentUnit==Singleton<GameManager>.Instance.selectedUnit)
		{
			Singleton<GameManager>.Instance.selectedDifficulty = currentUser.currentStage;		
		}
		
		AddWhiteWipeOut();
	}
	
	void AddWhiteWipeOut()
	{
		// Interaction is turned off before the 0.6 second slide of transitionOut to local y -1800;
		// iTween then calls LoadGame on this object.
		Singleton<WindowManager>.Instance.DisableInteractionState();
		
		iTween.MoveTo(transitionOut, iTween.Hash("y", -1800, "islocal", true, "easeType", iTween.EaseType.linear, "time", .6f, "onComplete", "LoadGame", "onCompleteTarget", gameObject));
		
	}
	
	void LoadGame()
	{
		Singleton<GameManager>.Instance.isReloading = false;
		
		// Types 1 to 4 map to game1 to game4; any other type changes no scene.
		if(Singleton<GameManager>.Instance.currentUnitType == 1)
		{
			WindowManager.ChangeScene(WindowManager.GameScenes.game1);	
		}
		else if(Singleton<GameManager>.Instance.currentUnitType == 2)
		{
			WindowManager.ChangeScene(WindowManager.GameScenes.game2);	
		}
		else if(Singleton<GameManager>.Instance.currentUnitType == 3)
		{
			WindowManager.ChangeScene(WindowManager.GameScenes.game3);	
		}
		else if(Singleton<GameManager>.Instance.currentUnitType == 4)
		{
			WindowManager.ChangeScene(WindowManager.GameScenes.game4);	
		}
	}
	
	public void LoadPractice()
	{
		// Menu buttons check the UI interaction flag, not the flag guarding node and base taps.
		if(!Singleton<WindowManager>.Instance.gameUIInteractionEnabled) return;
			
		AudioManager.Main.PlayNewSound(clickSnd);
		WindowManager.ChangeScene(WindowManager.GameScenes.practice);	
	}
	
	public void LoadTrophy()
	{
		if(!Singleton<WindowManager>.Instance.gameUIInteractionEnabled) return;
			
		AudioManager.Main.PlayNewSound(clickSnd);
		WindowManager.ChangeScene(WindowManager.GameScenes.trophy);	
	}
	
	public void ShowSettings()
	{
		if(!Singleton<WindowManager>.Instance.gameUIInteractionEnabled) return;
		
		AudioManager.Main.PlayNewSound(clickSnd);
		
		Singleton<WindowManager>.Instance.ShowPopup();	
		settingsPopup.UpdateDisplay();
		settingsPopup.gameObject.SetActive(true);
	}
	
	protected virtual void OnResumeGame(){
		AudioManager.Main.PlayNewSound(clickSnd);
        StartCoroutine(SlowResume());
	}
	
	IEnumerator SlowResume()
	{
		// Keeps the map unresponsive for 0.6 seconds after the resume click.
		yield return new WaitForSeconds(0.6f);
		
		Singleton<WindowManager>.Instance.RevertInteractionState();	
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
