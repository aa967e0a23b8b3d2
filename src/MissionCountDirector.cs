/*
 * Keeps mission counter widgets keyed by target block index, plus at most one integration counter,
 * and is reachable through InstanceAvatar. ShowDirectMissionBlock spawns a copy of each
 * not-yet-complete target block listed by a matched block, strips its monster, obstacle and boss
 * components, and flies it on a Bezier curve to its counter. When an integration counter is
 * enabled, the copy flies to that counter instead. On arrival, BlockMove calls
 * EndShowDirectMissionBlock, which increments the counters and hands the block back to
 * BlockManager. Counters register through AddMissionCounter and unregister in their own OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionCountDirector : MonoBehaviour
{
    protected MissionCounter _intergrationCounter = null;
    protected Dictionary<int, MissionCounter> _missionCounters = new Dictionary<int, MissionCounter>();
    protected Dictionary<int, MissionCounter> _displayCounters = new Dictionary<int, MissionCounter>();

	// Use this for initialization
    void Awake()
    {
        InstanceAvatar.Add(this);
    }

    public static MissionCountDirector Instance
    {
        get
        {
            // Falls back to a scene search when the registry holds no instance.
            var instance = InstanceAvatar.Get<MissionCountDirector>();
            if(null == instance)
            {
                instance = GameObject.FindObjectOfType<MissionCountDirector>();
            }

            return instance;
        }
    }

    public MissionCounter IntergrationCounter
    {
        get
        {
            return _intergrationCounter;
        }
        set
        {
            _intergrationCounter = value;
        }
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<MissionCountDirector>();
    }

    public void AddMissionCounter(MissionCounter counter)
    {
        // Removing first lets a counter re-register under the same TargetID without Dictionary.Add
        // throwing on the duplicate key.
        RemoveMissionCounter(counter);
        
        switch (counter._intergration)
        {
            case MissionCounter.eMissionIntergration.NORMAL:
                _missionCounters.Add(counter.TargetID, counter);
                break;
            case MissionCounter.eMissionIntergration.INTERGRATION:
                // Only one integration counter is kept; a newly added one replaces the previous
                // one.
                _intergrationCounter = counter;
                break;
            case MissionCounter.eMissionIntergration.DISPLAY:
                _displayCounters.Add(counter.TargetID, counter);
                break;
        }
    }

    public void RemoveMissionCounter(MissionCounter counter)
    {
        switch (counter._intergration)
        {
            case MissionCounter.eMissionIntergration.NORMAL:
                _missionCounters.Remove(counter.TargetID);
                break;
            case MissionCounter.eMissionIntergration.INTERGRATION:
                // Clears the integration slot whichever counter currently holds it.
                _intergrationCounter = null;
                break;
            case MissionCounter.eMissionIntergration.DISPLAY:
                _displayCounters.Remove(counter.TargetID);
                break;
        }
    }

    /// <summary>
    /// Min/max ranges for the random duration of each flight and the random wait before it starts;
    /// _directBlockPushLength scales the random start offset.
    /// </summary>
    public float _directBlockMoveTimeMin = 1.0f;
    public float _directBlockMoveTimeMax = 1.0f;
    public float _directBlockWaitTimeMin = 1.0f;
    public float _directBlockWaitTimeMax = 1.0f;
    public float _directBlockPushLength = 30.0f;

    public void ShowDirectMissionBlock(Block targetBlock)
    {
        // Does nothing without a StageManager or when the stage runs in tool mode.
        if(null == InstanceAvatar.Get<StageManager>() || InstanceAvatar.Get<StageManager>()._playWork == ePlayWork.Tool)
        {
            return;
        }

        var indexes = Block.GetIndexArray(targetBlock.StrBlock);
        var blockMgr = InstanceAvatar.Get<BlockManager>();

        foreach(var sIndex in indexes)
        {
            // Index strings come from the block's StrBlock; a non-numeric entry makes int.Parse
            // throw FormatException.
            int index = int.Parse(sIndex);

            if(InstanceAvatar.Get<MissionManager>().IsCompleteCount(index))
            {
                continue;
            }

            GameObject target = null;
            // Either way a flight starts only for indexes that have a normal counter registered;
            // an enabled integration counter just changes the destination.
            if(null == _intergrationCounter || false == _intergrationCounter.enabled ) 
            {
                if (_missionCounters.ContainsKey(index))
                {
                    target = _missionCounters[index].gameObject;
                }
            }
            else
            {
                if (_missionCounters.ContainsKey(index))
                {
                    target = _intergrationCounter.gameObject;
                }
            }

            if (null == target)
            {
                continue;
            }

            var block = blockMgr.CreateBlock(0, 0, sIndex, false) as Block;

            var removes = new Block.eAttribute[]{
                Block.eAttribute.Monster,
                Block.eAttribute.Obstacle,
                Block.eAttribute.Boss,
            };

            // Stripping these components leaves the copy as a visual that only travels to the
            // counter.
            foreach (var r in removes)
            {
                var blockComp = block.GetBlockComponent(r);
                if (null != blockComp)
                {
                    blockComp.RemoveMgr();
                }
            }
            
            Help.SetParent(block.transform, InstanceAvatar.Get<BlockProductionPosition>().transform, Help.eSetAttachType.INIT);
            block.transform.position = targetBlock.transform.position;
            // Rotating (1,1,1)*30 about z by a whole-degree angle in [-180, 180) moves the start
            // point about 42.4 units in x/y in a random direction, while z gets +30.
            var offsetPos = Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(-180, 180)) 
                * new Vector3(1.0f, 1.0f, 1.0f) * _directBlockPushLength;
            block.transform.localPosition += offsetPos;
            NGUITools.MarkParentAsChanged(block.gameObject);

            
            var blockMove = block.GetComponent<BlockMove>();
            blockMove.Delay = UnityEngine.Random.Range(_directBlockWaitTimeMin, _directBlockWaitTimeMax);
            blockMove.IsLocal = false;

            var targetPos = target.transform.position;
            var currPos = block.transform.position;
            var distance = currPos - targetPos;
            // The control point is the offset from target to block scaled by 0.9 after the 0.3
            // factor, with x mirrored; e.g. a block 100 units right of the target gives a control
            // of (-90, 0, 0).
            var controlPos = (distance * 3.0f);
            controlPos.x *= -1.0f;
            
            // The arrival callback is looked up by the method name string on this GameObject, so
            // renaming EndShowDirectMissionBlock breaks it; the block itself is passed back as the
            // argument.
            block.GetComponent<BlockMove>().BezierMove(block.transform.position, targetPos, controlPos * 0.3f,
                    gameObject, "EndShowDirectMissionBlock", block, 1);

            blockMove._moveTime = UnityEngine.Random.Range(_directBlockMoveTimeMin, _directBlockMoveTimeMax);

            var blockClick = block.GetComponentInChildren<BlockClick>();
            if(blockClick != null)
            {
                var boxCol = blockClick.GetComponent<BoxCollider>();
                if(null != boxCol)
                {
                    // Disables clicks on the flying copy.
                    boxCol.enabled = false;
                }
            }

            // The trail effect is attached here and destroyed in EndShowDirectMissionBlock.
            InstanceAvatar.Get<EffectManager>().CreateEffect(block._effectTransform, "trail1");
        }
    }

    public void EndShowDirectMissionBlock(object obj)
    {
        // obj is the block passed to BezierMove; one arrival can count both its own counter and
        // the enabled integration counter.
        var block = obj as Block;
        if (_missionCounters.ContainsKey(block.Index))
        {
            _missionCounters[block.Index].Count();
        }

        if (null != _intergrationCounter && _intergrationCounter.enabled )
        {
            _intergrationCounter.Count();
        }

        InstanceAvatar.Get<EffectManager>().DestroyEffect(block.gameObject);
        InstanceAvatar.Get<BlockManager>().AddBlockObject(block);
        NGUITools.MarkParentAsChanged(block.gameObject);
    }

    public void Clear()
    {
        // Drops references only; the counter objects themselves are untouched.
        _missionCounters.Clear();
        _displayCounters.Clear();
        _intergrationCounter = null;
    }
}
