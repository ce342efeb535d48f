// Stands in for NGUI 2.x NGUITools, UICamera (the event state scripts read) and the example DragDropRoot.
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;
	static bool mLoaded;

	/// <summary>Sound effects volume, kept in PlayerPrefs "Sound" as NGUI does.</summary>
	public static float soundVolume
	{
		get { if (!mLoaded) { mLoaded = true; mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f); } return mGlobalVolume; }
		set { if (mGlobalVolume != value || !mLoaded) { mLoaded = true; mGlobalVolume = value; PlayerPrefs.SetFloat("Sound", value); } }
	}

	/// <summary>Inclusive of max, unlike Random.Range on ints.</summary>
	public static int RandomRange (int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>A child named after the type ("Sprite", "Label" ...) carrying a new widget drawn above its siblings.</summary>
	public static T AddWidget<T> (GameObject go) where T : UIWidget
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) if (w.depth >= depth) depth = w.depth + 1;
		GameObject child = AddChild(go);
		string n = typeof(T).Name;
		child.name = n.StartsWith("UI") ? n.Substring(2) : n;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite (GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>A GameObject leaves its parent at once (so child counts drop now), and is destroyed at the end of the frame.</summary>
	public static void Destroy (Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>Set by the host before it sends an event: the collider under the touch.</summary>
	public static RaycastHit lastHit;
	/// <summary>-1 left mouse or first touch; -2 and below other mouse buttons.</summary>
	public static int currentTouchID = -1;
}

public class DragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake () { root = transform; }
	void OnDestroy () { if (root == transform) root = null; }
}
