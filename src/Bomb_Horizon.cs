using UnityEngine;

using System.Collections.Generic;

//=====================================================================
//
//		클래스명 : Bomb_Horizon
//		부모클래스 : Bomb_Base
//		파일명: Bomb_Horizon.cs
//		설명 : 로켓번개
//
//=====================================================================
public class Bomb_Horizon : Bomb_Base {
	/// <summary>
	/// A fresh horizontal rocket covers one row: range.y of 0 gives a half-width of 0.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_range = new Vector3(1f, 0f, 0f);
	}

	public override void Reset()
	{
		base.Reset();
		_range = new Vector3(1f, 0f, 0f);
	}
				
				
	// 스왑으로 호출되는 메서드
	public override bool SwapEvent(Block otherBlock)
	{
		// Only a rocket partner is destroyed; any other partner is left untouched and false is
		// returned.
		if(!base.SwapEvent(otherBlock))
			return false;

		if((int)eBombType.Rocket_H == otherBlock.Index || (int)eBombType.Rocket_V == otherBlock.Index || (int)eBombType.Rocket_X == otherBlock.Index)
		{
			otherBlock.HP = 0;
			otherBlock.BlockDestroy();
		}

		switch(otherBlock.Index)
		{
		case ((int)eBombType.Rocket_H):
		case ((int)eBombType.Rocket_V):
			int x = myBlock.X;
			int y = myBlock.Y;

			myBlock.HP = 0;
			myBlock.BlockDestroy();

			// Two straight rockets merge into one cross rocket at this cell, keeping this block's
			// base index.
			Block block = InstanceAvatar.Get<BlockManager>().CreateBlock(x, y, new int[]{int.Parse(myBlock.FirstBlock), (int)eBombType.Rocket_C});
			block.addState(Block.eState.IGNORE);
			EventCountManager.Instance.instanceBomb(block);
			break;

		case ((int)eBombType.Rocket_X):
			// Rocket_X turns this rocket into three rows: a half-width of 3/2 = 1 covers the row
			// above and the row below.
			_range.y = 3f;
			myBlock.addState(Block.eState.IGNORE);
			EventCountManager.Instance.instanceBomb(myBlock);
			break;

		default:
			return false;
		}

		return true;
	}
	

	//=============================
	// 처리후 터트림 처리... - 수직, 수평 처리하고 사라짐 -
	//=============================
	public override bool Bomb()
	{
		StartBomb();
		return true;
	}

	//===============================================================
	//
	//		메서드명    : OreBombUpgrade
	//		설명        : 범위 업그레이드 했으면 가로 블락 범위 추가
	//===============================================================
	protected void OreBombUpgrade()
	{
		// Only base indices below 7 can earn the ore bonus; 7 and above return at once.
		int blockIndex = int.Parse(myBlock.FirstBlock);

		//See eOreName - 블락 인덱스가 7부터 상성 블락. 7보다 작아야 드랍 블락임.
		if(7 <= blockIndex)
			return;

		Ore ore = OreManager.Instance.GetOre((eOreName)blockIndex);
		if((null != ore) && (true == ore.IsEnable()))
		{
			float percent = Random.Range(0.0f, 100.0f);
			// The chance is a percent compared against Explosion_Reinforcement; for example 25
			// passes about a quarter of the time.
			if(percent < ore.Explosion_Reinforcement)
			{
				//블락 범위 추가 1블락에 상하폭 두개씩, 그래서 2증가
				_range.y += 2f;
			}
		}
	}

	public override void AddBombRange()
	{
		BlockManager bm = FindObjectOfType<BlockManager>();
		// The covered rows run from Y - range.y/2 to Y + range.y/2 inclusive, across the full
		// board width. These rows are not clamped here.
		int dirY = ((int)_range.y / 2);

		for(int y = myBlock.Y - dirY; y < (myBlock.Y + dirY + 1); ++y)
			for(int x = 0; x < bm._widthCount; ++x)
				BombRange.AddRange(new Vector2(x, y));
	}

	protected void StartBomb()
	{
		// Marked IGNORE first so the missiles launched below skip this rocket.
		myBlock.addState(Block.eState.IGNORE);

		// The upgrade roll runs once per firing, before the spread is read.
		OreBombUpgrade();

		int bombRange = ((int)_range.y / 2);

		BlockManager bm = InstanceAvatar.Get<BlockManager>();
		// Only the top edge is clamped to the board height. Rows below zero are filtered by
		// IsValidPosIndexLimitY inside the loop.
		for(int i = Mathf.Min(myBlock.Y + bombRange + 1, bm._heightCount), y = myBlock.Y - bombRange; y < i; ++y)
		{
			// 미사일로 변경 처리
			if(true == bm.IsValidPosIndexLimitY(myBlock.X, y))
				Missile.Create(myBlock.X, y, Missile.eDir.Right, myBlock);

			if(true == bm.IsValidPosIndexLimitY(myBlock.X, y))
				Missile.Create(myBlock.X, y, Missile.eDir.Left, myBlock);
		}

		// 바로 미사일 스폰 하여 폭탄 박살 처리
		myBlock.HP = 0;
		myBlock.BlockDestroy();

	}

	public static List<Vector2> ShowRange(Vector3 range, int start)
	{
		List<Vector2> showPosLIST = new List<Vector2>();

		BlockManager bm  = FindObjectOfType<BlockManager>();
		// The preview takes its half-width from range.x, while firing uses range.y, so the two can
		// differ after an upgrade.
		int rangeX = (int)range.x / 2;
		for(int y = start - rangeX; y < (start + rangeX + 1); ++y)
		{
			for(int x = 0; x < bm._widthCount; ++x)
			{
				if(false == bm.IsValidPosIndexLimitY(x, y))
					continue;

				if(null == bm.GetBlock(x, y, Static._targetLayer))
					continue;

				showPosLIST.Add(new Vector3(x, y));
			}
		}

		return showPosLIST;
	}
}
