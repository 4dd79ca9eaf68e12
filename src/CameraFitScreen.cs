/*
 * Sets the main camera's aspect ratio to a fixed constant when the scene starts.
 */
using UnityEngine;
using GAF.Core;
using GAF.Assets;
using GAF.Objects;

public class CameraFitScreen : MonoBehaviour
{

	void Start ()
	{
		Camera.main.aspect = 1.7777778f;
	}
	

}
