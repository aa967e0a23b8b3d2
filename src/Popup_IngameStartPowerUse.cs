/*
 * Plays the start-of-stage power-up sequence, in which each owned power-up flies an effect to its
 * target and then applies its bonus. OnWindow locks EventCountManager, collects plain base blocks
 * as bomb targets and drops links for unowned items. It then plays the start animation, or closes
 * at once when no links remain. OnEvent fires each link's event; the handlers either apply the
 * effect directly or launch a curved effect, handing BlockMove the matching DirectEnd method name.
 * Each finished power-up is spent and its link removed, and once the list is empty the end
 * animation plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup_IngameStartPowerUse : BasePopup
{
    [Serializable]
    public class PowerUpLink
    {
        public string _desc;
        public ePowerupOutItem _itemID = ePowerupOutItem.powerup_item_plusturn;
        public GameObject _goItem;
        public GameObject _goTarget;
        public EventDelegate _event;
        public eDirectType _directType = eDirectType.ACT;
    }

    public UIGrid _uiGrid;
    /// <summary>
    /// Candidate blocks for the bomb power-ups, filled in OnWindow and cleared in OnClose.
    /// </summary>
    protected List<Block> _enableBlocks = new List<Block>();
    public List<PowerUpLink> _powerUpLinks = new List<PowerUpLink>();

    public string _startAnimationName = "StartPowerUp";
    public string _endAnimationName = "EndPowerUp";

    public enum eDirectType
    {
        NONE,
        ACT,
    }

    public override void OnWindow()
    {
        gameObject.SetActive( true);
        EventCountManager.Instance.Lock(this);

        // 연출을 위한 블럭들을 수집
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        // Only non-null normal blocks that carry BaseBlock and are not already bombs qualify.
        List<List<Block>> layer = blockMgr.GetLayer(Static._targetLayer);
        foreach (List<Block> iList in layer)
        {
            foreach (Block iBlock in iList)
            {
                if (iBlock == null)
                    continue;
                if (iBlock.IsNormalBlock() == false)
                    continue;
                if (iBlock.hasAttribute(Block.eAttribute.BaseBlock) == false)
                    continue;
                if(iBlock.hasAttribute(Block.eAttribute.Bomb) == true)
                    continue;

                _enableBlocks.Add(iBlock);
            }
        }

        // Iterating a copy lets unowned links be removed from _powerUpLinks inside the loop.
        PowerUpLink[] links = _powerUpLinks.ToArray();
        foreach (PowerUpLink iLink in links)
        {
            if (Singleton<GameInfo>.Instance.HasPowerUp((int)iLink._itemID) == false)
            {
                if(iLink._goItem != null)
                    iLink._goItem.SetActive(false);
                
                _powerUpLinks.Remove(iLink);
                continue;
            }

            if (iLink._directType == eDirectType.NONE)
                iLink._event.Execute();
        }

        // The grid is repositioned after the unowned items are hidden.
        _uiGrid.Reposition();

        // With no owned power-ups, the popup closes immediately, which also releases the event
        // lock.
        if (0 < _powerUpLinks.Count)
            GetComponent<Animation>().Play(_startAnimationName);
        else
            OnClose();
    }
    public override void OnClose()
    {
        EventCountManager.Instance.RemoveLock(this);

        _enableBlocks.Clear();
        gameObject.SetActive( false);
    }

    public void OnEvent()
    {
        PowerUpLink[] links = _powerUpLinks.ToArray();
        foreach (PowerUpLink iLink in links)
        {
            // A power-up not reserved is dropped without its effect; the item is spent when its
            // effect ends (RemovePowerup).
            if (Singleton<GameInfo>.Instance.HasPowerUp((int)iLink._itemID))
            {
                iLink._event.Execute();
            }
            else
            {
                RemovePowerup(iLink._itemID);
            }
        }
    }

    [HideInInspector]
    public void PowerupAddturn()
    {
        PowerUpLink link = GetLink(ePowerupOutItem.powerup_item_plusturn);
        if (link == null)
        {
            RenviliaLog.Log("Invalid link " + ePowerupOutItem.powerup_item_plusturn.ToString());
            return;
        }

        // Without a target object the effect applies at once instead of after a flight.
        if (link._goTarget != null)
            CreateEffect(link._goItem.transform, link._goTarget.transform, "PowerupAddTurnDirectEnd", link._goTarget);
        else
            PowerupAddTurnDirectEnd(null);
    }
    public void PowerupAddTurnDirectEnd(object o)
    {
        // Turn stages get 3, time stages get 15, and any other time type adds 0.
        int _plusTurn = 0;
        switch (Singleton<GameInfo>.Instance.SD.GameTimeType)
        {
            case eGameTimeType.TURN:
                _plusTurn = 3;
                break;
            case eGameTimeType.TIME:
                _plusTurn = 15;
                break;
        }
        InstanceAvatar.Get<StageManager>().AddTime(_plusTurn);
        RemovePowerup( ePowerupOutItem.powerup_item_plusturn);
    }

    public void PowerupScoreup()
    {
        PowerUpLink link = GetLink(ePowerupOutItem.powerup_item_scoreup);
        if (link == null)
        {
            RenviliaLog.Log("Invalid link " + ePowerupOutItem.powerup_item_scoreup.ToString());
            return;
        }

        if (link._goTarget != null)
            CreateEffect(link._goItem.transform, link._goTarget.transform, "PowerupScoreupDirectEnd", link._goTarget);
        else
            PowerupScoreupDirectEnd(null);
    }
    public void PowerupScoreupDirectEnd(object o)
    {
        // The multiplier is the item table's EffectValue for entry 1002 read as a percentage, so a
        // value of 150 gives 1.5.
        InstanceAvatar.Get<BuffManager>().StageResultScoreMulti = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty).GetFloat(1002, "EffectValue") * 0.01f;
        RemovePowerup(ePowerupOutItem.powerup_item_scoreup);
    }

    public void PowerupBomb()
    {
        PowerupBombCreate(ePowerupOutItem.ingame_item_bomb, "PowerupBombDirectEnd");
    }
    public void PowerupBombDirectEnd(object o)
    {
        // The block arrives as the callback data set in PowerupBombCreate and is replaced by a
        // block index picked at random from the list.
        ExchangeBlockToBomb((Block)o, new[] { 2001, 2002 });
        RemovePowerup(ePowerupOutItem.ingame_item_bomb);
    }

    public void PowerupWideBomb()
    {
        PowerupBombCreate(ePowerupOutItem.powerup_item_tnt, "PowerupWideBombDirectEnd");
    }
    public void PowerupWideBombDirectEnd(object o)
    {
        ExchangeBlockToBomb((Block)o, new [] {2004});
        RemovePowerup(ePowerupOutItem.powerup_item_tnt);
    }

    public void PowerupRainbow()
    {
        PowerupBombCreate(ePowerupOutItem.powerup_item_rainbow, "PowerupRainbowDirectEnd");
    }
	public void PowerupRainbowDirectEnd(object o)
	{
		// Unlike the bomb path, the old block is released first and the new one is created without
		// it.
		ExchangeBlockToReplace((Block)o, new[] { 2005 });
		RemovePowerup(ePowerupOutItem.powerup_item_rainbow);
	}

	protected void PowerupBombCreate(ePowerupOutItem item, string functionName)
    {
        PowerUpLink link = GetLink(item);
        if (link == null)
        {
            RenviliaLog.Log("Invalid link " + item.ToString());
            return;
        }

        // With no candidate blocks the effect is skipped: the link is removed at once and the
        // item is not spent.
        if (_enableBlocks.Count <= 0)
        {
            _powerUpLinks.Remove(link);
            EndEvent();
            return;
        }

        // 중복되지 않게 선택
        int randIndex = UnityEngine.Random.Range(0, _enableBlocks.Count);
        Block block = _enableBlocks[randIndex];
        _enableBlocks.RemoveAt(randIndex);
        // The chosen block is passed as the callback data, so the DirectEnd method knows which
        // block to replace.
        CreateEffect(link._goItem.transform, block.transform, functionName, block);
    }
    protected void ExchangeBlockToBomb(Block block, int[] blockIndexes)
    {
        // Random.Range with int bounds excludes the upper bound, so the index stays within 0 to
        // Length-1.
        int randIndex = UnityEngine.Random.Range(0, blockIndexes.Length);
        int blockIndex = blockIndexes[randIndex];
        InstanceAvatar.Get<BlockManager>().CreateBlock(block.X, block.Y, blockIndex, block);
    }

	protected void ExchangeBlockToReplace(Block block, int[] blockIndexes)
	{
		int randIndex = UnityEngine.Random.Range(0, blockIndexes.Length);
		int blockIndex = blockIndexes[randIndex];
        block.Release();
		InstanceAvatar.Get<BlockManager>().CreateBlock(block.X, block.Y, blockIndex);
	}

	protected PowerUpLink GetLink(ePowerupOutItem item)
    {
        // Returns the first link for the item, or null when it has been removed or was never
        // present.
        foreach (PowerUpLink iLink in _powerUpLinks)
        {
            if (iLink._itemID == item)
                return iLink;
        }
        return null;
    }
    protected void CreateEffect(Transform start, Transform end, string functionName, object fieldData)
    {
        GameObject effectObj = InstanceAvatar.Get<EffectManager>().CreateEffect(start, "Tail01");
        BlockMove blockMove = effectObj.GetComponent<BlockMove>();
        if (blockMove != null)
        {
            blockMove.IsLocal = false;
            blockMove.SelfDestroy = true;
            // The curve bulges sideways: the cross product with forward gives a vector
            // perpendicular to the flight direction in the screen plane, and this is scaled by
            // 0.3.
            Vector3 dir = start.position - end.position;
            Vector3 side = Vector3.Cross(dir, Vector3.forward);
            // This game object, the DirectEnd method name and fieldData are handed to the move as
            // its completion target.
            blockMove.BezierMove(start.position, end.position, side * 0.3f, gameObject, functionName, fieldData, 1);
        }
    }
    protected void RemovePowerup(ePowerupOutItem item)
    {
        // The item is spent through ItemManager before its link is removed.
        InstanceAvatar.Get<ItemManager>().UseStartPowerUp((int)item);
        _powerUpLinks.Remove( GetLink(item));

        EndEvent();
    }
    protected void EndEvent()
    {
        // The end animation plays only once every link has been removed.
        if (0 != _powerUpLinks.Count)
            return;

        GetComponent<Animation>().Play(_endAnimationName);
    }
}
