/*
 * Arranges a block's components into layers, one BlockComponentParent per integer Index, with the
 * newest layer at the front of the list. The front layer hangs under this transform, and each
 * older layer hangs under the BlockAni transform of the layer in front of it, so animating an
 * outer layer moves the inner ones. Lookups scan front to back, so newer layers win. Broadcast
 * calls reach every component of every layer by method name through Help.SetMethodData.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockComponentGroup : BlockComponent
{
	protected List<BlockComponentParent> _componentParentLIST = new List<BlockComponentParent>();

	public int Index
	{
		get
		{
			// This is the Index of the most recently added layer, or 0 when there are none.
			int index = 0;
			if(0 < _componentParentLIST.Count)		index = _componentParentLIST[0].Index;
			
			return index;
		}
	}
	
	
	public override void Init()
	{
		SetComponentParent();
		
		List<Block.eAttribute> duplicateLIST = new List<Block.eAttribute>();
		// The loop runs oldest layer first, so older layers claim non-duplicable attributes. If
		// Click sits at positions 0 and 1, the one at position 1 stays enabled and the one at
		// position 0 is disabled.
		for(int idx = _componentParentLIST.Count - 1; 0 <= idx ; --idx)
		{
			_componentParentLIST[idx].Init(duplicateLIST);
		}
	}
	
	public override void Reset()
	{
		InvokeComponent("Reset");
	}
	
	public void AddComponent(int index, BlockComponent comp)
	{
		BlockComponentParent compParent = null;
		for(int i=0; i<_componentParentLIST.Count; ++i)
		{
			if(_componentParentLIST[i].Index == index)
			{
				compParent = _componentParentLIST[i];
				break;
			}
		}
		
		if(null == compParent)
		{
			// A new layer gets its own GameObject on this object's layer and goes to the front.
			// The chain is then rebuilt.
			GameObject go = new GameObject(typeof(BlockComponentParent).ToString());
			go.layer = this.gameObject.layer;
			compParent = go.AddComponent<BlockComponentParent>();
			compParent.Index = index;
			_componentParentLIST.Insert(0, compParent);

			SetComponentParent();
		}
		
		compParent.AddComponent(comp);
	}
	
	protected void SetComponentParent()
	{
		if(0 == _componentParentLIST.Count)	return;
		
		Help.SetParent(_componentParentLIST[0].transform, this.transform, Help.eSetAttachType.RESTORE);
		for(int i=0; i+1<_componentParentLIST.Count; ++i)
		{
			BlockAni blockAni = _componentParentLIST[i].GetBlockComponent(Block.eAttribute.Ani) as BlockAni;
			// When a layer has no BlockAni, the next layer is not reparented in this pass and
			// keeps its current parent.
			if(null != blockAni)
			{
				Help.SetParent(_componentParentLIST[i+1].transform, blockAni.transform, Help.eSetAttachType.RESTORE);
			}
		}
	}

	public void InvokeComponent(string functionName, params object[] objects)
	{
		// The loop runs over a copy, so a handler that adds or removes layers does not change it
		// mid-call.
		BlockComponentParent[] cloneComps = _componentParentLIST.ToArray();
		
		foreach(BlockComponentParent component in cloneComps)
		{
			component.InvokeComponent(functionName, objects);
		}
	}
	
	public BlockComponentParent GetComponentParent(int index)
	{
		foreach(BlockComponentParent cp in _componentParentLIST)
		{
			if(cp.Index == index)		return cp;
		}
		return null;
	}
	
	public BlockComponent[] GetBlockComponents(Block.eAttribute att)
	{
		List<BlockComponent> comps = new List<BlockComponent>();
		
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			BlockComponent comp = compParent.GetBlockComponent(att);
			
			if(null != comp)
			{
				comps.Add(comp);
			}
		}
		
		return comps.ToArray();
	}
	
	public BlockComponent GetBlockComponent(Block.eAttribute att)
	{
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			BlockComponent comp = compParent.GetBlockComponent(att);
			
			// Disabled components, such as losing duplicates, are skipped here. GetBlockComponents
			// returns them as well.
			if((null != comp) && comp.enabled)
			{
				return comp;
			}
		}
		
		return null;
	}
	
	public void RemoveComponent(int index)
	{
		for(int i=0; i<_componentParentLIST.Count; ++i)
		{
			if(_componentParentLIST[i].Index == index)
			{
				BlockComponentParent cp = _componentParentLIST[i];
				// The steps run in order: release, unlist, rebuild the chain, destroy, then Init
				// again. Running Init again recomputes which non-duplicable components stay
				// enabled now that the layer is gone.
				cp.Release();
				
				_componentParentLIST.RemoveAt(i);
				
				SetComponentParent();
				
				Object.Destroy(cp.gameObject);
				
				Init();
				
				break;
			}
		}
	}
	
	public void SetAni(string aniName, MonoBehaviour callBackTarget, string callBackFunctionName, params object[] objects)
	{
		// Sent by name to every component of every layer.
		InvokeComponent("SetAni", aniName, callBackTarget, callBackFunctionName, objects);	
	}

	public void Focus(bool[] show)
	{
		InvokeComponent("Focus", show);
	}
	
	public bool hasAttribute(Block.eAttribute att)
	{
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			// True when any layer holds the attribute and has not switched it off.
			if(compParent.hasAttribute(att))
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void OnOffAttribute(Block.eAttribute att, bool on)
	{
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			compParent.OnOffAttribute(att, on);
		}
	}
	
	public Block.eAttribute[] GetAllActiveAttribute()
	{
		List<Block.eAttribute> lst = new List<Block.eAttribute>();
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			foreach(Block.eAttribute att in compParent.ActiveAttribute)
			{
				lst.Add(att);
			}
		}
		
		return lst.ToArray();
	}
	
	public Block.eAttribute[] GetAllInactiveAttribute()
	{
		List<Block.eAttribute> lst = new List<Block.eAttribute>();
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			foreach(Block.eAttribute att in compParent.InactiveAttribute)
			{
				lst.Add(att);
			}
		}
		
		return lst.ToArray();
	}
	
	public void RestoreOffAttribute()
	{
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			compParent.RestoreOffAttribute();
		}
	}

	public override bool SwapEvent(Block otherBlock)
	{
		int countDelayBreak = 0;
		foreach(BlockComponentParent compParent in _componentParentLIST)
		{
			foreach(BlockComponent comp in compParent.ComponentLIST.Values)
			{
				// Every component gets SwapEvent, with no early exit. The result is true if at
				// least one returned true.
				if(comp.SwapEvent(otherBlock))
				{
					countDelayBreak++;
				}
			}
		}
		return (0 != countDelayBreak);
	}
}
