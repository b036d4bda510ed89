// Stand-in for the NGUI kit's NGUITools (NGUI can't be had here; see README): adding and removing children, finding parents, playing sounds.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// Plays the clip on one shared source (nothing is heard here); returns that source.
	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f)
			return null;

		if (mSource == null)
		{
			GameObject go = new GameObject("NGUITools Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.clip = clip;
		mSource.volume = volume;
		mSource.pitch = pitch;
		mSource.Play();
		return mSource;
	}

	// An instance of the prefab as a child of the parent, at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// A new child object of the parent, named after T, holding a new T.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		string name = typeof(T).Name;
		if (name.StartsWith("UI"))
			name = name.Substring(2);

		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go.AddComponent<T>();
	}

	// Takes the object (a GameObject, the object of a Transform, or a component) out of its parent and destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null)
			return;

		GameObject go = obj as GameObject;
		if (obj is Transform)
			go = ((Transform)obj).gameObject;
		if (go != null)
		{
			go.transform.SetParent(null);
			Object.Destroy(go);
		}
		else
			Object.Destroy(obj);
	}

	// The first T on the object or on one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}
}
