/*
 * Keeps one UserData per book in a file under Application.persistentDataPath, read by LoadUserData
 * and written by SaveUserData through SerialiseHelper. LoadUserData must run first, because it
 * sets the path that SaveAvailable, SaveUserData and DeleteUserData use.
 */
using UnityEngine;
using System;
using System.IO;
/*
Manager for saving userdata
*/
public class UserDataManager : Singleton<UserDataManager> {
	protected UserDataManager () {}
	
	private static string saveFilePath = string.Empty;
	
	public UserData currentUser = new UserData();
	
	public static void LoadUserData(string bookId, Action LoadComplete, Action HandleFirstUse) {
		// For book "b1", the file is ma_b1userdata.dat.
		saveFilePath = Application.persistentDataPath + "/ma_" + bookId + "userdata.dat";
		
		// currentUser is cleared before reading. If the file fails to deserialize, it stays null
		// and a new user is made as on first use.
		ClearUserData();
		
		try {
			if (SaveAvailable) {
				using (FileStream fs = File.Open( saveFilePath, FileMode.Open )) {
					Singleton<UserDataManager>.Instance.currentUser = SerialiseHelper.DeSerialise<UserData>(fs);
				}
			}
			else {
				Debug.Log("Seems like first use");
			}
		} catch {
		}
		// HandleFirstUse runs both when no file exists and when reading fails, with currentUser
		// still null; CreateNewUserData can then supply a fresh user.
		if (Singleton<UserDataManager>.Instance.currentUser != null) {
			LoadComplete();
		} else {
			if (SaveAvailable) {
				Debug.Log("Loading userdata failed, file is corrupt");
			}
			HandleFirstUse();
		}
	}
	
	public static void SaveUserData() {
		try {
			// Any serialisation or file error is caught and only logged, so callers get no failure
			// signal.
			byte[] serializedData = SerialiseHelper.Serialise<UserData>( Singleton<UserDataManager>.Instance.currentUser );      
			
			//save the data to persistent storage
			using (FileStream fs = File.Create( saveFilePath )) {
				fs.Write( serializedData, 0, serializedData.Length );
			}

			Debug.Log("Userdata saved in " + Application.persistentDataPath);
		} catch {
			Debug.Log("Saving userdata failed");
		}
	}

	public static void CreateNewUserData(string bookId, int numUnits, int numAchievements) {
		Debug.Log("create new user " + bookId + ":" + numUnits + ":" + numAchievements);
		UserData newUserData = new UserData();
		// initialize to safe values
		newUserData.InitialiseUser(bookId, numUnits, numAchievements);
		Singleton<UserDataManager>.Instance.currentUser = newUserData;
	}
	
	public static void ClearUserData() {
		Singleton<UserDataManager>.Instance.currentUser = null;
	}
	
	public static bool SaveAvailable {
		get { return File.Exists(saveFilePath); }
	}
	
	public static void DeleteUserData() {
		Singleton<UserDataManager>.Instance.currentUser = null;
		File.Delete(saveFilePath);
	}
}
