// Stand-in for NGUI (UIScrollView, UIDragScrollView, UICenterOnChild, SpringPanel): moving a clipped panel's content, as plain position and clip-offset arithmetic. Not the plug-in's code; written from the game's calls.
using UnityEngine;

/// <summary>Scrolls a clipped panel: moving the panel's transform one way and its clip offset the other.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public Vector2 customMovement = new Vector2(1f, 0f);

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	/// <summary>Union of the active child widgets' rectangles in the scroll view's space; false when there are none.</summary>
	public bool GetContentBounds(out Vector3 min, out Vector3 max)
	{
		min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		max = new Vector3(float.MinValue, float.MinValue, 0f);
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 p = transform.InverseTransformPoint(wc);
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
				any = true;
			}
		}
		min.z = max.z = 0f;
		return any;
	}

	/// <summary>Moves the content by a local offset and the clip window back by the same amount.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		Vector2 co = p.clipOffset;
		co.x -= relative.x; co.y -= relative.y;
		p.clipOffset = co;
	}

	/// <summary>Moves by a world-space offset.</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>Pulls the content back so it covers the clip window (instantly, or with a SpringPanel).</summary>
	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Vector3 min, max;
		UIPanel p = panel;
		if (p == null || !GetContentBounds(out min, out max)) return false;
		Vector3 constraint = p.CalculateConstrainOffset(min, max);
		if (!horizontal || !canMoveHorizontally) constraint.x = 0f;
		if (!vertical || !canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (!instant) SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
		else
		{
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			MoveRelative(constraint);
		}
		return true;
	}

	/// <summary>Places the content so its contentPivot corner meets the same corner of the clip window.</summary>
	public void ResetPosition()
	{
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y);
	}

	/// <summary>x, y in 0..1: how far the clip window has scrolled over the content (left to right, top to bottom).</summary>
	public void SetDragAmount(float x, float y)
	{
		Vector3 min, max;
		UIPanel p = panel;
		if (p == null || !GetContentBounds(out min, out max) || min.x == max.x || min.y == max.y) return;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = min.x + hx, right = max.x - hx, bottom = min.y + hy, top = max.y - hy;
		if (p.clipping == UIDrawCall.Clipping.SoftClip) { left -= p.clipSoftness.x; right += p.clipSoftness.x; bottom -= p.clipSoftness.y; top += p.clipSoftness.y; }
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
		Vector3 pos = transform.localPosition;
		if (canMoveHorizontally) { pos.x += clip.x - ox; clip.x = ox; }
		if (canMoveVertically) { pos.y += clip.y - oy; clip.y = oy; }
		transform.localPosition = pos;
		Vector4 cr = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}
}

/// <summary>Marks a child as dragging the given scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
}

/// <summary>Springs a panel's transform to a target, keeping its clip offset in step.</summary>
public class SpringPanel : MonoBehaviour
{
	public static SpringPanel current;
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update() { AdvanceTowardsPosition(); }

	protected virtual void AdvanceTowardsPosition()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		bool done = false;
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; done = true; }
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector3 offset = after - before;
			Vector2 co = p.clipOffset;
			co.x -= offset.x; co.y -= offset.y;
			p.clipOffset = co;
		}
		if (done && onFinished != null) { current = this; try { onFinished(); } finally { current = null; } }
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Centres the scroll view on the child nearest the middle of the panel and reports it through onCenter.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
	protected GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }

	/// <summary>Finds the active child closest to the panel's centre and centres on it.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null) return;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		float best = float.MaxValue; Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best) { best = d; closest = t; }
		}
		if (closest != null) CenterOn(closest, sv);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null && target != null) CenterOn(target, sv);
	}

	protected void CenterOn(Transform target, UIScrollView sv)
	{
		Transform panelTrans = sv.transform;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panelTrans.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}
