/*
 * Keeps game-wide state on a singleton. It holds the settings, level lines, achievements and
 * special words that DataParser fills, plus the current unit and difficulty selection. The lookup
 * methods split a level line on commas and read field 1 (FindReviewName), field 3
 * (FindNextUnitType) or field 4 (FindNextUnit).
 */
using UnityEngine;
using System;
using System.Collections;

public class GameManager : Singleton<GameManager>
{

	
	public const string REVIEW_SCORE_TIER1 = "review_score_tire1";
	public const string REVIEW_SCORE_TIER2 = "review_score_tire2";
	public const string REVIEW_SCORE_TIER3 = "review_score_tire3";
	public const string REVIEW_SCORE_TIER4 = "review_score_tire4";
	public const string STAGEB_TIME = "stage_b_time_duration";
	public const string STAGEC_TIME = "stage_c_time_duration";
	
	public const string BOOKID = "Book";

	
	public bool isPaused = false;
	
	public Hashtable settings;
	
	public string[] levelData;
	public System.Collections.Generic.List<Achievement> achievements;
	
	public System.Collections.Generic.List<SpecialWord> specialWords;

	protected GameManager () {}
	
	public GameObject[] AllCharacters;
	
	public GameObject introAnimObj;
	

	public string artQuality;
	
	
	public int selectedUnit = 1;
	public int currentUnitType = 1;
	public int selectedDifficulty = 1;
	
	public bool isReloading; 
	
	
	
	/// <summary>
	/// Matches the current user's bookId case-insensitively but the key case-sensitively, and
	/// returns the first match or null.
	/// </summary>
	public SpecialWord FindSpecialWord(string word)
	{
		UserData user = Singleton<UserDataManager>.Instance.currentUser;
		string thisBookId = user.bookId.ToLower();
		
		foreach(SpecialWord sw in Singleton<GameManager>.Instance.specialWords)
		{
			if(sw.book.ToLower().Equals(thisBookId) && sw.key.Equals(word)){
				Debug.LogWarning("Found special "+word);
				return sw;
			}
		}
		return null;
	}
	
	public int FindNextUnitType(int thisUnit)
	{
		
		if(thisUnit >= levelData.Length-1) {
			return -1;
		}
		string unitLine = levelData[thisUnit+1];
		string[] line = unitLine.Split(',');
		
		int unitType = int.Parse(line[3]);
		
		return unitType;
	}
	
	public int FindNextUnit(int diff = 0)
	{
		
		int thisUnit = selectedUnit + diff;

		if(thisUnit > levelData.Length-1) {
			return -1;
		}

		string unitLine = levelData[thisUnit];
		string[] line = unitLine.Split(',');
		
		int unitId = int.Parse(line[4]);
		
		return unitId;
	}
	
	public string FindReviewName(int thisUnit)
	{
		
		// thisUnit equal to levelData.Length returns null, while any smaller index, including one
		// past the unit list, reads that line.
		if(thisUnit > levelData.Length-1) {
			return null;
		}
		string unitLine = levelData[thisUnit];
		string[] line = unitLine.Split(',');
		return line[1];
	}
	
	
	
	
	
}
