/*
 * Maps scene enum values to Unity scene names and runs a white fade between them. It also tracks
 * three input flags (game, UI, popup) that other scripts check before acting. ShowPopup saves the
 * current flags and allows only popup input; RevertInteractionState later restores the saved set.
 */
using UnityEngine;
using Prime31.TransitionKit;
/*
Manager for switching scenes
Or other ways of switching between window states
*/
public class WindowManager : Singleton<WindowManager> {
	protected WindowManager () {}

	public enum GameScenes {
		splash,
		intro,
		levelselection,
		trophy,
		practice,
		game1,
		game2,
		game3,
		game4
	}

	/// <summary>
	/// BaseGame requires gameUIInteractionEnabled for the bonus and gamePopupInteractionEnabled for
	/// the tutorial tap.
	/// </summary>
	public bool gameInteractionEnabled = true;
	public bool gameUIInteractionEnabled = true;
	public bool gamePopupInteractionEnabled = false;

	public GameObject gearLoader;
	
	private GameScenes sceneToChange;

	/// <summary>
	/// Saved flags: x is game, y is popup and z is UI, with 0 meaning off. It starts at zero, so a
	/// revert before any save turns all three off.
	/// </summary>
	private Vector3 stateFlags = Vector3.zero;

	private string shownPopup = string.Empty;

	public static void ChangeScene(GameScenes nextScene) {
		string nextSceneName = "Splash";

		switch (nextScene) {
		case GameScenes.splash:
			nextSceneName = "Splash";
			break;
		case GameScenes.intro:
			nextSceneName = "Intro";
			break;
		case GameScenes.levelselection:
			nextSceneName = "LevelSelection";
			break;
		case GameScenes.practice:
			nextSceneName = "Practice";
			break;
		case GameScenes.trophy:
			nextSceneName = "Trophy";
			break;
		case GameScenes.game1:
			nextSceneName = "SingleTapGame";
			break;
		case GameScenes.game2:
			nextSceneName = "DragAndDropGame";
			break;
		case GameScenes.game3:
			nextSceneName = "DoubleTapGame";
			break;
		case GameScenes.game4:
			nextSceneName = "ReviewGame";
			break;
		default:
			nextSceneName = "Splash";
			break;
		}

		// Before the fade, the popup name, the pause and the input flags are reset to the
		// defaults: game and UI on, popup off.
		Resources.UnloadUnusedAssets();

		Singleton<WindowManager>.Instance.shownPopup = string.Empty;
		Singleton<GameManager>.Instance.isPaused = false;
		Singleton<WindowManager>.Instance.DefaultInteractionState();
		Canvas loaderCanvas = Singleton<WindowManager>.Instance.gearLoader.GetComponent<Canvas>();
		CustomFadeTransition fadeToWhite = new CustomFadeTransition() { nextSceneName = nextSceneName, fadeToColor = Color.white, loaderCanvas = loaderCanvas };
		TransitionKit.instance.transitionWithDelegate( fadeToWhite );
	}

	public static void ToggleStateFlags(Vector3 newFlags) {
		// Replaces the saved flags and applies them at once, so (1,0,1) enables game and UI input
		// but not popups.
		Singleton<WindowManager>.Instance.stateFlags.Set(newFlags.x, newFlags.y, newFlags.z);
		Singleton<WindowManager>.Instance.RevertInteractionState();
	}

	private void SaveInteractionState() {
		stateFlags = Vector3.one;
		if (!gameInteractionEnabled)
			stateFlags.x = 0;
		if (!gamePopupInteractionEnabled)
			stateFlags.y = 0;
		if (!gameUIInteractionEnabled)
			stateFlags.z = 0;
	}

	public void DefaultInteractionState() {
		gamePopupInteractionEnabled = false;
		gameUIInteractionEnabled = gameInteractionEnabled = true;
	}

	public void DisableInteractionState() {
		gamePopupInteractionEnabled = gameUIInteractionEnabled = gameInteractionEnabled = false;
	}

	public void RevertInteractionState() {
		gamePopupInteractionEnabled = gameUIInteractionEnabled = gameInteractionEnabled = true;
		if (stateFlags.x == 0)
			gameInteractionEnabled = false;
		if (stateFlags.y == 0)
			gamePopupInteractionEnabled = false;
		if (stateFlags.z == 0)
			gameUIInteractionEnabled = false;
	}

	public void ShowPopup() {
		// Calling this twice before a revert saves the popup-only state from the first call, and
		// the revert then restores that state.
		SaveInteractionState();
		gamePopupInteractionEnabled = true;
		gameUIInteractionEnabled = gameInteractionEnabled = false;
	}
}
