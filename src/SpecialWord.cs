using UnityEngine;
/*
Raw data object for a special word
*/
public class SpecialWord {
	/// <summary>
	/// MM_Card.InitCard uses sound as the card's sound name in place of key.
	/// </summary>
	public string key;
	public string book;
	public string spell;
	public string sound;
}
