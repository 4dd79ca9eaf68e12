// Stand-in for the AssetBundleManager plug-in (AssetBundles): a plain replacement. A bundle is a folder
// under the source URL ("BUNDLE.VARIANT" where that folder exists for the active variant); an asset is
// a file there named after it: text for a TextAsset, a blank placeholder for a Sprite or AudioClip (art
// and sound are not decoded). A GameObject is the prefab the player registered under the bundle and name.
// Loads finish in a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		readonly int startFrame = Engine.frameCount;
		bool done;

		public object Current { get { return null; } }
		public void Reset() { }

		public bool MoveNext()
		{
			if (Engine.frameCount <= startFrame) return true;
			if (!done) { done = true; Finish(); }
			return false;
		}

		protected abstract void Finish();
	}

	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		readonly string bundle, asset;
		readonly Type type;
		Object loaded;

		public AssetBundleLoadAssetOperation(string bundle, string asset, Type type) { this.bundle = bundle; this.asset = asset; this.type = type; }

		protected override void Finish() { loaded = AssetBundleManager.Load(bundle, asset, type); }

		public T GetAsset<T>() where T : Object { return loaded as T; }
	}

	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
	{
		public AssetBundleLoadManifestOperation() : base("", "", typeof(Object)) { }
	}

	public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		readonly string level;
		public AssetBundleLoadLevelOperation(string level) { this.level = level; }
		protected override void Finish() { SceneManager.LoadScene(level); }
	}

	public static class AssetBundleManager
	{
		public enum LogMode { All, JustErrors }

		public static LogMode logMode = LogMode.All;
		public static string[] ActiveVariants = new string[0];
		static string sourceUrl = "";
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void SetSourceAssetBundleURL(string url) { sourceUrl = url; }

		/// <summary>There is no manifest to load, so no operation is returned.</summary>
		public static AssetBundleLoadManifestOperation Initialize() { return null; }

		/// <summary>The player registers each prefab (an asset object tree) under its bundle and name.</summary>
		public static void RegisterPrefab(string bundle, string name, GameObject prefab) { prefabs[bundle + "/" + name] = Engine.MakeAsset(prefab); }

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundle, string asset, Type type)
		{
			return new AssetBundleLoadAssetOperation(bundle, asset, type);
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string bundle, string level, bool isAdditive)
		{
			return new AssetBundleLoadLevelOperation(level);
		}

		internal static Object Load(string bundle, string asset, Type type)
		{
			if (type == typeof(GameObject)) return prefabs.TryGetValue(bundle + "/" + asset, out GameObject prefab) ? prefab : null;
			string folder = Path.Combine(sourceUrl, bundle);
			foreach (string variant in ActiveVariants)
				if (Directory.Exists(folder + "." + variant)) folder += "." + variant;
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == asset) : null;
			if (file == null) return null;
			if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = asset };
			if (type == typeof(Sprite)) return new Sprite(asset);
			if (type == typeof(AudioClip)) return new AudioClip(asset);
			return null;
		}
	}
}
