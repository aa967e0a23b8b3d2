/*
 * Receives Unity's OnClick, OnPress and OnMouseOver messages on this object and forwards each to a
 * delegate that callers can replace. By default, a click plays the owning block's "click" clip,
 * and press and hover are relayed to the parent Block via SendMessage.
 */
using UnityEngine;

public class BlockClick : BlockComponent
{
	public delegate void delegateOnClick(GameObject go);
	
	protected delegateOnClick _onClick;
	protected delegateOnClick _onPress;
	protected delegateOnClick _onMouseOver;

	protected bool _isPress = false;
	
	/// <summary>
	/// These setters replace the default handlers. Assigning Empty silences an event.
	/// </summary>
	public delegateOnClick onClick	{	set	{	_onClick = value;				}	}
	public delegateOnClick onPress		{	set	{	_onPress = value;			}	}
	public delegateOnClick onMouseOver	{	set	{	_onMouseOver = value;		}	}
	
	public override Block.eAttribute Attribute { get { return Block.eAttribute.Click; } }
	/// <summary>
	/// With EnableDuplicate false, BlockComponentParent.Init keeps only one Click component enabled
	/// across the layers of a group.
	/// </summary>
	public override bool EnableDuplicate { get { return false; } }

	protected override void Awake()
	{
		_onClick = OnClickToMyBlock;
		_onPress = OnPressToMyBlock;
		_onMouseOver = OnMouseOverMyBlock;
	}

	void OnClick()
	{
		_onClick(gameObject);
	}
	
	public override void Init()
	{
		base.Init();
		
		// Init moves this component's transform under the block's transform in INIT mode.
		Help.SetParent(this.transform, myBlock.transform, Help.eSetAttachType.INIT);
	}

	protected void OnClickToMyBlock(GameObject go)
	{
		// Plays the click animation once the press is released and while the block reports no state.
		if(false == _isPress && false == myBlock.isState())
		{
			myBlock.SetAni("click", null, string.Empty);
		}
	}
	
	void OnPress()
	{
		_onPress(gameObject);
	}
	
	protected void OnPressToMyBlock(GameObject go)
	{
		// The relay to the parent Block happens only on the toggle that sets _isPress to true.
		_isPress = !_isPress;
		if(_isPress)
		{
			Block block = this.transform.GetComponentInParent<Block>();
			
			if(null != block)
			{
				block.gameObject.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	
	void OnMouseOver()
	{
		_onMouseOver(gameObject);
	}
	
	protected void OnMouseOverMyBlock(GameObject go)
	{
		Block block = this.transform.GetComponentInParent<Block>();
		
		if(null != block)
		{
			block.gameObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Empty(GameObject go)	{}
}
