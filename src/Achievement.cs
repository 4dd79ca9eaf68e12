/*
 * Plain mutable record of six public fields, with no behavior or validation.
 */
using UnityEngine;

public class Achievement  {

	public int id;
	public string name;
	public int points;
	public int speed;
	public int complete;
	public string description;

}
