/*
 * Holds one layer's components, keyed by attribute. It also lists the attributes the layer has and
 * the subset currently switched off, which queries treat as absent. Added components are
 * reparented under this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponentParent : MonoBehaviour 
{
	
	public int Index {	get; set;	}
	protected List<Block.eAttribute> _attributeLIST = new List<Block.eAttribute>();
	public Block.eAttribute[] ActiveAttribute { get { return _attributeLIST.ToArray(); } }
	protected List<Block.eAttribute> _offAttributeLIST = new List<Block.eAttribute>();
	public Block.eAttribute[] InactiveAttribute { get { return _offAttributeLIST.ToArray(); } }

	protected Dictionary<Block.eAttribute, BlockComponent> _componentLIST = new Dictionary<Block.eAttribute, BlockComponent>();
	public Dictionary<Block.eAttribute, BlockComponent> ComponentLIST { get { return _componentLIST; } }
	
	
	public void Init(List<Block.eAttribute> duplicateLIST)
	{
		foreach(BlockComponent comp in _componentLIST.Values)
		{
			comp.Init();
			
			// Each component is initialised. A non-duplicable one is enabled only if no earlier
			// layer has claimed its attribute in the shared list. A duplicable one keeps its
			// current enabled state.
			if(true != comp.EnableDuplicate)
			{
				if(duplicateLIST.Contains(comp.Attribute))
				{
					comp.enabled = false;
				}
				else
				{
					comp.enabled = true;
					duplicateLIST.Add(comp.Attribute);
				}
			}
		}
	}
	
	public void AddLocalAttribute(Block.eAttribute att)
	{
		if(false == _attributeLIST.Contains(att))
		{
			_attributeLIST.Add(att);
		}
	}
	
	public void AddComponent(BlockComponent comp)
	{
		Help.SetParent(comp.transform, this.transform, Help.eSetAttachType.RESTORE);
		
		AddLocalAttribute(comp.Attribute);
		
		// The transform is already reparented and the attribute recorded before this check. If the
		// slot holds a live component, the new one is not stored. A slot whose component Unity has
		// destroyed compares equal to null, so it is refilled.
		if(true == _componentLIST.ContainsKey(comp.Attribute))
		{
			if(null != _componentLIST[comp.Attribute])
			{
				return;
			}

			_componentLIST[comp.Attribute] = comp;
		}
		else
		{
			_componentLIST.Add(comp.Attribute, comp);	
		}
	}
	
	public BlockComponent GetBlockComponent(Block.eAttribute att)
	{
		return _componentLIST.ContainsKey(att) ? _componentLIST[att] : null;
	}

	public void InvokeComponent(string functionName, params object[] objects)
	{
		foreach(BlockComponent component in _componentLIST.Values)
		{
			Help.SetMethodData(functionName, component, objects);
		}
	}
	
	public bool hasAttribute(Block.eAttribute att)
	{
		// The off list takes precedence over the attribute list.
		if(_offAttributeLIST.Contains(att))	return false;

		return _attributeLIST.Contains(att);
	}
	
	public void OnOffAttribute(Block.eAttribute att, bool on)
	{
		if(on)
		{
			_offAttributeLIST.Remove(att);
		}
		else
		{
			if(false == _offAttributeLIST.Contains(att))
			{
				_offAttributeLIST.Add(att);
			}
		}
	}
	
	public void RestoreOffAttribute()
	{
		_offAttributeLIST.Clear();
	}
	
	/// <summary>
	/// This removes the attribute from both lists but leaves its component stored.
	/// </summary>
	public void RemoveAttribute(Block.eAttribute att)
	{
		_offAttributeLIST.Remove(att);
		_attributeLIST.Remove(att);
	}

	public void Release()
	{
		foreach(BlockComponent component in _componentLIST.Values)
		{
			component.Release();
		}
	}
}
