using UnityEngine;

public class DontDeleteOnLoad : MonoBehaviour
{
	void Awake()
	{
		// Keeps this object and its children alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}
	
	
}
