// Does the engine player's part for the game's scripts: creates the kept managers, registers the scenes
// and prefabs the editor would have saved (Scenes.cs), loads scene 0, and reads commands, one a line,
// from standard input: wait SECONDS, tap NAME, drag NAME ONTO, escape, show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using GAF.Objects;

public static class Player
{
	static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "sc2");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Command(line);
		if (Engine.quit) Console.WriteLine("quit");
	}

	/// <summary>Starts the game afresh with the book's bundle.</summary>
	public static void Start(string bundle)
	{
		Engine.Reset();
		SceneManager.ClearScenes();
		Engine.Build(Scenes.Managers);
		Scenes.Register(bundle);
		SceneManager.LoadScene(0);
	}

	public static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		Console.WriteLine("> " + line);
		switch (words[0])
		{
			case "wait":
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				Tap(words[1]);
				break;
			case "drag":
				Drag(words[1], words[2]);
				break;
			case "escape":
				Input.Release(KeyCode.Escape);
				break;
			case "show":
				foreach (GameObject root in Engine.SceneRoots()) Show(root, "");
				break;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
		}
	}

	static void Tap(string name)
	{
		GameObject target = GameObject.Find(name) ?? Labelled(name);
		if (target == null)
		{
			Console.WriteLine("nothing to tap named " + name);
			return;
		}
		TouchDispatcher touch = target.GetComponent<TouchDispatcher>();
		Button button = target.GetComponent<Button>();
		if (touch != null)
		{
			Engine.Send(touch, "OnMouseDown");
			touch.OnMouseUp();
		}
		else if (button != null) button.onClick.Invoke();
	}

	/// <summary>Where no object has the name, the tappable object around a label that shows it.</summary>
	static GameObject Labelled(string shown)
	{
		foreach (GameObject root in Engine.SceneRoots())
			foreach (Text text in root.GetComponentsInChildren<Text>())
				if (text.text == shown && text.gameObject.activeInHierarchy)
					for (Transform t = text.transform; t != null; t = t.parent)
						if (t.GetComponent<Button>() != null || t.GetComponent<TouchDispatcher>() != null) return t.gameObject;
		return null;
	}

	/// <summary>As the engine delivers a drag: begin, the pointer moves onto the target, drag, drop, end.</summary>
	static void Drag(string name, string onto)
	{
		GameObject card = GameObject.Find(name), target = GameObject.Find(onto);
		if (card == null || target == null)
		{
			Console.WriteLine("nothing to drag named " + name + " onto " + onto);
			return;
		}
		var data = new PointerEventData();
		foreach (IBeginDragHandler handler in card.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(data);
		Input.mousePosition = target.transform.position;
		foreach (IDragHandler handler in card.GetComponents<IDragHandler>()) handler.OnDrag(data);
		foreach (IDropHandler handler in target.GetComponents<IDropHandler>()) handler.OnDrop(data);
		foreach (IEndDragHandler handler in card.GetComponents<IEndDragHandler>()) handler.OnEndDrag(data);
	}

	static void Show(GameObject go, string indent)
	{
		if (!go.activeInHierarchy) return;
		string line = indent + go.name;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Text text) line += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
			if (c is Image image)
			{
				line += " sprite=" + (image.sprite == null ? "none" : image.sprite.name);
				if (!image.color.Equals(Color.white)) line += " color=" + image.color;
				if (image.fillAmount != 1f) line += " fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
				if (image.material != null) line += " material=" + image.material.name;
			}
			if (c is GAFObject gaf && gaf.currentMaterial.mainTexture != null)
				line += " texture=" + gaf.currentMaterial.mainTexture.name + (gaf.currentMaterial.color.a == 0f ? " hidden" : "");
		}
		Console.WriteLine(line);
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ");
	}
}
