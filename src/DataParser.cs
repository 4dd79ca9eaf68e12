/*
 * Turns text assets into GameManager data. Plist-formatted XML becomes the settings table, the
 * achievement list and the special-word list, and plain text becomes an array of level lines. Each
 * plist parser replaces its GameManager collection before parsing, so when ParsePListFile reports
 * failure an empty collection is left instead of the old data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

public class DataParser
{
	
	public DataParser ()
	{
	}
	
	public void ParseSettings(TextAsset textAsset)
	{
		GameManager gM = Singleton<GameManager>.Instance;
		
		Hashtable settingsHash = new Hashtable();
		
		gM.settings = new Hashtable();
		
		XmlDocument xmlDoc = new XmlDocument();
		// Clearing the resolver stops LoadXml from fetching any external DTD or entity the plist
		// text references.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(textAsset.text);
		
		
		// ParsePListFile fills settingsHash by reference. A missing integer key then throws on the
		// unboxing cast, while a missing Book key just stores null.
		if (PListManager.ParsePListFile(xmlDoc,ref settingsHash))
		{
			gM.settings.Add(GameManager.BOOKID,(string)settingsHash[GameManager.BOOKID]);
			gM.settings.Add(GameManager.REVIEW_SCORE_TIER1,(int)settingsHash[GameManager.REVIEW_SCORE_TIER1]);
			gM.settings.Add(GameManager.REVIEW_SCORE_TIER2,(int)settingsHash[GameManager.REVIEW_SCORE_TIER2]);
			gM.settings.Add(GameManager.REVIEW_SCORE_TIER3,(int)settingsHash[GameManager.REVIEW_SCORE_TIER3]);
			gM.settings.Add(GameManager.REVIEW_SCORE_TIER4,(int)settingsHash[GameManager.REVIEW_SCORE_TIER4]);
			gM.settings.Add(GameManager.STAGEB_TIME,(int)settingsHash[GameManager.STAGEB_TIME]);
			gM.settings.Add(GameManager.STAGEC_TIME,(int)settingsHash[GameManager.STAGEC_TIME]);
			
		}
		else
		{
			Debug.Log("No file");
		}
		
	}
	
	
	public void ParseLevelData(TextAsset textAsset)
	{
		GameManager gM = Singleton<GameManager>.Instance;
		
		// "\n"[0] is the newline char, so only '\n' splits. Text with "\r\n" endings keeps a
		// trailing '\r' on each line, and a final newline adds an empty last entry.
		gM.levelData = textAsset.text.Split("\n"[0]);

	}
	

	public void ParseAchievements(TextAsset textAsset)
	{
		GameManager gM = Singleton<GameManager>.Instance;
		gM.achievements = new System.Collections.Generic.List<Achievement>();
		
		ArrayList achArr = new ArrayList();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null; 
		xmlDoc.LoadXml(textAsset.text);
		
		
		if (PListManager.ParsePListFile(xmlDoc,ref achArr))
		{

			
			// Each element must be a Hashtable with integer id, points, speed and complete and
			// string name and description. Any other element type fails the foreach cast.
			foreach(Hashtable achItem in achArr)
			{
				Achievement ac = new Achievement();
				ac.id = (int)achItem["id"];
				ac.name = (string)achItem["name"];
				ac.points = (int)achItem["points"];
				ac.speed = (int)achItem["speed"];
				ac.complete = (int)achItem["complete"];
				ac.description = (string)achItem["description"];
				
				gM.achievements.Add(ac);
			}
			
		}
		else
		{
			Debug.Log("No file");
		}
		
	}
	
	public void ParseSpecialWords(TextAsset textAsset)
	{
		 GameManager gM = Singleton<GameManager>.Instance;
		gM.specialWords = new System.Collections.Generic.List<SpecialWord>();
		
		ArrayList specWordArr = new ArrayList();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null; 
		xmlDoc.LoadXml(textAsset.text);
		
		
		if (PListManager.ParsePListFile(xmlDoc,ref specWordArr))
		{
			
			// Each element must be a Hashtable of four string fields. A missing key yields null,
			// not an exception.
			foreach(Hashtable specWordItem in specWordArr)	
			{
				SpecialWord swd = new SpecialWord();
				swd.key = (string)specWordItem["key"];
				swd.book = (string)specWordItem["book"];
				swd.sound = (string)specWordItem["sound"];
				swd.spell = (string)specWordItem["spell"];
				

				gM.specialWords.Add(swd);
			}
			
		}
		else
		{
			Debug.Log("No file");
		}
		
	}
	
}
