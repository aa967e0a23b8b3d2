/*
 * Missile block that moves one cell per step in Dir and deals bomb damage at each cell it reaches.
 * Create builds it with CreateBlockNoSet, copies the owner's type, first block number, attributes
 * and bomb range, then calls Set. Set rotates it, damages its starting cell and calls Move. Move
 * steps the coordinates and animates to the new cell, and EndEvent damages that cell and calls
 * Move again. Once off the board, ArriveEnd destroys it or, for an upward missile, flies it to a
 * boss in the same column for ArriveBoss.
 */
using UnityEngine;

public class Missile : BlockComponent
{
	public enum eDir { Up = 0, Right, Down, Left };

	public float _speed = 0.14f;

	public Missile() {
	}

	public override Block.eAttribute Attribute
	{
		get
		{
			return Block.eAttribute.Missile;
		}
	}

    public int OwnBlockType { get; set; }
    public int OwnIndex { get; set; }
    public Block.eAttribute[] OwnAttributes { get; set; }
    public Vector3 OwnRange { get; set; }

    public Missile.eDir Dir { get; set; }

	public void Set(Missile.eDir dir, Block owner)
	{
		this.Dir = dir;

        // The missile takes on its owner's Monster and Obstacle attributes.
        if (owner.hasAttribute(Block.eAttribute.Monster))
        {
            myBlock.AddAttribute(myBlock.Index, Block.eAttribute.Monster);
        }

        if (owner.hasAttribute(Block.eAttribute.Obstacle))
        {
            myBlock.AddAttribute(myBlock.Index, Block.eAttribute.Obstacle);
        }

		InstanceAvatar.Get<BlockManager>().OnBombDamage(myBlock.X, myBlock.Y, myBlock, eDamageType.Normal);

		Vector3 euler = myBlock.transform.localEulerAngles;
		// Each step clockwise rotates 90 degrees: Up 0, Right -90, Down -180, Left -270 about z.
		euler.z = (float)Dir * -90;
		myBlock.transform.localEulerAngles = euler;

		Move();
	}

	protected void Move()
	{
		switch (Dir)
		{
			case eDir.Up:
				++myBlock.Y;
				break;
			case eDir.Right:
				++myBlock.X;
				break;
			case eDir.Down:
				--myBlock.Y;
				break;
			case eDir.Left:
				--myBlock.X;
				break;
		}

		// Leaving the valid area ends the flight, with the coordinates left one cell past the
		// edge.
		if (false == InstanceAvatar.Get<BlockManager>().IsValidPosIndexLimitY(myBlock.X, myBlock.Y))
		{
			ArriveEnd();
			return;
		}

		Vector3 pos = BlockManager.GetLocalPosition(myBlock.X, myBlock.Y);

		BlockMoveManager moveMgr = InstanceAvatar.Get<BlockMoveManager>();

		BlockMove move = moveMgr.Move(myBlock, pos, this.gameObject, "EndEvent");
		move._moveTime = _speed;
	}

	protected void EndEvent()
	{
        // The state is cleared before damage is dealt, then Move chains the next step, so the
        // missile keeps going until Move finds an invalid cell.
        myBlock.ClearState();
        InstanceAvatar.Get<BlockManager>().OnBombDamage(myBlock.X, myBlock.Y, myBlock, eDamageType.Normal);
        Move();
	}

	protected void ArriveEnd()
	{
        // Only an upward missile in the boss's column reaches the boss; all others are destroyed.
        if(eDir.Up != Dir)
        {
            myBlock.BlockDestroy();
            return;
        }

        Block boss = InstanceAvatar.Get<StageManager>().StageBossMonster;
        if (null != boss)
        {
            if(boss.X == myBlock.X)
            {
                Help.SetParent(myBlock.transform, InstanceAvatar.Get<BlockProductionPosition>().transform, Help.eSetAttachType.NONE);
                myBlock.addState(Block.eState.LOCK);
                InstanceAvatar.Get<BlockMoveManager>().MoveInWorld(myBlock, boss.transform.position, this.gameObject, "ArriveBoss");
            }
            else
            {
                myBlock.BlockDestroy();
            }
        }
        else
        {
            myBlock.BlockDestroy();
        }
    }

    protected void ArriveBoss()
    {
        Block boss = InstanceAvatar.Get<StageManager>().StageBossMonster;
        // The mission counts a bomb kill only when OnDamage returns true and the boss's HP is then
        // 0 or below.
        if (boss.OnDamage(myBlock, myBlock.X, myBlock.Y, eDamageType.Normal) && 0 >= boss.HP)
        {
            InstanceAvatar.Get<MissionManager>().Count(StageMission.eMissionType.LandMonsterHuntByBomb, boss.Index);
        }
        myBlock.BlockDestroy();
    }

    public static Block Create(int x, int y, Missile.eDir dir, Block owner)
    {
        Block missileBlock = InstanceAvatar.Get<BlockManager>().CreateBlockNoSet(x, y, new int[] { 4001 });
        Missile missile = missileBlock.GetBlockComponent(Block.eAttribute.Missile) as Missile;
        missile.OwnBlockType = owner.BlockType;
        // The owner's FirstBlock must parse as an int.
        missile.OwnIndex = int.Parse(owner.FirstBlock);
        missile.OwnAttributes = owner.GetAllActiveAttribute();
        // Owners without a bomb component leave the range at zero.
        missile.OwnRange = Vector3.zero;
        if(owner.hasAttribute(Block.eAttribute.Bomb))
        {
            Bomb_Base bombBase = owner.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
            missile.OwnRange = bombBase.Range;
        }
        if(null != missile)
        {
            missile.Set(dir, owner);
        }

        return missileBlock;
    }
}
