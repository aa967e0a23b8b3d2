/*
 * Runs the Rainbow bonus. When triggered by a swap, damage or OnBomb, it stores a target index and
 * a colour, searches the board for eligible blocks and sends lightning effects at them one by one
 * every _repeatTime via Invoke. Each effect's callback converts or queues its block in
 * _changedBlocks. Once no targets remain and _laserCount is zero, ActiveChangedBlocks fires the
 * queued bombs through EventCountManager, deals one damage to the other queued blocks, and
 * destroys the rainbow. Wagon mode takes its targets from pickup positions, walks them in list
 * order and finishes through the overload of ActiveChangedBlocks.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

//=====================================================================
//
//		클래스명 : Bomb_Rainbow
//		부모클래스 : Bomb_Base
//		파일명: Bomb_Rainbow.cs
//		설명 : 레인보우 보너스
//
//=====================================================================
public class Bomb_Rainbow : Bomb_Base 
{
	/// <summary>
	/// Only decides whether WagonDrag destroy effects are spawned while the queued blocks are
	/// resolved.
	/// </summary>
	protected enum eMode
	{
		Normal = 0,	// 일반 폭탄 처리
		Wagon,		// 수레에서 폭탄 처리
	}
	
	/// <summary>
	/// Delay in seconds passed to Invoke between lightning launches.
	/// </summary>
	public float	_repeatTime = 0.1f;

	/// <summary>
	/// Counts lightning effects launched whose callback has not run yet. Launches increment it and
	/// callbacks decrement it, and finishing waits for it to reach zero.
	/// </summary>
	protected int	_laserCount;
	protected eMode _mode;

	/// <summary>
	/// A value of 0 or -1 means targets are only hit, not converted. OnSearch sets -1 for a Rainbow
	/// trigger, which also lifts the colour filter.
	/// </summary>
	protected int	_targetIndex;	// 변환할 블록 인덱스
	/// <summary>
	/// Set by SwapEvent to the partner's FirstBlock index when that differs from its Index; Reset
	/// sets it back to 0.
	/// </summary>
	protected int	_baseIndex;		

	// 변경할 블락
	protected List<Block>	_targetBlocks = new List<Block>();
	
	// 변경된 블락
	protected List<Block>	_changedBlocks = new List<Block>();
	
	public override void Reset()
	{
		_baseIndex = 0;
		
		_mode = eMode.Normal;

		myBlock.BlockType = 0;
		_changedBlocks.Clear();
	}
	

	public override void OnDeath(){}

	/// <summary>
	/// Returns false while lightning is pending. If the search finds nothing and no effect is in
	/// flight, the rainbow destroys itself at once and returns true.
	/// </summary>
	public override bool Bomb()
	{
		myBlock.ClearState();
		myBlock.addState(Block.eState.LOCK);
		
		// 폭발 돌입 결정
		if(OnBombEffect())
		{
			return false;
		}
		else
		{
			// 연출이 없는 경우는 즉시 폭발.
			if(0 < _laserCount)
				return false;

			myBlock.HP = 0;
			BombDestroy();
			return true;
		}
	}

	/// <summary>
	/// Rescans the board on every call, so blocks already handled are left out only by
	/// IsEnableAdd's checks. One random target is locked and sent a lightning effect whose callback
	/// is ChangeBlock, then the method schedules itself again. The chain stops when a scan finds no
	/// target.
	/// </summary>
	public override bool OnBombEffect()
	{
		OnSearch(_targetIndex);
		
		BlockManager bm = InstanceAvatar.Get<BlockManager>();

		bool isActive = false;
		// The loop launches at most one effect per call; the break follows the first launch.
		while(0 < _targetBlocks.Count)
		{
			int index = UnityEngine.Random.Range(0, _targetBlocks.Count);
			
			Block targetBlock = _targetBlocks[index];
			Vector3 blockPos = new Vector3(targetBlock.X, targetBlock.Y, 0.0f);

			_targetBlocks.RemoveAt(index);
			if(null == targetBlock)
				continue;


			// 번개 이펙트가 블록상에 위치 할 수 있도록 처리
			targetBlock.addState(Block.eState.LOCK);

			GameObject laser = EffectManager.Instance.CreateEffect(myBlock._effectTransform, "lightningbolt");
			EffectLightningBolt arc = laser.GetComponent<EffectLightningBolt>();
			arc.Show(myBlock.transform.position, targetBlock.transform.position, gameObject, "ChangeBlock", targetBlock);

			_laserCount++;
			isActive = true;
			break;
		}
		
		if(isActive)
		{
			Invoke("OnBombEffect", _repeatTime);
		}
		
		return isActive;
	}

	/// <summary>
	/// 번개가 도달한 블록 변환 처리
	/// </summary>
	protected void ChangeBlock(object obj)
	{
		// Decremented first so that a skipped or already destroyed target still counts as
		// finished.
		_laserCount--;
		BlockManager bm = FindObjectOfType<BlockManager>();

		Block targetBlock = obj as Block;
		Vector3 blockPos = new Vector3(targetBlock.X, targetBlock.Y, 0.0f);

		// 데이터가 있고....파괴처리 아직 안된 블럭만....
		if(null != targetBlock && 0 != targetBlock.HP)
		{
			targetBlock.ClearState();
			targetBlock.addState(Block.eState.IGNORE);

			// 바꿀 블록 존재하지 않는 경우 그냥 터트림.
			if((_targetIndex == 0) || (_targetIndex == -1) || targetBlock.hasAttribute(Block.eAttribute.Bomb))
			{
				// With no conversion index, or a target that is already a bomb, the block is only
				// queued to be hit or fired.
				_changedBlocks.Add(targetBlock);
				targetBlock.SetAni("bonus_turn");
			}
			else
			{
				// If no info exists for the target index, the block is neither converted nor
				// queued.
				BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_targetIndex);

				if(null != blockInfo)
				{
					// 폭탄 블럭 추가시 설정 
					if(blockInfo._attributeLIST.Contains(Block.eAttribute.Bomb))
					{
						// Example: a Rocket_H or Rocket_V target becomes 2001 or 2002, because the
						// integer Random.Range excludes its upper bound 3.
						int index = _targetIndex;
						switch(index)
						{
						case ((int)eBombType.Rocket_H):
						case ((int)eBombType.Rocket_V):
							index = 2000 + UnityEngine.Random.Range(1, 3);
							break;
						default: break;
						}

						// The new block keeps the old block's base index under the converted bomb.
						int blockIndex = int.Parse(targetBlock.FirstBlock);

						bm.DeleteBlock(targetBlock.X, targetBlock.Y, targetBlock.Layer);
						targetBlock = bm.CreateBlock((int)blockPos.x, (int)blockPos.y, new int[]{blockIndex, index});
						targetBlock.addState(Block.eState.IGNORE);
						targetBlock.HP = 0;

						Bomb_Base bomb = targetBlock.GetComponentInChildren(typeof(Bomb_Base)) as Bomb_Base;
						// Only a created block that has a Bomb_Base gets the rainbow's range and
						// is queued.
						if(null != bomb)
						{
							bomb.Range = _range;
							_changedBlocks.Add(targetBlock);

							targetBlock.SetAni("bonus_turn");
						}
						
					}
					else 
					{
						_changedBlocks.Add(targetBlock);
						
						targetBlock.SetAni("bonus_turn");
					}					
				}

			}
		}

		// Called after every callback, but it acts only once the last effect has returned and the
		// target list is empty.
		ActiveChangedBlocks();
	}

	
	/// <summary>
	/// Resolves the queue once. Queued bombs are flagged IGNORE and handed to EventCountManager;
	/// other blocks take one Normal damage, splash when their HP reaches 0, and show a wagon effect
	/// in Wagon mode. Then the queue is cleared and the rainbow destroys itself.
	/// </summary>
	protected void ActiveChangedBlocks()
	{
		if((0 >= _targetBlocks.Count) && (0 >= _laserCount))
		{
			EventCountManager ecm = EventCountManager.Instance;

			BlockManager bm = InstanceAvatar.Get<BlockManager>();

			foreach(Block changedBlock in _changedBlocks)
			{
				changedBlock.ClearState();

				Bomb_Base b = changedBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
				if((b != null))
				{
					changedBlock.addState(Block.eState.IGNORE);
					ecm.instanceBomb(changedBlock);

					if(eMode.Wagon == _mode)
						WagonDrag.CreateBlockDestroyEffect(0.08333f, changedBlock.transform.position);
				}
				else
				{
					if(bm.OnOneDamage(changedBlock.X, changedBlock.Y, myBlock, eDamageType.Normal
						, 1, changedBlock.Layer))
					{
						if(eMode.Wagon == _mode)
							WagonDrag.CreateBlockDestroyEffect(0.08333f, changedBlock.transform.position);

						if(0 == changedBlock.HP)
						{
							changedBlock.OnSplashToObject();
						}
					}
				}
			}

			_changedBlocks.Clear();

			myBlock.HP = 0;
			BombDestroy();
		}
		
	}
	

	/// <summary>
	/// The wagon-mode variant differs in two ways: blocks whose FirstBlock is Dummy are destroyed
	/// directly, and queued bombs receive this rainbow's Range before firing.
	/// </summary>
	protected void ActiveChangedBlocks(int targetIndex)
	{
		if((0 >= _targetBlocks.Count) && (0 >= _laserCount))
		{
			EventCountManager ecm = EventCountManager.Instance;

			BlockManager bm = InstanceAvatar.Get<BlockManager>();

			foreach(Block changedBlock in _changedBlocks)
			{
				changedBlock.ClearState();

				int index = int.Parse(changedBlock.FirstBlock);
				if(index == ((int)eBombType.Dummy))
				{
					changedBlock.BlockDestroy();
					if(eMode.Wagon == _mode)
						WagonDrag.CreateBlockDestroyEffect(0.08333f, changedBlock.transform.position);

					continue;
				}

				Bomb_Base b = changedBlock.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
				if((b != null))
				{
					b.Range = Range;

					changedBlock.addState(Block.eState.IGNORE);
					ecm.instanceBomb(changedBlock);

					if(eMode.Wagon == _mode)
						WagonDrag.CreateBlockDestroyEffect(0.08333f, changedBlock.transform.position);
				}
				else
				{
					if(bm.OnOneDamage(changedBlock.X, changedBlock.Y, myBlock, eDamageType.Normal
						, 1, changedBlock.Layer))
					{
						if(eMode.Wagon == _mode)
							WagonDrag.CreateBlockDestroyEffect(0.08333f, changedBlock.transform.position);
						
						if(0 == changedBlock.HP)
						{
							changedBlock.OnSplashToObject();
						}
					}
				}
			}

			_changedBlocks.Clear();

			myBlock.HP = 0;
			BombDestroy();
		}
	}
	
	/// <summary>
	/// Ignored when the component is disabled or there is no source. A missile source supplies its
	/// owner's index and colour; any other block supplies its own FirstBlock and BlockType.
	/// </summary>
	public override bool OnDamage(Block otherBlock, int x, int y, eDamageType dmgType, int damage = 1)
	{
		if(false == this.enabled)
			return false;

		if(null == otherBlock)
			return false;

		int targetIndex = 0;

		myBlock.addState(Block.eState.LOCK);

		// 터치, 다른 폭탄, 롤링업폭탄 동작 처리 해야함..
		if(otherBlock.hasAttribute(Block.eAttribute.Missile))
		{
			Missile missile = otherBlock.GetBlockComponent(Block.eAttribute.Missile) as Missile;

			targetIndex = missile.OwnIndex;
			myBlock.BlockType = missile.OwnBlockType;
		}
		else
		{
			myBlock.BlockType = otherBlock.BlockType;
			targetIndex = int.Parse(otherBlock.FirstBlock);

			myBlock.BlockType = otherBlock.BlockType;
		}

		OnBomb(targetIndex);
		return true;
	}


	/// <summary>
	/// A missile partner fires with its owner's index, colour and range. A partner that is not a
	/// normal block makes the swap fail. A normal partner gives its colour, its Index as the target
	/// and any bomb range, and is destroyed unless locked. With no partner, the rainbow fires with
	/// target 0 only if it already has a colour.
	/// </summary>
	public override bool SwapEvent(Block otherBlock)
	{
		if(false == this.enabled)
			return false;

		// Swap stays false while processing and is set back to true only when the swap succeeds.
		myBlock.Swap = false;

		int targetIndex = 0;
		if(null != otherBlock)
		{
			if(otherBlock.hasAttribute(Block.eAttribute.Missile))
			{
				Missile missile = otherBlock.GetBlockComponent(Block.eAttribute.Missile) as Missile;

				// 바꿀 블락을 터치.. 폭탄 터치
				OnBomb(missile.OwnIndex, missile.OwnBlockType, missile.OwnRange);
				return true;
			}

			// 일반 블락만 강제 처리 씹힘(폭탄 계열)
			if(otherBlock.IsNormalBlock() == false)
				return false;

			int blockIndex = int.Parse(otherBlock.FirstBlock);

			myBlock.BlockType = otherBlock.BlockType;
			targetIndex = otherBlock.Index;

			// 바뀔 블럭 저장(결합시 처리 하기 위하여)
			if(blockIndex != targetIndex)
				_baseIndex = blockIndex;

			// 합성 계산을 위한 범위 데이타 백업
			Bomb_Base bombBlock = otherBlock.GetComponentInChildren<Bomb_Base>();
			if(null != bombBlock)
				_range = bombBlock.Range;


			if(false == otherBlock.IsLockBlock())
			{
				if(otherBlock.IsNormalBlock() || (otherBlock.Index == ((int)eBombType.Rainbow)))
				{
					otherBlock.Show(false);
					otherBlock.HP = 0;
					otherBlock.BlockDestroy();
				}
			}
		}
		else
		{
			// 처리 없음.
			if(myBlock.BlockType == 0)
				return false;
		}	

		OnBomb(targetIndex);
		myBlock.Swap = true;
		return true;
	}

	/// <summary>
	/// A colour of 0 means the rainbow was combined with a colourless bonus, so nothing happens.
	/// </summary>
	public void OnBomb(int targetIndex, int blockType, Vector3 range)
	{
		// 보너스 블럭을 색상 블럭에 섞은경우..
		// 처리 안함.
		if(0 == blockType)
			return;

		myBlock.BlockType = blockType;
		_range = range;

		OnBomb(targetIndex);
	}

	public void OnBomb(int type)
	{
		_targetIndex	= type;

		Bomb();
	}
	
	//============================================
	// 전체 맵을 체크해서 타입에 따른 블럭 검색
	//============================================
	protected void OnSearch(int targetIndex)
	{
		// Rebuilds the target list from scratch on each call.
		_targetBlocks.Clear();

		switch(targetIndex)
		{
		// A Rainbow trigger becomes -1, which disables both the colour filter and block
		// conversion.
		case (int)eBombType.Rainbow: _targetIndex = -1; break;
		default: _targetIndex = targetIndex; break;
		}
		
		BlockManager bm = InstanceAvatar.Get<BlockManager>();
		for(int y = 0; y < bm._heightCount; ++y)
		{
			for(int x = 0; x < bm._widthCount; ++x)
			{
				Block block = bm.GetBlock(x, y, (int)eLayer.Normal);

				if(false == IsEnableAdd(block))
					continue;

				// 레인보우인 경우는 모드 모두 처리하기 위해 타입 체크 없앰.
				if((-1 != _targetIndex) && (block.BlockType != myBlock.BlockType))
					continue;

				// Among bombs, only Rocket_H, Rocket_V and Rocket_X can be targets.
				if(block.hasAttribute(Block.eAttribute.Bomb) == true)
				{
					switch(block.Index)
					{
					case ((int)eBombType.Rocket_H):
					case ((int)eBombType.Rocket_V):
					case ((int)eBombType.Rocket_X):
						break;
					default: continue;
					}
				}

				// Inserting at a random position shuffles the list. Example: with 2 entries, the
				// new block goes to index 0, 1 or 2.
				_targetBlocks.Insert(UnityEngine.Random.Range(0, _targetBlocks.Count + 1), block);
			}
		}
	}

	//=======================================
	//
	//	검색에 추가할 수 있는지 체크
	//
	//=======================================
	protected bool IsEnableAdd(Block targetBlock)
	{
		// Rejects empty cells, blocks already queued, the rainbow itself, blocks with any state,
		// non-normal blocks, captured blocks, undamageable blocks and blocks with no HP left.
		if(null == targetBlock)
			return false;

		if(true == _changedBlocks.Contains(targetBlock))
			return false;

		if(myBlock == targetBlock)
			return false;

		// 무시할 블록 체크
		if(targetBlock.isState())
			return false;

		// 일반 블록만 처리
		if(false == targetBlock.IsNormalBlock())
			return false;

		// 캡쳐 블럭 제외
		if(targetBlock.hasAttribute(Block.eAttribute.Capture))
			return false;

		// 폭발 하지 않는 블럭
		if(false == targetBlock.hasAttribute(Block.eAttribute.DamageEnable)) 
			return false;

		if(0 >= targetBlock.HP)
			return false;

		return true;
	}

	// 수레 위치별로 모드 처리 시작
	public void OnBombWagonMode(List<Vector2> pickupPosLIST, int targetIndex, Vector3 range)
	{
		// In wagon mode the targets are exactly the blocks at the pickup cells, in list order and
		// flagged IGNORE, with no colour filter or IsEnableAdd check.
		_mode = eMode.Wagon;

		_targetIndex	= targetIndex;
		Range			= range;		

		// 무시할 블록 체크
		myBlock.addState(Block.eState.LOCK);


		// 인디케이터 위치로 지정된 위치의 블록을 처리한다. 
		// 처리되면 타겟블록으로 등록시킨다.
		_targetBlocks.Clear();
		BlockManager bm = FindObjectOfType<BlockManager>();
		foreach(Vector2 pickupPos in pickupPosLIST)
		{
			Block block = bm.GetBlock((int)pickupPos.x, (int)pickupPos.y, Static._targetLayer);
			if((null != block) && (block != myBlock))
			{
				block.addState(Block.eState.IGNORE);
				_targetBlocks.Add(block);
			}
		}

		// Starts the sequential chain; if nothing was collected, it finishes immediately.
		OnInvokeCreateBlock();
	}

	/// <summary>
	/// Target 0 means every collected block is only hit. Besides the pickup cells, every eligible
	/// block on the board whose Index equals targetBlockIndex is added.
	/// </summary>
	public void OnBlockDestroyWagonMode(List<Vector2> pickupPosLIST, int targetBlockIndex)
	{
		_mode = eMode.Wagon;
		_targetIndex	= 0;

		// 무시할 블록 체크
		myBlock.addState(Block.eState.LOCK);


		// 인디케이터 위치로 지정된 위치의 블록을 처리한다. 
		// 처리되면 타겟블록으로 등록시킨다.
		_targetBlocks.Clear();
		BlockManager bm = FindObjectOfType<BlockManager>();
		foreach(Vector2 pickupPos in pickupPosLIST)
		{
			// The rainbow's own cell is skipped even before the block comparison.
			if(myBlock.X == (int)pickupPos.x && myBlock.Y == (int)pickupPos.y)
				continue;

			Block block = bm.GetBlock((int)pickupPos.x, (int)pickupPos.y, Static._targetLayer);
			if((null != block) && (block != myBlock))
			{
				block.addState(Block.eState.IGNORE);
				_targetBlocks.Add(block);
			}
		}

					//========================================
                    // 전체 블록에서 제거될 인덱스 블락을 검색 해서
                    // 삭제되도록 처리하는 부분..
					//========================================
		for(int y = 0; y < bm._heightCount; ++y)
		{
			for(int x = 0; x < bm._widthCount; ++x)
			{
				Block block = bm.GetBlock(x, y, Static._targetLayer);
				if(null == block)
					continue;

				if(block.Index != targetBlockIndex)
					continue;

				if(false == IsEnableAdd(block))
					continue;

				block.addState(Block.eState.IGNORE);
				_targetBlocks.Add(block);
			}
		}

		OnInvokeCreateBlock();
	}

	// 수레에 의한 처라 되도록...
	protected void CreateBlockWagonMode(object obj)
	{
		// A null argument skips the decrement and the conversion, and only tries to finish.
		BlockManager bm = FindObjectOfType<BlockManager>();
		if(null != obj)
		{
			_laserCount--;

			Block targetBlock = obj as Block;
			
			// 데이터가 있고....파괴처리 아직 안된 블럭만....
			if(null != targetBlock && 0 != targetBlock.HP)
			{
				targetBlock.ClearState();
				targetBlock.addState(Block.eState.IGNORE);

				if(targetBlock.Index == (int)eBombType.Dummy)
				{
					_changedBlocks.Add(targetBlock);
				}
				// 바꿀 블록 존재하지 않는 경우 그냥 터트림.
				else if((_targetIndex == 0) || (_targetIndex == -1))
				{
					_changedBlocks.Add(targetBlock);
					targetBlock.SetAni("bonus_turn");
				}
				else
				{
					BlockInfo blockInfo = Singleton<BlockInfoLIST>.Instance.GetBlockInfo(_targetIndex);

					if(null != blockInfo)
					{
						// Unlike ChangeBlock, the target index is used as is, with no rocket
						// randomisation and no bomb-attribute check.
						int index = _targetIndex;

						int blockIndex = int.Parse(targetBlock.FirstBlock);
						int x = targetBlock.X;
						int y = targetBlock.Y;

						bm.DeleteBlock(targetBlock.X, targetBlock.Y, targetBlock.Layer);
						targetBlock = bm.CreateBlock(x, y, new int[]{blockIndex, index});
						_changedBlocks.Add(targetBlock);
						targetBlock.SetAni("bonus_turn");
					}
				}
			}
		}

		ActiveChangedBlocks(_targetIndex);
	}

	/// <summary>
	/// Takes targets from the front of the list, in order, and launches one effect per call. It
	/// reschedules only while targets remain, so the last callback is what finishes the chain. With
	/// an empty list on entry, it finishes directly.
	/// </summary>
	protected void OnInvokeCreateBlock()
	{
		if(0 < _targetBlocks.Count)
		{
			Block targetBlock = _targetBlocks[0];
			_targetBlocks.RemoveAt(0);

			targetBlock.ClearState();
			targetBlock.addState(Block.eState.IGNORE);

			GameObject laser = EffectManager.Instance.CreateEffect(myBlock._effectTransform, "lightningbolt");
			EffectLightningBolt arc = laser.GetComponent<EffectLightningBolt>();
			arc.Show(myBlock.transform.position, targetBlock.transform.position, gameObject, "CreateBlockWagonMode", targetBlock);

			_laserCount++;

			if(0 < _targetBlocks.Count)
				Invoke("OnInvokeCreateBlock", _repeatTime);
		}
		else
		{
			ActiveChangedBlocks(_targetIndex);
		}
	}


	/// <summary>
	/// Preview of what a rainbow of this colour would hit: every damageable, movable, matchable
	/// same-colour block with HP left, excluding event blocks. Rocket_C and Rocket_X add each
	/// block's full range without duplicates; Rocket_H, Rocket_V and Rainbow add only the block's
	/// own cell; any other index adds nothing.
	/// </summary>
	public static List<Vector2> ShowRange(int index, int blockType, Vector3 range)
	{
		List<Vector2> showPosLIST = new List<Vector2>();

		BlockManager bm = FindObjectOfType<BlockManager>();
		for(int y = 0; y < bm._heightCount; ++y)
		{
			for(int x = 0; x < bm._widthCount; ++x)
			{
				Block block = bm.GetBlock(x, y, (int)eLayer.Normal);
				if(null == block)
					continue;

				// 블럭 타입
				if(block.BlockType != blockType)
					continue;

				// 이벤트 블록 제외
				if(Singleton<EventBlocks>.Instance.IsEventBlock(block))
					continue;

				if(false == block.hasAttribute(Block.eAttribute.DamageEnable))
					continue;

				if(false == block.hasAttribute(Block.eAttribute.Move))
					continue;

				if(false == block.hasAttribute(Block.eAttribute.Match))
					continue;

				if(0 >= block.HP)
					continue;

				switch(index)
				{
				case ((int)eBombType.Rocket_C):
					{
						List<Vector2> rocketCList = Bomb_Cross.ShowRange(range, block.X, block.Y);
						foreach(Vector2 rocketC in rocketCList)
							if(false == showPosLIST.Contains(rocketC))
								showPosLIST.Add(rocketC);
					}

					break;

				case ((int)eBombType.Rocket_X):
					{
						List<Vector2> rocketXList = Bomb_Wide.ShowRange(range, block.X, block.Y);
						foreach(Vector2 rocketX in rocketXList)
							if(false == showPosLIST.Contains(rocketX))
								showPosLIST.Add(rocketX);
					}

					break;

				case ((int)eBombType.Rocket_H): 
				case ((int)eBombType.Rocket_V):
				case ((int)eBombType.Rainbow):
					showPosLIST.Add(new Vector2(x, y));

					break;

				default: break;
				}
			}
		}
		return showPosLIST;
	}
}
