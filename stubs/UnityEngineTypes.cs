// Stand-in for the Unity engine's values, assets and services (UnityEngine): a plain replacement.
// Transforms, vectors, colours, sprites, sound (printed, no device), camera, input set by the player,
// time in simulated frames, the application's folders and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform parent { get { return parentTransform; } }

		public Vector3 position
		{
			// Only the parents' offsets are added; Unity's world position also applies the
			// parents' rotation and scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			Engine.AwakenTree(gameObject);
		}

		/// <summary>
		/// The angles are added to the Euler angles, where Unity composes the rotation in local
		/// space.
		/// </summary>
		public void Rotate(Vector3 eulers) { localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers); }
		/// <summary>
		/// Rotation and scale are ignored here, unlike Unity's TransformPoint.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) { return position + point; }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x % 360, y % 360, z % 360) }; }
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Mesh : Object { }
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Sprite(string name) { this.name = name; texture = new Texture2D { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			// isPlaying stays true until Stop or Pause, as no clip ever ends here; in Unity it
			// turns false when a clip that does not loop finishes.
			isPlaying = true;
			Console.WriteLine("play " + clip.name);
		}
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float aspect = 16f / 9f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		public static Camera main
		{
			get
			{
				// Whether the camera is enabled is not checked, unlike Unity, whose Camera.main
				// takes only an enabled camera tagged MainCamera.
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera cam) return cam;
				return null;
			}
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame lasts 1/60 of a second here; Unity measures deltaTime from the real frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float fixedDeltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)Engine.now; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>The player presses and releases a key: GetKeyUp is true in the next frame.</summary>
		public static void Release(KeyCode key) { keysUp.Add(key); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static void InitState(int seed) { generator = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	public static class Application
	{
		public static string loadedLevelName = "";

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void Quit() { Engine.quit = true; }
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Camera, pivot, rotation and scale are ignored and the result is always true, unlike
			// Unity.
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scenes of the build, by name in build order, each made by a builder.</summary>
	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();

		public static void RegisterScene(string name, Action builder)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, builder));
		}

		public static void ClearScenes() { scenes.Clear(); }

		public static void LoadScene(int index) { LoadScene(index < scenes.Count ? scenes[index].Key : "#" + index); }

		public static void LoadScene(string name)
		{
			Console.WriteLine("load scene " + name);
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Console.WriteLine("scene " + name + " is missing");
				return;
			}
			// The scene is swapped at once, whereas Unity finishes a LoadScene call in the next
			// frame.
			Engine.UnloadScene();
			Engine.Build(scenes[index].Value);
			Application.loadedLevelName = name;
		}
	}
}
