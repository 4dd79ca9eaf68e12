// Stand-in for the NotificationCenter plug-in script: a plain replacement. Observers register a method
// name; a post calls that method on each observer still alive and active, with the notification where
// the method takes one.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
	public class Notification
	{
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component sender, string name, Hashtable data = null)
		{
			this.sender = sender;
			this.name = name;
			this.data = data;
		}
	}

	public static readonly NotificationCenter DefaultCenter = new NotificationCenter();

	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public void AddObserver(Component observer, string name)
	{
		if (!observers.TryGetValue(name, out List<Component> list)) observers[name] = list = new List<Component>();
		list.Add(observer);
	}

	public void PostNotification(Component sender, string name) { PostNotification(new Notification(sender, name)); }

	public void PostNotification(Component sender, string name, Hashtable data) { PostNotification(new Notification(sender, name, data)); }

	public void PostNotification(Notification note)
	{
		if (!observers.TryGetValue(note.name, out List<Component> list)) return;
		list.RemoveAll(o => o == null);
		foreach (Component observer in list.ToArray())
			if (observer != null && observer.gameObject.activeInHierarchy) Engine.Send(observer, note.name, note);
	}

	internal void Clear() { observers.Clear(); }
}
