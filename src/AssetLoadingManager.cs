/*
 * Loads text, audio, prefab and sprite assets and scenes from asset bundles for static callers.
 * Each static entry point starts a coroutine on the singleton instance, and that coroutine waits
 * for an AssetBundleManager operation; the asset loaders then hand the loaded object to a
 * callback. InitManager must run first. It records the main bundle name and the art quality,
 * derives the sprite bundle name, and starts Initialize, which loads the manifest and sets the
 * active variant before signalling completion. Static bundle-name fields decide which bundle each
 * loader reads from.
 */
using UnityEngine;
using System;
using System.Collections;
using AssetBundles;



public class AssetLoadingManager : Singleton<AssetLoadingManager>
{
	
	protected AssetLoadingManager () {}
	
	/// <summary>
	/// These names are fixed. Scenes always come from sceneBundleName and prefabs from
	/// prefabBundleName, whatever InitManager is given.
	/// </summary>
	static string sceneBundleName = "common";
	static string prefabBundleName = "commonassets";
	/// <summary>
	/// Both hold string.Empty until InitManager sets them. assetBundleName feeds the text, sound
	/// and main-sprite loaders, and spriteBundleName feeds LoadSpriteAsset.
	/// </summary>
	static string assetBundleName = string.Empty;
	static string spriteBundleName = string.Empty;
	static string commonSpriteBundleName = "commonsprites";
	static string animBundleName = "animassets";
	
	private static bool initialised;
	/// <summary>
	/// Single-slot array handed to AssetBundleManager.ActiveVariants; Initialize writes artQuality
	/// into its only element.
	/// </summary>
	private string[] activeVariants = new string[1];
	
	/// <summary>
	/// Default variant name, replaced by InitManager's newArtQuality before Initialize reads it.
	/// </summary>
	static string artQuality = "hd";
	
	public static void InitManager(string bundleName, string newArtQuality, System.Action initComplete)
	{
		artQuality = newArtQuality;
		assetBundleName = bundleName;
		// The sprite bundle name is derived by suffixing, so a bundleName of "book1" gives
		// "book1sprites".
		spriteBundleName = assetBundleName + "sprites";
		
		
		Debug.Log(spriteBundleName);
		// The manifest loads asynchronously. initComplete is the point from which
		// AssetBundleManager has its source URL, manifest and variant configured.
		Instance.StartCoroutine(Instance.Initialize(initComplete));
	}
	
	protected IEnumerator Initialize(System.Action initComplete)
	{
		// Initialize AssetBundleManager
		AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/");
		// A null operation is not awaited, and the variant and log mode are still applied.
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
		if (request != null)
			yield return StartCoroutine(request);

		// Set the Variant
		initialised = true;
		// artQuality is copied into the shared array only here, so changing it later takes effect
		// only if Initialize runs again.
		activeVariants[0] = artQuality;

		AssetBundleManager.ActiveVariants = activeVariants;

		// Set a custom log mode
		AssetBundleManager.logMode = AssetBundleManager.LogMode.JustErrors;
		
		// This runs after all setup is applied; a null initComplete throws here.
		initComplete();
	}
	
	public static void LoadTextAsset(string assetName, System.Action<TextAsset> axn)
	{
		Instance.StartCoroutine(Instance.LoadTextAssetAsync(assetName,axn));
	}
	
	protected IEnumerator LoadTextAssetAsync(string assetName, System.Action<TextAsset> axn) 
    {
		// Reads from the main bundle named in InitManager. If LoadAssetAsync returns null, the
		// coroutine ends and axn is never called, so the caller gets no callback at all rather
		// than a null asset.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TextAsset));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		// GetAsset's result goes straight to axn with no null check, so the callback must cope
		// with whatever it returns.
		TextAsset tA = request.GetAsset<TextAsset>();
		axn(tA);

	}
	
