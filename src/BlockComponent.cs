/*
 * Base class for components under a Block. It finds and caches the owning Block, declares
 * lifecycle hooks that subclasses override, and offers helpers. The helpers register damage
 * callbacks on the block's DamageEnable component, and do nothing when the block has none.
 */
using UnityEngine;

public class BlockComponent : MonoBehaviour
{
	protected Block _block;
	protected int _orgActionPoint;
	
	protected int ComponentIndex		{	get; set;	}
	/// <summary>
	/// Attribute is the key under which BlockComponentParent stores the component, so each layer
	/// holds one component per attribute. Setting EnableDuplicate to false lets only one such
	/// component stay enabled across a group.
	/// </summary>
	public virtual Block.eAttribute Attribute { get { return Block.eAttribute.None; } }
	public virtual bool EnableDuplicate { get { return true; } }
	public GameObject ComponentParent	{	get; set;	}
	
	public Block myBlock
	{
		get
		{
			// The lookup is cached once it succeeds; until then it is repeated on each access.
			if(null == _block)
			{
				_block = NGUITools.FindInParents<Block>(gameObject);
			}
			return _block;
		}
	}

	protected virtual void Awake()	{}
	protected virtual void Start() {}
	
	protected virtual void OnDestroy()	{}
	
	public virtual void Init()	{}
	public virtual void Reset()	{}
	public virtual void Release()	{}
	public virtual void ComponentDestroy()	{}
	
	public virtual void AddMgr()	{}
	public virtual void RemoveMgr()	{}
	
	public int ActionPoint
	{
		get { return _actionPoint; }
		set	{ _actionPoint = value; }
	}

	public int _actionPoint = 0;

	/// <summary>
	/// The base version ignores damage and returns false.
	/// </summary>
	public virtual bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)	{	return false;	}
	public virtual void OnDeath()
	{
		if(false == enabled)	return;
	}
	public virtual bool SwapEvent(Block otherBlock)
	{
		if(false == enabled)	return false;
		
		return false;
	}

	
	public virtual void AddDamageCheckCallBack(BlockDamage.OnFunc callBack)
	{
		BlockDamage damage = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable) as BlockDamage;
		if(null != damage)
		{
			// SetDamageCheckFunc removes the callback before adding it, so registering twice
			// leaves one copy.
			damage.SetDamageCheckFunc(callBack);
		}
	}
	
	public virtual void RemoveDamageCheckCallBack(BlockDamage.OnFunc callBack)
	{
		BlockDamage damage = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable) as BlockDamage;
		if(null != damage)
		{
			damage.RemoveDamageCheckFunc(callBack);
		}
	}

	public virtual void AddDamageAfterCallBack(BlockDamage.OnFunc callBack)
	{
		BlockDamage damage = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable) as BlockDamage;
		if(null != damage)
		{
			// Removing before adding keeps a single subscription, however many times this runs.
			damage.CallBackRemove(callBack);
			damage.CallBackAdd(callBack);
		}
	}
	
	public virtual void RemoveDamageAfterCallBack(BlockDamage.OnFunc callBack)
	{
		BlockDamage damage = myBlock.GetBlockComponent(Block.eAttribute.DamageEnable) as BlockDamage;
		if(null != damage)
		{
			damage.CallBackRemove(callBack);
		}
	}
}
