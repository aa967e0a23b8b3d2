// Stand-in for NGUI (UIRect, UIWidget, UIBasicSprite, UILabel, UISprite, UITexture, UIAtlas, UIPanel, UIDrawCall): widget and panel state only, nothing is drawn. Not the plug-in's code; written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: alpha and corners in world space.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public abstract Vector3[] worldCorners { get; }

	/// <summary>Called when the parent chain changed (NGUITools.MarkParentAsChanged).</summary>
	public virtual void ParentHasChanged() { }
}

/// <summary>A rectangle with a pivot, a size, a colour and a depth, under a UIPanel.</summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	protected UIPanel mPanel;

	/// <summary>Counts changes, so a test can see that something asked for a redraw.</summary>
	public int changeCount { get; private set; }

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); MarkAsChanged(); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); MarkAsChanged(); } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } } }
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	/// <summary>The panel above the widget (found each time, as the widget may have been moved).</summary>
	public UIPanel panel
	{
		get
		{
			UIPanel p = NGUITools.FindInParents<UIPanel>(gameObject);
			if (p != mPanel) { mPanel = p; if (p != null) p.AddWidget(this); }
			return mPanel;
		}
		set { mPanel = value; }
	}

	/// <summary>Corners bottom-left, top-left, top-right, bottom-right, in world space.</summary>
	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	public virtual void MarkAsChanged() { changeCount++; }
	public void SetDirty() { MarkAsChanged(); }
	public override void ParentHasChanged() { mPanel = null; MarkAsChanged(); }

	/// <summary>Finds (or, with no panel above, creates on the root) the panel that draws this widget.</summary>
	public UIPanel CreatePanel()
	{
		if (panel == null && enabled && gameObject.activeInHierarchy)
		{
			GameObject root = transform.root.gameObject;
			UIPanel p = root.GetComponent<UIPanel>();
			if (p == null) p = root.AddComponent<UIPanel>();
			mPanel = p;
			p.AddWidget(this);
		}
		return mPanel;
	}

	/// <summary>Rounds the position to whole pixels, as NGUI does for widgets without a source size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x); pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
		MarkAsChanged();
	}

	protected virtual void OnEnable() { mPanel = null; MarkAsChanged(); }
	protected virtual void OnDisable() { if (mPanel != null) mPanel.RemoveWidget(this); mPanel = null; }
}

/// <summary>Sprite-like widgets: fill amount.</summary>
public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } } }
}

/// <summary>Text widget: holds its text.</summary>
public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";

	public string text { get { return mText; } set { string v = value ?? ""; if (mText != v) { mText = v; MarkAsChanged(); } } }
}

/// <summary>Sprite from an atlas, named by spriteName.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { string v = value ?? ""; if (mSpriteName != v) { mSpriteName = v; MarkAsChanged(); } } }
}

/// <summary>Widget showing a texture.</summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] protected Texture mTexture;
	[SerializeField] protected Material mMat;

	public Texture mainTexture { get { return mTexture; } set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } } }
	public Material material { get { return mMat; } set { if (mMat != value) { mMat = value; MarkAsChanged(); } } }

	/// <summary>Takes the texture's own size, then rounds the position.</summary>
	public override void MakePixelPerfect()
	{
		if (mTexture != null && mTexture.width > 1 && mTexture.height > 1) { mWidth = mTexture.width; mHeight = mTexture.height; }
		base.MakePixelPerfect();
	}
}

/// <summary>Placeholder atlas: the names of the sprites it holds.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();
}

/// <summary>A draw call of a panel: only its render queue.</summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
	public int renderQueue;
	public int finalRenderQueue { get { return renderQueue; } }
}

/// <summary>Groups widgets, orders them by depth and clips them to a rectangle.</summary>
public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] protected Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] protected Vector2 mClipOffset = Vector2.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public int startingRenderQueue = 3000;
	public List<UIDrawCall> drawCalls = new List<UIDrawCall>();
	public List<UIWidget> widgets = new List<UIWidget>();
	/// <summary>Counts Refresh calls.</summary>
	public int refreshCount { get; private set; }

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public bool hasClipping { get { return mClipping != UIDrawCall.Clipping.None; } }
	/// <summary>Clip rectangle: x, y = centre, z, w = size, in the panel's space.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>The visible rectangle (centre and size) after the offset; the screen when not clipping.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (!hasClipping) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public Vector2 GetViewSize()
	{
		Vector4 r = finalClipRegion;
		return new Vector2(r.z, r.w);
	}

	/// <summary>Corners of the visible rectangle in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - 0.5f * r.z, y0 = r.y - 0.5f * r.w, x1 = x0 + r.z, y1 = y0 + r.w;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	public bool IsVisible(Vector3 worldPos) { return IsVisible(worldPos, Vector3.zero); }

	/// <summary>Whether a world point lies inside the visible rectangle grown by addRange on each side.</summary>
	public bool IsVisible(Vector3 worldPos, Vector3 addRange)
	{
		if (mAlpha < 0.001f) return false;
		if (!hasClipping) return true;
		Vector3[] c = worldCorners;
		return worldPos.x >= c[0].x - addRange.x && worldPos.x <= c[2].x + addRange.x && worldPos.y >= c[0].y - addRange.y && worldPos.y <= c[2].y + addRange.y;
	}

	/// <summary>Moves the clip rectangle inside the given bounds (panel space); returns the offset the content needs.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		float ox = r.z * 0.5f, oy = r.w * 0.5f;
		Vector2 cmin = new Vector2(min.x, min.y), cmax = new Vector2(max.x, max.y);
		Vector2 vmin = new Vector2(r.x - ox, r.y - oy), vmax = new Vector2(r.x + ox, r.y + oy);
		if (hasClipping && mClipping == UIDrawCall.Clipping.SoftClip) { vmin += clipSoftness; vmax -= clipSoftness; }
		return new Vector3(NGUIMath.ConstrainAxis(vmin.x, vmax.x, cmin.x, cmax.x), NGUIMath.ConstrainAxis(vmin.y, vmax.y, cmin.y, cmax.y), 0f);
	}

	public void AddWidget(UIWidget w) { if (w != null && !widgets.Contains(w)) widgets.Add(w); }
	public void RemoveWidget(UIWidget w) { widgets.Remove(w); }
	public void Refresh() { refreshCount++; widgets.RemoveAll(w => w == null); }
}