	public static void LoadLevel(string levelName)
	{
		// Loads from sceneBundleName with isAdditive false. No completion callback exists, so
		// callers that need to know when the scene is in must poll, as CustomFadeTransition does.
		Instance.StartCoroutine(Instance.InitializeLevelAsync(levelName, false));
	}
	
	protected IEnumerator InitializeLevelAsync (string levelName, bool isAdditive)
	    {
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneBundleName, levelName, isAdditive);
		if (request == null)
			yield break;
		yield return StartCoroutine(request);
	}
	

	
	public static void LoadSoundAsset(string assetName, System.Action<AudioClip> axn)
	{
		Instance.StartCoroutine(Instance.LoadSoundAssetAsync(assetName,axn));
	}
	
	protected IEnumerator LoadSoundAssetAsync(string assetName, System.Action<AudioClip> axn) 
    {
		// Same request, wait and callback sequence as the text loader, but from the main bundle
		// with type AudioClip.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(AudioClip));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		AudioClip clip = request.GetAsset<AudioClip>();
		axn(clip);

	}
	
	public static void LoadPrefabAsset(string assetName, System.Action<GameObject> axn)
	{
		Instance.StartCoroutine(Instance.LoadGameObjectAsync(assetName,axn));
	}
	
	protected IEnumerator LoadGameObjectAsync(string assetName, System.Action<GameObject> axn) 
    {
		// Prefabs come from the fixed prefab bundle, not from the bundle passed to InitManager.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(prefabBundleName, assetName, typeof(GameObject));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		GameObject prefab = request.GetAsset<GameObject>();
			
		axn(prefab);

	}
	
	public static void LoadPrefabVariantAsset(string assetName, System.Action<GameObject> axn)
	{
		Instance.StartCoroutine(Instance.LoadGameObjectVariantAsync(assetName,axn));
	}
	
	protected IEnumerator LoadGameObjectVariantAsync(string assetName, System.Action<GameObject> axn) 
    {
		// Same as LoadGameObjectAsync except that the GameObject is read from animBundleName.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(animBundleName, assetName, typeof(GameObject));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		GameObject prefab = request.GetAsset<GameObject>();
			
		axn(prefab);

	}
	
	public static void LoadSpriteAsset(string assetName, System.Action<Sprite> axn)
	{
		Instance.StartCoroutine(Instance.LoadSpriteAssetAsync(assetName,axn));
	}
	
	protected IEnumerator LoadSpriteAssetAsync(string assetName, System.Action<Sprite> axn) 
    {
		// Uses the derived spriteBundleName, so it depends on InitManager having run.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(spriteBundleName, assetName, typeof(Sprite));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		Sprite spr = request.GetAsset<Sprite>();
		
		axn(spr);

	}
	
	public static void LoadSpriteFromMain(string assetName, System.Action<Sprite> axn)
	{
		Instance.StartCoroutine(Instance.LoadSpriteFromMainAsync(assetName,axn));
	}
	
	protected IEnumerator LoadSpriteFromMainAsync(string assetName, System.Action<Sprite> axn) 
    {
		// Sprites here come from the main bundle itself, not from its derived sprites bundle.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(Sprite));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		Sprite spr = request.GetAsset<Sprite>();
		
		axn(spr);

	}
	public static void LoadSpriteFromCommon(string assetName, System.Action<Sprite> axn)
	{
		Instance.StartCoroutine(Instance.LoadSpriteFromCommonAsync(assetName,axn));
	}
	
	protected IEnumerator LoadSpriteFromCommonAsync(string assetName, System.Action<Sprite> axn) 
    {
		// Reads from the fixed shared sprite bundle, whatever bundle name InitManager was given.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(commonSpriteBundleName, assetName, typeof(Sprite));
		if (request == null) yield break;
		
		yield return StartCoroutine(request);
		
		Sprite spr = request.GetAsset<Sprite>();
		
		axn(spr);

	}
	

    
}
