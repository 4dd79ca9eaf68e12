// Stand-in for the GAF animation plug-in (GAF.Core, GAF.Objects, GAF.Assets, GAFInternal.Core): a plain
// replacement. Nothing is drawn. A clip plays from frame 0 at 30 frames a second until stopped, and a
// trigger fires when the playing clip reaches its frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GAF.Assets
{
	public class GAFSettings
	{
		public float csf = 1f;
	}
}

namespace GAF.Core
{
	/// <summary>The base that trigger callbacks are written against, under either namespace.</summary>
	public class GAFBaseClip : MonoBehaviour { }

	public class GAFMovieClip : GAFInternal.Core.GAFBaseClip
	{
		readonly GAF.Assets.GAFSettings clipSettings = new GAF.Assets.GAFSettings();
		readonly List<KeyValuePair<uint, Action<GAFInternal.Core.GAFBaseClip>>> triggers = new List<KeyValuePair<uint, Action<GAFInternal.Core.GAFBaseClip>>>();
		bool playing = true;
		uint frame;
		float elapsed;

		public GAF.Assets.GAFSettings settings { get { return clipSettings; } }

		public void addTrigger(Action<GAFInternal.Core.GAFBaseClip> callback, uint frameNumber)
		{
			triggers.Add(new KeyValuePair<uint, Action<GAFInternal.Core.GAFBaseClip>>(frameNumber, callback));
		}

		public void removeAllTriggers() { triggers.Clear(); }
		public void gotoAndPlay(uint frameNumber) { frame = frameNumber; elapsed = 0f; playing = true; }
		public void gotoAndStop(uint frameNumber) { frame = frameNumber; playing = false; }
		public void stop() { playing = false; }
		public void reload() { }

		void Update()
		{
			if (!playing) return;
			elapsed += Time.deltaTime;
			while (playing && elapsed >= 1f / 30f - 1e-6f)
			{
				elapsed -= 1f / 30f;
				frame++;
				foreach (var trigger in triggers.ToArray())
					if (trigger.Key == frame && triggers.Contains(trigger)) trigger.Value(this);
			}
		}
	}
}

namespace GAFInternal.Core
{
	public class GAFBaseClip : GAF.Core.GAFBaseClip { }
}

namespace GAF.Objects
{
	public class GAFObject : MonoBehaviour
	{
		readonly Material material = new Material();
		public Material currentMaterial { get { return material; } }
		public void reload() { }
	}
}
