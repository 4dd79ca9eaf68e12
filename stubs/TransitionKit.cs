// Stand-in for the Prime31 TransitionKit plug-in: a plain replacement. Nothing is drawn; a transition
// runs its delegate's onScreenObscured as a coroutine on the kept TransitionKit object.
using System.Collections;
using UnityEngine;

namespace Prime31.TransitionKit
{
	public interface TransitionKitDelegate
	{
		Shader shaderForTransition();
		Mesh meshForDisplay();
		Texture2D textureForDisplay();
		IEnumerator onScreenObscured(TransitionKit transitionKit);
	}

	public class TransitionKit : MonoBehaviour
	{
		static TransitionKit kit;

		public Camera transitionKitCamera;
		public Material material;

		public static TransitionKit instance
		{
			get
			{
				if (kit == null)
				{
					var go = new GameObject("TransitionKit");
					DontDestroyOnLoad(go);
					kit = go.AddComponent<TransitionKit>();
					kit.transitionKitCamera = go.AddComponent<Camera>();
					kit.material = new Material();
				}
				return kit;
			}
		}

		public void transitionWithDelegate(TransitionKitDelegate transitionDelegate)
		{
			material.mainTexture = transitionDelegate.textureForDisplay();
			StartCoroutine(transitionDelegate.onScreenObscured(this));
		}

		public void makeTextureTransparent()
		{
			Color clear = material.color;
			clear.a = 0f;
			material.color = clear;
		}
	}
}
