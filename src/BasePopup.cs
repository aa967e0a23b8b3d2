using System.Collections;
using UnityEngine;

/// <summary>
/// A popup: kept in WindowManager's popup list while open. When it opens, its open animation runs for
/// _popupAniTime seconds (real time, so paused games still show it) and then EndPopupAni is called.
/// SelectStage opens a stage popup on a stage (UIMgr holds the stage-start popup as a BasePopup).
/// </summary>
public class BasePopup : BaseWindow
{
	public float _popupAniTime = 0.25f;
	protected Coroutine _popupAni;

	protected override eWindowType WindowType { get { return eWindowType.Popup; } }

	public override void OnWindow()
	{
		base.OnWindow();
		if (_popupAni != null)
			StopCoroutine(_popupAni);
		_popupAni = gameObject.activeInHierarchy ? StartCoroutine(PopupAni()) : null;
	}

	protected IEnumerator PopupAni()
	{
		float end = Time.realtimeSinceStartup + _popupAniTime;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		_popupAni = null;
		EndPopupAni();
	}

	/// <summary>Called once the open animation has played; popups that wait for it override this.</summary>
	public virtual void EndPopupAni()
	{
	}

	/// <summary>Opens the popup for a stage; the stage popups override it.</summary>
	public virtual void SelectStage(long stageID)
	{
		OnWindow();
	}
}
