// Stand-in for NGUI's helpers (NGUITools, NGUIMath): only the helpers the game and the other stand-ins call. Not the plug-in's code; written from the game's calls.
using UnityEngine;

public static class NGUITools
{
	static float mGlobalVolume = 1f;
	static bool mLoaded = false;

	/// <summary>Volume of NGUI's UI sounds, kept in PlayerPrefs "Sound" as NGUI does.</summary>
	public static float soundVolume
	{
		get { if (!mLoaded) { mLoaded = true; mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f); } return mGlobalVolume; }
		set { if (mGlobalVolume != value) { mLoaded = true; mGlobalVolume = value; PlayerPrefs.SetFloat("Sound", value); } }
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		go.SetActive(state);
		if (state) MarkParentAsChanged(go);
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : go.GetComponentInParent<T>(); }
	public static T FindInParents<T>(Transform trans) where T : Component { return trans == null ? null : trans.GetComponentInParent<T>(); }

	/// <summary>Tells the widgets and panels under go that their parents changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		if (go == null) return;
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
	}

	/// <summary>A new child object under parent (layer copied), or a copy of prefab placed there.</summary>
	public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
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

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}
}

public static class NGUIMath
{
	/// <summary>0..1 offsets of a pivot: x from the left, y from the bottom.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Frame-rate independent approach of from to to: per millisecond a step of strength/1000.</summary>
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float f = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		return Vector3.Lerp(from, to, f);
	}

	/// <summary>How far content [contentMin, contentMax] must move so it covers the view [viewMin, viewMax] (or is centred when smaller).</summary>
	public static float ConstrainAxis(float viewMin, float viewMax, float contentMin, float contentMax)
	{
		float contentSize = contentMax - contentMin, viewSize = viewMax - viewMin;
		if (contentSize < viewSize)
		{
			// content smaller than the view: keep it inside the view
			if (contentMin < viewMin) return viewMin - contentMin;
			if (contentMax > viewMax) return viewMax - contentMax;
			return 0f;
		}
		if (contentMin > viewMin) return viewMin - contentMin;
		if (contentMax < viewMax) return viewMax - contentMax;
		return 0f;
	}
}
