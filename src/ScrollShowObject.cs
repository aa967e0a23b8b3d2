/*
 * Shows a scroll item's first child. Whenever the parent UICenterOnChild raises onCenter, it hides
 * that child if the item lies outside the parent UIPanel's visible area, widened by _addRange.
 */
using UnityEngine;

public class ScrollShowObject : MonoBehaviour 
{
	protected UIPanel _panel;
	protected Vector3 _addRange;
	protected UICenterOnChild _centerOnChild;
	protected bool _show = true;

	public void OffShow(GameObject go) 
	{
		// 처음엔 널이라서 코드넣음
		if(_panel == null)
		{
			_panel = GetComponentInParent<UIPanel>();
		}
		
		bool on = _panel.IsVisible(gameObject.transform.position, _addRange);
		
		if(!on)
		{
			// Once hidden, the item unsubscribes itself, and only Show() brings it back.
			transform.GetChild(0).gameObject.SetActive(false);
			
			_centerOnChild = GetComponentInParent<UICenterOnChild>();
			
			if(_centerOnChild != null)
			{
				_centerOnChild.onCenter -= OffShow;
			}	
		}
	}

	public void Show()
	{
		if(_panel == null)
		{
			_panel = GetComponentInParent<UIPanel>();
		}

		GameObject objShow = transform.GetChild(0).gameObject;

		_centerOnChild = GetComponentInParent<UICenterOnChild>();
		
		if(_centerOnChild != null)
		{
			// Removing before adding keeps exactly one subscription even when Show is called
			// repeatedly.
			_centerOnChild.onCenter -= OffShow;
			_centerOnChild.onCenter += OffShow;
		}
		
		objShow.SetActive(true);
	}

	void OnDestroy()
	{
		if(_centerOnChild != null)
		{
			_centerOnChild.onCenter -= OffShow;
		}
	}
}
