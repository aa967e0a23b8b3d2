/*
 * Builds a combined bomb from a sequence of bomb indices and fires it. Cross takes the first
 * non-Dummy index as the start. Each later index is looked up in the _bombDatas table to get the
 * next index, a target index and a range that is max-merged into _range. Bomb then either hands
 * the combination to a Rainbow block in the same cell or replaces that cell with a rocket of the
 * combined index and fires it, then resets. ShowRange and ShowRangeWagonRainbow spawn marker
 * objects under the BlockManager, tracked in a list that ClearShowRange destroys.
 */
using UnityEngine;
using System.Collections.Generic;

//=====================================================================
//
//		클래스명 : Bomb_Function
//		부모클래스 : Bomb_Base
//		파일명: Bomb_Function.cs
//		설명 : 폭탄 연계 처리(로켓,번개,빛) 최종 처리
//
//=====================================================================
public class Bomb_Function : Bomb_Base 
{
	/// <summary>
	/// Table keyed by the current combined index (_baseIndex); each entry lists the partner indices
	/// it can combine with and what each combination produces.
	/// </summary>
	public	BombCalcuData[]	_bombDatas = new BombCalcuData[0];
	
	protected int _firstIndex;
	protected int _targetIndex;
	

	// 연계된 폭탄은 보이도록 표시한다.
	protected List<GameObject>	_showRangeObjectLIST = new List<GameObject>();

	public int FirstIndex { get { return _firstIndex; } }

	public int TargetIndex { get { return _targetIndex; } }
	

	//=======================================
	// 로켓, 번개, 박스 보너스 클래스 파괴 매서드 구현
	//=======================================
	public override void BombDestroy()
	{
		// Markers are parented to the BlockManager rather than to this object, so they must be
		// destroyed explicitly or they stay on the board.
		ClearShowRange();
		base.BombDestroy();
	}

	//===================================================
	//
	//		메서드명	: Bomb_Function.Init()
	//		설명		: 폭탄 툴 실행시 초기화 처리
	//===================================================
	public override void Init() 
	{
		// Zeroing the range means the first UpdateRange takes the partner's range wherever it
		// exceeds zero.
		_targetIndex	= 0;
		_index			= 0;
		// With BlockType 0, LastBlockIsRainbow adopts any positive partner type.
		myBlock.BlockType = 0;
		Range			= Vector3.zero;

		ClearShowRange();
	}

	// 리셋 및 다음 사용 가능하도록
	public override void Reset()
	{
		_targetIndex	= 0;
		_index			= 0;
		myBlock.BlockType = 0;
		Range			= Vector3.zero;
		ClearShowRange();
	}

	//========================================================================
	// 결합계산 처리
	//========================================================================
	public int Cross(int bombIndex, bool isOnBomb = false)
	{
		// 첫번째 폭탄 선택용
		if(_index == 0)
		{
			// A Dummy never becomes the start, so the next call is still treated as the first.
			if(bombIndex != (int)eBombType.Dummy)
				_index = bombIndex;
		}
		else
		{
			// ----------------------------
			// 결합 계산 해서 증폭한다.
			// ----------------------------
			foreach(BombCalcuData data in _bombDatas)
			{
				// 베이스로 연산 가능한 폭탄 검색
				if(data._baseIndex != _index)
					continue;

				// 비교해서 연산 가능한지 조사
				foreach(CompareBombCalcuData checkLimitedData in data._bombDatas)
				{
					if(bombIndex != checkLimitedData._baseIndex)
						continue;

					// Example: _index A, incoming B, with a table entry A → {B: next N, include I,
					// range (3,0)}. _index becomes N, _targetIndex becomes InCross(old target, I),
					// and the x range grows to at least 3.
					_index = checkLimitedData._nextIndex;
					_targetIndex = InCross(_targetIndex, checkLimitedData._includeIndex);

					UpdateRange(checkLimitedData._bombRange);
					break;
				}

				// Only the first table entry whose base matches is checked; if it has no matching
				// partner, the combination stays unchanged.
				break;
			}
		}

		if(true == isOnBomb)
		{
			// 결합 연산후 처리되는 Bomb 처리
			Bomb();
		}

		// The target stays 0 after a first call and after any pair the table does not list.
		return _targetIndex;
	}

	/// <summary>
	/// Resolves a target against an include index with the same table. Only the first entry whose
	/// base equals index is checked, and the matching partner's include index is returned; with no
	/// match the include index itself is returned, so a fresh target of 0 usually becomes the
	/// include index.
	/// </summary>
	protected int InCross(int index, int bombIndex)
	{
		foreach(BombCalcuData data in _bombDatas)
		{
			// 베이스로 연산 가능한 폭탄 검색
			if(data._baseIndex != index)
				continue;

			foreach(CompareBombCalcuData checkLimitedData in data._bombDatas)
			{
				if(bombIndex != checkLimitedData._baseIndex)
					continue;

				return checkLimitedData._includeIndex;
			}
			
			break;
		}

		return bombIndex;
	}

