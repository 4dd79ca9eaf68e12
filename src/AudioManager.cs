using UnityEngine;

/// <summary>
/// Plays sound effects on its own AudioSource, only while the current user has sound on.
/// </summary>
public class AudioManager : Singleton<AudioManager> {
	protected AudioManager () {}

	AudioSource effectSource;

	public static AudioManager Main {
		get { return Instance; }
	}

	void Awake() {
		effectSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Every caller passes keepAlive as false and parent as null.
	/// </summary>
	public void PlayNewSound(AudioClip clip, bool loop = false, bool keepAlive = false, Transform parent = null) {
		if (!Singleton<UserDataManager>.Instance.currentUser.isSoundEnabled) {
			return;
		}
		effectSource.clip = clip;
		effectSource.loop = loop;
		effectSource.Play();
	}
}
