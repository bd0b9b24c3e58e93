using UnityEngine;

public class Immortal : MonoBehaviour {
	private static Immortal instance;

	/// <summary>
	/// Keeps the first Immortal across scene loads and destroys every other GameObject carrying
	/// one.
	/// </summary>
	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (instance);
		}
		// This runs on each new copy too; the first copy stays the instance, so a later copy destroys itself.
		var otherInstanes = FindObjectsOfType<Immortal> ();
		if (otherInstanes.Length > 1) {
			for (int i = 0; i < otherInstanes.Length; i++) {
				if (otherInstanes [i] != instance) {
					otherInstanes [i].gameObject.name = "NotInstance";
					Destroy(otherInstanes [i].gameObject);
				}
			}
		}
	}
}