	//=============================
	// 처리후 터트림 처리...
	//=============================
	public override bool Bomb()
	{
		BlockManager bm = FindObjectOfType<BlockManager>();

		// 해당 블록에서 처리
		Block block = bm.GetBlock(myBlock.X, myBlock.Y, (int)eLayer.Normal);

		// 레인보우 블록 체크
		int blockIndex = int.Parse(block.FirstBlock);
		bool activeBomb = false;
		// A Rainbow in this cell takes over the whole combination instead of a rocket being
		// spawned.
		if(blockIndex == (int)eBombType.Rainbow)
		{
			block.HP = 0;

			// 레인보우 블록 페이즈 호출
			// Bomb_Base클래스에 기본 블록 속성이 있기 때문에 캐스팅 하여 사용함
			Bomb_Rainbow rainbowBlock = block.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Rainbow;
			// OnBomb returns without acting when myBlock.BlockType is 0, so a colourless
			// combination does not start the rainbow.
			rainbowBlock.OnBomb(_targetIndex, myBlock.BlockType, _range);
			activeBomb = true;
		}
		else
		{
			switch(_index)
			{
				case (int)eBombType.Rocket_H:
				case (int)eBombType.Rocket_V:
				case (int)eBombType.Rocket_C:
				case (int)eBombType.Rocket_X:
					bm.DeleteBlock(block.X, block.Y, block.Layer);
					// The new block keeps the old cell's base block and uses the target index, or
					// _index when the target is 0. Example: target 0 and _index Rocket_V gives a
					// plain Rocket_V.
					Block newBlock = bm.CreateBlock(myBlock.X, myBlock.Y, new int[]{ int.Parse(block.FirstBlock), (_targetIndex != 0)? _targetIndex : _index });

					Bomb_Base bombBlock = newBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
					// The merged range is copied before firing so the spawned rocket uses it
					// instead of its own default.
					bombBlock.Range = _range;
					bombBlock.Bomb();
					activeBomb = true;
					break;

				default: break;
			}
		}

		// Init clears index, target and range before ShowRange, so the markers are rebuilt from
		// the cleared state, not from the combination just fired.
		Init();
		ShowRange();

		if(false == InstanceAvatar.Get<BlockManager>().IsContainCreatedBlocks(myBlock))
			InstanceAvatar.Get<BlockManager>().AddBlockObject(myBlock);

		// True only when a rainbow or rocket was triggered.
		return activeBomb;
	}

	/// <summary>
	/// Takes the partner's position and any positive colour even when it returns false. Only a
	/// movable bomb partner has its range merged and its index fed to Cross, without firing. A
	/// Rainbow partner lacking Move or Bomb therefore still returns false.
	/// </summary>
	public bool LastBlockIsRainbow(Block otherBlock)
	{
		if(otherBlock == null)
			return false;

		if(0 < otherBlock.BlockType)
			myBlock.BlockType = otherBlock.BlockType;

		// 다른블록과의 스왑 처리
		bool isRainbow = (otherBlock.Index == (int)eBombType.Rainbow);

		myBlock.X = otherBlock.X;
		myBlock.Y = otherBlock.Y;
		
		// 폭탄 블록만 처리하도록 한다.
		if(false == otherBlock.hasAttribute(Block.eAttribute.Move))
			return false;

		if(false == otherBlock.hasAttribute(Block.eAttribute.Bomb))
			return false;

		Bomb_Base bombBase = otherBlock.GetComponentInChildren(typeof(Bomb_Base)) as Bomb_Base;
		UpdateRange(bombBase.Range);

		Cross(bombBase._index);

		return isRainbow;
	}	

	/// <summary>
	/// Component-wise maximum on x and y only; z is left as is. Example: (1,0) merged with (3,1)
	/// gives (3,1).
	/// </summary>
	protected void UpdateRange(Vector3 range)
	{
		_range.x = (_range.x > range.x)? _range.x : range.x;
		_range.y = (_range.y > range.y)? _range.y : range.y;
	}
	

	//======================================
	// 터트릴 범위 초기화
	//======================================
	public void ClearShowRange()
	{
		foreach(GameObject includeObject in _showRangeObjectLIST)
			Destroy(includeObject);

		_showRangeObjectLIST.Clear();
	}

