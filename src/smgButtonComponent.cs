/*
 * Sets up one button by type. Set stores the type, gives SLOT a limit of 255, MONSTER 8 and
 * OBSTACLE 16, and shows the type's name as the title. SetValue then fills the input with that
 * limit and sets the slider to full.
 */
using UnityEngine;

public class smgButtonComponent : MonoBehaviour
{
	public enum eType
	{
		SLOT = 0,
		MONSTER,
		OBSTACLE
	}
	public eType	_type = eType.SLOT;

	public UILabel _uiLabelTitle;
	public UISlider	_uiSlider;
	public UIInput	_uiInput;
	public UITexture _uiTexture;

	public int		_value = 255;
	public int		_maxValue = 255;

	public void Set( eType type )
	{
		_type = type;
		switch( _type )
		{
		case eType.SLOT:
			_value = 255;
			_maxValue = 255;
			break;
		case eType.MONSTER:
			_value = 8;
			_maxValue = 8;
			break;
		case eType.OBSTACLE:
			_value = 16;
			_maxValue = 16;
			break;
		}
		_uiLabelTitle.text = _type.ToString();
	}

	public void SetValue()
	{
		_uiInput.value = _maxValue.ToString();
		_uiSlider.value = 1.0f;
	}

	public GameObject _goTargetObjectParent;

	public void Delete()
	{

	}
}
