/*
 * Copies the public _depth and _fillAmount floats onto the target UISprite each frame, truncating
 * depth (2.7 becomes 2). Fill is written only when it differs from mFillAmount, the last value
 * written.
 */
using UnityEngine;

public class KsUISpriteControll : MonoBehaviour
{
	public UISprite		_uiTargetSprite;

	public float		_depth;
	public float		_fillAmount;

	protected float		mFillAmount = 0.0f;

	void Awake()
	{
		if( _uiTargetSprite == null )
		{
			_uiTargetSprite = GetComponent<UISprite>();
		}

	}

	// Update is called once per frame
	void Update()
	{
		if( (int)_depth != _uiTargetSprite.depth )
		{
			_uiTargetSprite.depth = (int)_depth;
		}

		if( mFillAmount != _fillAmount )
		{
			mFillAmount = _fillAmount;
			_uiTargetSprite.fillAmount = _fillAmount;
		}
	}

	public void SetSpriteName( string spriteName )
	{
		_uiTargetSprite.spriteName = spriteName;
	}
}