	//======================================
	// 터트릴 범위 보여주기
	//======================================
	public void ShowRange()
	{
		ClearShowRange();

		BlockManager bm = InstanceAvatar.Get<BlockManager>();

		// The resolved target is preferred and the raw index is used only when no target exists.
		int showIndex = (_targetIndex != 0)? _targetIndex : _index;

		List<Vector2> showPosLIST = null; 
		// The branch is chosen by _index, while showIndex is passed to the rainbow preview as the
		// kind of bomb each same-colour block would become.
		if(_index == (int)eBombType.Rainbow)
		{
			showPosLIST = Bomb_Rainbow.ShowRange(showIndex, myBlock.BlockType, _range);
		}
		else
		{
			switch(showIndex)
			{
			case ((int)eBombType.Rocket_H):
				showPosLIST = Bomb_Horizon.ShowRange(_range, myBlock.Y);
				break;

			case ((int)eBombType.Rocket_V):
				showPosLIST = Bomb_Vertical.ShowRange(_range, myBlock.X);
				break;

			case ((int)eBombType.Rocket_C):
				showPosLIST = Bomb_Cross.ShowRange(_range, myBlock.X, myBlock.Y);
				break;

			case ((int)eBombType.Rocket_X):
				showPosLIST = Bomb_Wide.ShowRange(_range, myBlock.X, myBlock.Y);
				break;

			default: break;
			}
		}

		if(null != showPosLIST)
		{
			foreach(Vector2 pos in showPosLIST)
			{
                // Each cell gets its own new marker instance, placed in board units scaled by
                // _blockSize.
                GameObject include = Singleton<ResourceLoader>.Instance.GetPrefab("05. Prefabs/07. Object/100. Etc/IncludeBlockRange");
				Help.SetParent(include.transform, bm.transform, Help.eSetAttachType.RESTORE);
				include.transform.localPosition = new Vector3(pos.x * bm._blockSize, pos.y * bm._blockSize, 0.0f);

				_showRangeObjectLIST.Add(include);
			}
		}
	}

	/// <summary>
	/// Same rocket previews as ShowRange, but centred on each pickup cell that holds a non-wagon
	/// block instead of on this block. Overlapping ranges are not deduplicated, so each range adds
	/// its own markers.
	/// </summary>
	public void ShowRangeWagonRainbow(List<Vector2> pickupPosLIST)
	{
		ClearShowRange();

		BlockManager bm = InstanceAvatar.Get<BlockManager>();
		
		int showIndex = (_targetIndex != 0)? _targetIndex : _index;
		if(null != pickupPosLIST)
		{
			foreach(Vector2 wagonPos in pickupPosLIST)
			{
				Block block = bm.GetBlock((int)wagonPos.x, (int)wagonPos.y, (int)eLayer.Normal);
				if((null == block) || (block.hasAttribute(Block.eAttribute.Wagon)))
					continue;

				List<Vector2> showPosLIST = null; 
				switch(showIndex)
				{
				case ((int)eBombType.Rocket_H):
					showPosLIST = Bomb_Horizon.ShowRange(_range, block.Y);
					break;

				case ((int)eBombType.Rocket_V):
					showPosLIST = Bomb_Vertical.ShowRange(_range, block.X);
					break;

				case ((int)eBombType.Rocket_C):
					showPosLIST = Bomb_Cross.ShowRange(_range, block.X, block.Y);
					break;

				case ((int)eBombType.Rocket_X):
					showPosLIST = Bomb_Wide.ShowRange(_range, block.X, block.Y);
					break;

				default: break;
				}

				if(null != showPosLIST)
				{
					foreach(Vector2 pos in showPosLIST)
					{
                        GameObject include = Singleton<ResourceLoader>.Instance.GetPrefab("05. Prefabs/07. Object/100. Etc/IncludeBlockRange");
						Help.SetParent(include.transform, bm.transform, Help.eSetAttachType.RESTORE);
						include.transform.localPosition = new Vector3(pos.x * bm._blockSize, pos.y * bm._blockSize, 0.0f);
				
						_showRangeObjectLIST.Add(include);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// One partner entry: the incoming index to match, the index the combination becomes, the
	/// include index fed to InCross, and the range to merge.
	/// </summary>
	[System.Serializable]
	public class CompareBombCalcuData
	{
		public int		_baseIndex;
		public int		_nextIndex;
		public int		_includeIndex;
		public Vector3	_bombRange = Vector3.zero;
	}

	[System.Serializable]
	public class BombCalcuData
	{
		public int						_baseIndex;
		public CompareBombCalcuData[]	_bombDatas = new CompareBombCalcuData[0];
	}
}
