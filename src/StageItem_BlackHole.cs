/*
 * Stage item that turns a chosen block into a block of index 2005 and then triggers it. While
 * active it registers itself as the BlockManager click handler, validates each clicked block and
 * marks the choice with a select effect; Use refuses until a block is chosen. Production then runs
 * in steps driven by _step. Step 0 records the target's index, type and bomb range, replaces the
 * block and starts a half-second TimeDelay whose finish calls Production again. Step 1 fires the
 * new block's Bomb_Rainbow with the recorded values and ends production, clearing the effect and
 * click handler.
 */
using UnityEngine;

public class StageItem_BlackHole : BaseItem
{
	protected bool _isOnClick = false;
	protected int _targetIndex = 0;
	protected int _blockType = 0;
	protected GameObject _effectSelectObject;
	protected Vector3 _range = Vector3.zero;
	protected Point targetPoint;
	public Block.eAttribute[] _dontSelects = new Block.eAttribute[0];
	public string _productionPrefabPath = string.Empty;
	public string _productionTimeDelay = "05. Prefabs/07. Object/Production/TimeDelay";
	public string _nextStepName;

	protected override void Awake ()
	{
		base.Awake ();
		targetPoint = new Point(0, 0);
	}
	public override void OnEnter ()
	{
		base.OnEnter ();
		SetCallback ();
		_targetIndex = 0;
		_blockType = 0;
		_range = Vector3.zero;
	}
	public override void OnLeave ()
	{
		DeleteEffect ();
		_isOnClick = false;
		BlockManager blockManager = InstanceAvatar.Get <BlockManager>();
		blockManager._callBackObjectAtClick = null;
		blockManager._callBackFunctionNameAtClick = string.Empty;
		base.OnLeave ();
	}
	public void OnClickItem (object o)
	{
		Block block = o as Block;
		if (null != block &&
		    block.IsNormalBlock() &&
		    false == block.IsLockBlock())
		{
			bool isEnable = true;
			foreach (var attri in _dontSelects)
			{
				if (null != block.GetBlockComponent (attri))
				{
					isEnable = false;
					break;
				}
			}
			if (true == isEnable)
			{
				targetPoint.x = block.X;
				targetPoint.y = block.Y;
				_isOnClick = true;
				DeleteEffect ();
				_effectSelectObject = InstanceAvatar.Get <EffectManager>().CreateEffect (block.gameObject.transform.parent, "SelectBlock", block.transform.localPosition);
			}
			else
			{
				Popup_MessageBox.Create (SlXmlMgr.Instance.GetUIText(10572), string.Empty, string.Empty, "Alram");
			}
		}
		else
		{
			Popup_MessageBox.Create (SlXmlMgr.Instance.GetUIText(10572), string.Empty, string.Empty, "Alram");
		}
		// The click handler is registered again after every click, valid or not, so the player can
		// change the choice.
		SetCallback ();
	}
	public override bool Use ()
	{
		if (false == _isOnClick)
		{
			ShowErrorMessage (_showMessageID);
			return false;
		}
		
		if (base.Use ())
		{
			// Starts the step sequence at 0; later steps arrive from the TimeDelay callback.
			Production (null);
			return true;
		}

		return false;
	}
	public override void Production (GameObject obj)
	{
		if(null != obj)
		{
			// The finished TimeDelay object is passed in and destroyed here.
			GameObject.Destroy (obj);
		}
		
		switch (_step)
		{
		case 0 :
			StartCreateBlock ();
			break;
		case 1 :
			OnActionBlock ();
			break;
		default :
			ProductionEnd ();
			break;
		}

		++_step;
	}
	protected void SetCallback ()
	{
		BlockManager blockManager = InstanceAvatar.Get <BlockManager>();
		blockManager._callBackObjectAtClick = this.gameObject;
		blockManager._callBackFunctionNameAtClick = "OnClickItem";
	}
	protected void DeleteEffect ()
	{
		if (null != _effectSelectObject)
		{
			GameObject.Destroy (_effectSelectObject);
		}
		_effectSelectObject = null;
	}

	protected void StartCreateBlock ()
	{
		int color = 0;
		var block = InstanceAvatar.Get<BlockManager>().GetBlock (targetPoint.x, targetPoint.y, 1);

		if (null != block)
		{
			_targetIndex = block.Index;
			_blockType = block.BlockType;
			
			// When the target already has index 2005, a random block type is used instead;
			// Random.Range excludes its upper bound, so adding 1 gives 1 to MaxBlockType.
			if (2005 == _targetIndex)
			{
				_blockType = Random.Range (0, Singleton<StringData>.Instance.GetInt("MaxBlockType")) + 1;
			}
			var attrBomb = block.GetBlockComponent (Block.eAttribute.Bomb) as Bomb_Base;
			if (null != attrBomb)
			{
				_range = attrBomb.Range;
			}
			
			color = block.BlockType;
			block.BlockDestroy ();
		}
		var blockRainbow = InstanceAvatar.Get<BlockManager>().CreateBlock (targetPoint.x, targetPoint.y, new int[]{2005});
		blockRainbow.SetAni ("Change");
		
		var goTimeDelay = StartObjectProduction (_productionTimeDelay, "ProductionPosition");
		goTimeDelay.GetComponent <TimeDelay>()._duration = 0.5f;
	}
	protected void OnActionBlock ()
	{
		var block = InstanceAvatar.Get<BlockManager>().GetBlock (targetPoint.x, targetPoint.y, 1);
		if (null != block)
		{
			var attrBomb = block.GetBlockComponent (Block.eAttribute.Bomb) as Bomb_Rainbow;
			if(null != attrBomb)
			{
				attrBomb.OnBomb (_targetIndex, _blockType, _range);
			}
			else
			{
				// If the replacement has no Bomb_Rainbow component, the block is just destroyed.
				block.BlockDestroy();
			}
		}
		
		InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
		ProductionEnd();
	}
}
