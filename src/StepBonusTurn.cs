/*
 * Turns the remaining turns or time into bombs when a stage ends. On entry every normal block is
 * collected, bomb blocks among them are queued to explode at once, and SelectRandomBlock starts
 * half a second later. Each call spends one bonus unit through GetBonusTurn and picks a random
 * normal block. It either flies a tail effect to that block, whose ArriveTail callback turns it
 * into a bomb, or converts it immediately. It reschedules itself every 0.33 s until the bonus
 * units or the blocks run out. OnUpdate waits for completion with no tails in flight, then after
 * _waitTime names the next step.
 */
using System.Collections.Generic;
using UnityEngine;

public class StepBonusTurn : TurnStep
{
    public string _nextStepName = "BLOCK_MOVE_RESULT";
    public string _stageComplete = "STAGE_COMPLETE";


    public float _waitTime = 2f;
    public float _bonusTimeTurn = 5f;
    /// <summary>
    /// Set when SelectRandomBlock runs out of bonus units or blocks, or when the last tail in
    /// flight arrives.
    /// </summary>
    protected bool _isBonusComplete = false;

    public int[] _changeBlockIndexes = new int[] { 2001, 2002 };
    public Transform _startBonusTurnTransform;
    protected List<Block> _normalBlocks = new List<Block>();

    /// <summary>
    /// The effect sound plays only on this instance's first entry.
    /// </summary>
    protected bool _isFirst = false;
    public string _effectSoundName = "MC_EFF_Bonus time";

    protected float _elapsedTime = 0f;
    /// <summary>
    /// Number of tails in flight: incremented when a tail starts and decremented in ArriveTail.
    /// </summary>
    protected int _createdBonus = 0;

    protected Point _point;
    
    void Start()
    {
        _isEnablePause = false;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _elapsedTime = 0f;
        _isBonusComplete = false;

        if(_isFirst == false) {
            _isFirst = true;
            InstanceAvatar.Get<SoundManager>().PlayEffectSound(_effectSoundName, 1.0f);;
        }

        CollectNormalBlocks();
    }

    protected void CollectNormalBlocks() {
        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
        List<List<Block>> blocks = blockMgr.GetLayer(Static._targetLayer);

        foreach(List<Block> list in blocks)
        {
            foreach(Block block in list)
            {
                if(block == null)
                    continue;

                if(block.IsNormalBlock()) {
                    if(block.hasAttribute(Block.eAttribute.Bomb)) {
                        // Setting HP 0 and IGNORE, then calling Bomb, queues existing bomb blocks
                        // to explode instead of converting them.
                        block.HP = 0;
                        block.addState(Block.eState.IGNORE);
                        EventCountManager.Instance.Bomb(block);
                    }
                    else
                        _normalBlocks.Add(block);
                }
            }
        }

        KsInvoke.Create(gameObject, "SelectRandomBlock", 0.5f);
    }

    protected void SelectRandomBlock() {
        // 남은 차례 수가 있고, 남은 일반블록이 있다면
        if(0 < GetBonusTurn() && 0 < _normalBlocks.Count) {
            BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
            // Removing the picked block keeps it from being chosen twice.
            int index = UnityEngine.Random.Range(0, _normalBlocks.Count);
            Block targetBlock = _normalBlocks[index];
            _normalBlocks.RemoveAt(index);

            GameObject effectObj = InstanceAvatar.Get<EffectManager>().CreateEffect(_startBonusTurnTransform, "Tail01");

            // 효과가 있으면
            BlockMove blockMove = effectObj.GetComponent<BlockMove>();

            if(blockMove != null) {
                _createdBonus++;
                _point.x = targetBlock.X;
                _point.y = targetBlock.Y;

                blockMove.IsLocal = false;
                blockMove.SelfDestroy = true;

                // The control offset is the start-to-target vector crossed with forward, a vector
                // perpendicular to it, scaled by 0.3 so the tail curves to one side; e.g. (1,0,0)
                // gives (0,-1,0).
                Vector3 v3 = (_startBonusTurnTransform.position - targetBlock.gameObject.transform.position);
                Vector3 v2 = Vector3.Cross(v3, Vector3.forward);

                blockMove.BezierMove(_startBonusTurnTransform.position, targetBlock.gameObject.transform.position, v2 * 0.3f, gameObject, "ArriveTail", targetBlock, 1);

                KsInvoke.Create(gameObject, "SelectRandomBlock", 0.33f);
            }
            else {
                Destroy(effectObj);
                CreateEffectBonusBlock(targetBlock);
                KsInvoke.Create(gameObject, "SelectRandomBlock", 0.33f);
            }
        }
        else
            _isBonusComplete = true;
    }

    protected void ArriveTail(Block targetBlock) {
        _createdBonus--;
        if(targetBlock != null)
            CreateEffectBonusBlock(targetBlock);
        // Marks the bonus done once no tails remain in flight.
        if(_createdBonus <= 0)
            _isBonusComplete = true;
    }

    protected void CreateEffectBonusBlock(Block block) {
        int changeIndex = UnityEngine.Random.Range(0, _changeBlockIndexes.Length);
        // The replacement block returned by CreateBlock is the one queued to explode.
        block = InstanceAvatar.Get<BlockManager>().CreateBlock(block.X, block.Y, _changeBlockIndexes[changeIndex], block);

        block.HP = 0;
        block.addState(Block.eState.IGNORE);
        EventCountManager.Instance.Bomb(block);
        block.SetAni("bonus_turn", null);
    }

    protected void NextStep() {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();
        // Queued bombs lead to _nextStepName; an empty bomb list finishes the stage.
        stageMgr.NextStepName = EventCountManager.Instance.GetBombList().Length > 0 ? _nextStepName : _stageComplete;
    }

    public override void OnUpdate()
    {
        // Both checks are needed because tails can still be flying after SelectRandomBlock has
        // stopped.
        if(_isBonusComplete && _createdBonus <= 0)
        {
            _elapsedTime += Time.deltaTime;

            if(_waitTime <= _elapsedTime)
                NextStep();
        }
    }

    /// <summary>
    /// Returns 1 and spends one unit, or 0 when nothing remains or the game time type is neither
    /// TURN nor TIME; e.g. in TIME mode with 12 s left and _bonusTimeTurn 5, one call leaves 7 s,
    /// and with 3 s left it sets 0.
    /// </summary>
    protected int GetBonusTurn() {
        int result = 0;
        switch (Singleton<GameInfo>.Instance.SD.GameTimeType)
        {
            case eGameTimeType.TURN:
            {
                if(InstanceAvatar.Get<StageManager>().StageTurn > 0)
                {
                    result = 1;
                    InstanceAvatar.Get<StageManager>().StageTurn--;
                }
            } break;
            case eGameTimeType.TIME:
            {
                if(InstanceAvatar.Get<StageManager>()._timeUI.Time > 0f)
                {
                    result = 1;
                    if(_bonusTimeTurn < InstanceAvatar.Get<StageManager>()._timeUI.Time)
                        InstanceAvatar.Get<StageManager>()._timeUI.Time -= _bonusTimeTurn;
                    else
                        InstanceAvatar.Get<StageManager>()._timeUI.Time = 0f;
                        
                }
            } break;
        }

        return result;
    }
}
