using UnityEngine;
using System.Collections.Generic;
/*
Raw data for save file
*/
[System.Serializable]
public class UserData {
	public string bookId = string.Empty;				// which book the userdata is in (supposed to be one, but sometimes useful)
	
	// different flags for isComplete
	// the game is unlocked AFTER this flag
	// for phonics, it starts at 0
	public int currentUnit = 1;
	public int currentStage = 1;
	
	// shouldnt save these
	public bool isSoundEnabled = true;
	public bool isMusicEnabled = true;
	
	public int currentBonus;
	public bool isFirstRun;
	
	// array to show if user has unlocked an achievement in each game
	[SerializeField]
	public List<int> achievements;
	// array to show if user has unlocked a trophy
	[SerializeField]
	public List<int> trophies;
	// array to show if user has completed a unit
	[SerializeField]
	public List<int> completedUnits;
	// array to show if user has seen the tutorial for the games
	[SerializeField]
	public List<int> tutorialStatus;

	private bool initialised = false;

	/// <summary>
	/// This runs once per instance, and later calls leave the values untouched. Every list entry
	/// starts at 0, meaning not done yet.
	/// </summary>
	public void InitialiseUser(string newBookId, int numUnits, int numAchievements) {
		// re-initialising a user because bugs
		if (initialised) {
			return;
		}
		initialised = true;

		isFirstRun = true;
		bookId = newBookId;
		isSoundEnabled = true;
		isMusicEnabled = true;
		
		currentUnit = 1;
		currentStage = 1;
		
		currentBonus = 0;
		// depends on the metadata

		

		achievements = new List<int>(numAchievements);
		for (int i=0; i<numAchievements; ++i) {
			achievements.Add(0);
		}

		completedUnits = new List<int>(numUnits);
		// Units count from 1, and other code reads this as completedUnits[unit-1].
		for (int i=0; i<numUnits; ++i) {
			completedUnits.Add(0);
		}

		// end.50, mulback, sr, center
		trophies = new List<int>(4);
		// There are always four trophy slots and five tutorial slots, whatever the arguments.
		for (int i=0; i<4; ++i) {
			trophies.Add(0);
		}

		// tut1, tut2, tut3, tut4, tut5
		tutorialStatus = new List<int>(5);
		for(int i =0; i<5; ++i) {
			tutorialStatus.Add(0);
		}

	}
}
