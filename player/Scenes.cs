// The scenes and prefabs of the game, built as the editor would have saved them: the objects each
// script uses, with the values the inspector would hold. Sprites and sounds are blank placeholders
// named after their field.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using AssetBundles;
using GAF.Core;
using GAF.Objects;

public static class Scenes
{
	static string bookBundle;

	/// <summary>The managers the first scene holds, kept across loads.</summary>
	public static void Managers()
	{
		GameObject gm = new GameObject("GameManager");
		gm.AddComponent<DontDeleteOnLoad>();
		GameManager gameManager = gm.AddComponent<GameManager>();
		gameManager.artQuality = "hd";
		gameManager.AllCharacters = new GameObject[14];
		for (int i = 0; i < 14; i++) gameManager.AllCharacters[i] = Character(i + 1);

		GameObject wm = new GameObject("WindowManager");
		wm.AddComponent<DontDeleteOnLoad>();
		GameObject loader = Obj("GearLoader", wm.transform);
		loader.AddComponent<Canvas>();
		loader.AddComponent<GearLoader>().gear = Obj("Gear", loader.transform);
		loader.SetActive(false);
		wm.AddComponent<WindowManager>().gearLoader = loader;
	}

	public static void Register(string bundle)
	{
		bookBundle = bundle;
		Engine.Build(IntroAnimPrefab);
		SceneManager.RegisterScene("Splash", Splash);
		SceneManager.RegisterScene("Intro", Intro);
	}

	// helpers: an object, a child with an Image, Text or Button, a tap dispatcher, placeholders

	public static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static Image Img(string name, Transform parent, string sprite = null)
	{
		Image image = Obj(name, parent).AddComponent<Image>();
		if (sprite != null) image.sprite = new Sprite(sprite);
		return image;
	}

	public static Text Txt(string name, Transform parent)
	{
		return Obj(name, parent).AddComponent<Text>();
	}

	public static Button Btn(string name, Transform parent, UnityAction click = null)
	{
		Button button = Img(name, parent, name.ToLower()).gameObject.AddComponent<Button>();
		if (click != null) button.onClick.AddListener(click);
		return button;
	}

	public static TouchDispatcher Taps(GameObject go, string touchUpEvent)
	{
		TouchDispatcher touch = go.AddComponent<TouchDispatcher>();
		touch.touchUpEventToDispatch = touchUpEvent;
		return touch;
	}

	public static AudioClip Snd(string name) { return new AudioClip(name); }

	public static Sprite[] Sprites(params string[] names)
	{
		return System.Array.ConvertAll(names, n => new Sprite(n));
	}

	/// <summary>The main camera with the scene's music, and the canvas that holds the UI.</summary>
	public static RectTransform Scene(string music, out AudioSource musicSource)
	{
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		musicSource = cam.AddComponent<AudioSource>();
		musicSource.clip = Snd(music);
		musicSource.loop = true;
		cam.AddComponent<CameraFitScreen>();
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		return (RectTransform)canvas.transform;
	}

	static void Splash()
	{
		Scene("splashMusic", out AudioSource music);
		new GameObject("Splash").AddComponent<SplashScene>().bundleName = bookBundle;
	}

	static void Intro()
	{
		RectTransform canvas = Scene("introMusic", out AudioSource music);
		IntroScript intro = Obj("Intro", canvas).AddComponent<IntroScript>();
		intro.book = Img("Book", canvas);
		intro.skipButton = Btn("Skip", canvas, intro.skip);
		intro.aSource = music;
		intro.musicStartFrame = 10;
		intro.clickSnd = Snd("clickSnd");
		intro.splashSnd = Snd("splashSnd");
		intro.altMusic = Snd("altMusic");
		intro.canvas = canvas;
		Btn("DeleteUser", canvas, intro.DeleteUser);
	}

	static void IntroAnimPrefab()
	{
		GameObject root = new GameObject("IntroAnim");
		IntroAnim anim = root.AddComponent<IntroAnim>();
		anim.clip = root.AddComponent<GAFMovieClip>();
		anim.hand = Img("Hand", root.transform);
		anim.title = Img("Title", root.transform);
		anim.enterButton = Btn("Enter", root.transform);
		anim.enterSplash = Obj("EnterSplash", root.transform);
		AssetBundleManager.RegisterPrefab("animassets", "IntroAnim", root);
	}

	static MM_AnimatedCharacter.NamedAnimation Anim(string animTag, float start, float end)
	{
		return new MM_AnimatedCharacter.NamedAnimation { animTag = animTag, animFrames = new Vector2(start, end) };
	}

	/// <summary>A character prefab: four idle variants, then correct, wrong, whistle, flipon, flipoff.</summary>
	static GameObject Character(int number)
	{
		GameObject go = new GameObject("Character" + number);
		MM_AnimatedCharacter character = go.AddComponent<MM_AnimatedCharacter>();
		character.clip = go.AddComponent<GAFMovieClip>();
		character.animNames = new[] {
			Anim("idle", 0, 30), Anim("idle", 31, 60), Anim("idlehidden", 61, 90), Anim("idlehidden", 91, 120),
			Anim("correct", 121, 150), Anim("wrong", 151, 180), Anim("whistle", 181, 210),
			Anim("flipon", 211, 220), Anim("flipoff", 221, 230) };
		character.cheerFrame = 5;
		character.cryFrame = 5;
		character.whistleFrame = 5;
		character.picObj = Obj("Card", go.transform).AddComponent<GAFObject>();
		character.audioArray = new[] { Snd("flip"), Snd("cheer"), Snd("cry"), Snd("whistle") };
		character.animEndEventToDispatch = "OnCharacterAnimEnd";
		Taps(go, "OnCharacterTap");
		return Engine.MakeAsset(go);
	}
}
