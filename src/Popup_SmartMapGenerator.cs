/*
 * Creates a button from the prefab, sets it up for the given type, adds it to the grid and lays
 * the grid out again.
 */
using UnityEngine;


public class Popup_SmartMapGenerator : BasePopup
{
	public UIGrid _uiGrid = null;
	public GameObject _goSmgBtn;
	

	public void NewBtn(int type)
	{
		GameObject go = GameObject.Instantiate(_goSmgBtn) as GameObject;
		smgButtonComponent btn = go.GetComponent<smgButtonComponent>();
		btn.Set((smgButtonComponent.eType) type);

		Help.SetParent( go.transform, _uiGrid.transform, Help.eSetAttachType.RESTORE   );
		_uiGrid.Reposition();
	}

	public void BtnReposition()
	{

	}
}
