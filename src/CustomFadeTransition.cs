/*
 * A TransitionKit fade delegate. Once the screen is covered, it shows a loader canvas, starts
 * loading nextSceneName through AssetLoadingManager, and keeps the canvas up until that scene is
 * the loaded level. An optional fadedDelay pause comes before the wait, and an empty nextSceneName
 * skips both the load and the wait.
 */
using System.Collections;
using UnityEngine;
using Prime31.TransitionKit;


public class CustomFadeTransition : TransitionKitDelegate
{
        public string nextSceneName = string.Empty;
        public Color fadeToColor = Color.black;
        public float duration = 0.1f;
        public int nextScene = -1;
    public Canvas loaderCanvas;
	
	public float fadedDelay;




        public Shader shaderForTransition()
        {
                return Shader.Find( "prime[31]/Transitions/Fader" );
        }


        public Mesh meshForDisplay()
        {
                return null;
        }


        public Texture2D textureForDisplay()
        {
                return null;
        }


        public IEnumerator onScreenObscured( TransitionKit transitionKit )
        {
		loaderCanvas.gameObject.SetActive(true);
    	    loaderCanvas.worldCamera = Camera.main;
            transitionKit.transitionKitCamera.clearFlags = CameraClearFlags.SolidColor;
            transitionKit.material.color = fadeToColor;
			
			if(nextSceneName != string.Empty) {
            AssetLoadingManager.LoadLevel(nextSceneName);
			}
			
			 transitionKit.makeTextureTransparent();
        if(fadedDelay > 0) {
			yield return new WaitForSeconds(fadedDelay);
		}
			
			if(nextSceneName != string.Empty) {
            // Polls Application.loadedLevelName once per frame until it equals nextSceneName; a
            // name that never loads leaves this waiting indefinitely.
            yield return transitionKit.StartCoroutine(waitForLevelToLoadByName());
			}
			 
            // Camera.main is read again because the newly loaded scene can bring its own main
            // camera.
            loaderCanvas.worldCamera = Camera.main;
			 
        loaderCanvas.gameObject.SetActive(false);
        }




	IEnumerator waitForLevelToLoadByName()
	{
		while(Application.loadedLevelName != nextSceneName) {
			yield return null;
		}
	}

}
