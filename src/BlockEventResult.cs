/*
 * Carries one match result from detection to the block it creates. Assigning findResult marks the
 * matched blocks, and it must happen before StartEvent, because every later step reads
 * _findResult. StartEvent may randomly upgrade the created block index, may move the creation
 * cell, picks the effect and block indices, and starts a push animation. Once IsPushEnd reports
 * true, MatchAct damages and clears the matched blocks and calls CreateEffect. CreateEffect spawns
 * a temporary block and an effect. Its callback, EndEffect, settles the temporary block, runs
 * EndEvent for missions, score and buffs, and then creates the final block.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockEventResult
{
    /// <summary>
    /// Set only by Push; IsPushEnd reports false until Push has run at least once.
    /// </summary>
    protected bool _isPushed = false;
    protected FindEvenManager.FindResult _findResult;
    /// <summary>
    /// Filled by SetEffectName for created index 2003; MatchAct releases these blocks and drops
    /// them from the match list before any match damage is dealt.
    /// </summary>
    protected List<Block> _removeTargets = new List<Block>();
    public  List<Block> _targets = new List<Block>();

    public Block _mainBlock;
    /// <summary>
    /// Placeholder block created in CreateEffect while the effect plays; EndEffect hands it to the
    /// board and then clears this field.
    /// </summary>
    public Block _tempFirstBlock;
    public Vector3 _worldPos;
    public int _createBlockindex;
    public int _x;
    public int _y;
    public int _imageMatchIndex;
    public int _score;
    /// <summary>
    /// Set in SetEffectName. _firstIndex is the index of the temporary block, and
    /// _baseIndex/_extIndex are the one or two indices of the block EndEffect creates; a _baseIndex
    /// of 0 means nothing is created.
    /// </summary>
    public int _baseIndex = 0;
    public int _extIndex = 0;
    public int _firstIndex = 0;
    public string _createEffectName;
    public string _powerUpBlockEffect;
    public FindEvenManager.eResult _resultType = FindEvenManager.eResult.NONE;

    public FindEvenManager.FindResult findResult
    {
        get { return _findResult; }
        // Besides storing the result, plays "match" on every matched block and adds IGNORE, which
        // MatchAct removes again just before damaging them.
        set
        {
            _findResult = value;
            foreach (var tb in _findResult._blocks)
            {
                tb.SetAni("match");
                tb.addState(Block.eState.IGNORE);
            }
        }
    }
    /// <summary>
    /// Order matters: Upgrade may change _createBlockIndex, which NewPosition and SetEffectName
    /// read, and Push needs the effect name and the _x/_y cell set by the steps before it;
    /// _mainBlock must already be assigned.
    /// </summary>
    public void StartEvent()
    {
        Upgrade();
        Reposition();
        SetEffectName();
        Push();
    }

    protected void Upgrade()
    {
        // For CREATEMIX with created index 2001 or 2002, the main block's ore may raise it to
        // 2004: Random.Range(0f, 100f) is compared with Match4_Reinforcement, so a rate of 25
        // upgrades roughly one roll in four; CREATE is left unchanged.
        switch (_findResult._eventCondition._result)
        {
            case FindEvenManager.eResult.CREATEMIX:
                switch (_findResult._eventCondition._createBlockIndex)
                {
                    case 2001:
                    case 2002:
                        {
                            // FirstBlock must hold an integer string here, since int.Parse throws
                            // on anything else.
                            int blockIndex = int.Parse(_mainBlock.FirstBlock);
                            Ore ore = OreManager.Instance.GetOre((eOreName)blockIndex);
                            if(ore != null && ore.IsEnable())
                            {
                                float rate = Random.Range(0f, 100f);
                                if( ore.Match4_Reinforcement > rate )
                                {
                                    _findResult._eventCondition._createBlockIndex = 2004;
                                }
                            }
                        }
                        break;
                }
                break;
            case FindEvenManager.eResult.CREATE:
                break;
            default:
                // For all other result types the roll happens only when the main block's first
                // index is below 7 and the longer match run is at least 3, e.g. _xCount 3 and
                // _yCount 1 give maxCount 3; a success also records the power-up effect that
                // CreateEffect shows.
                if(_findResult._eventCondition != null)
                {
                    int blockIndex = int.Parse(_mainBlock.FirstBlock);
                    if (7 > blockIndex)
                    {
                        Ore ore = OreManager.Instance.GetOre((eOreName)blockIndex);
                        if (ore != null && ore.IsEnable())
                        {
                            int maxCount = _findResult._eventCondition._xCount >= _findResult._eventCondition._yCount ? _findResult._eventCondition._xCount : _findResult._eventCondition._yCount;
                            if (3 <= maxCount)
                            {
                                float rate = Random.Range(0f, 100f);
                                if (ore.Match3_Reinforcement > rate)
                                {
                                    int[] bombTypes = new int[] { 2001, 2002 };
                                    // The integer overload of Random.Range excludes its upper
                                    // bound, so this picks 2001 or 2002 with equal odds.
                                    _findResult._eventCondition._createBlockIndex = bombTypes[UnityEngine.Random.Range(0, bombTypes.Length)];
                                    _powerUpBlockEffect = "block_powerup";
                                }
                            }
                        }
                    }
                }
                else
                {
                	Debug.LogWarning("Invalid event condition");
                }
                break;
        }
    }
    /// <summary>
    /// The creation cell defaults to the main block's cell. For CREATE and CREATEMIX it is moved
    /// when the main block is a bomb or cannot host the new block: HP 0 or below, no DamageEnable,
    /// or a Capture/Coverd attribute.
    /// </summary>
    protected void Reposition()
    {
        _x = _mainBlock.X;
        _y = _mainBlock.Y;
        _worldPos = _mainBlock.transform.position;
        switch (_findResult._eventCondition._result)
        {
            case FindEvenManager.eResult.CREATEMIX:
            case FindEvenManager.eResult.CREATE:
                if (_mainBlock.hasAttribute(Block.eAttribute.Bomb))
                {
                    NewPosition();
                }
                else if( 0 >= _mainBlock.HP || !_mainBlock.hasAttribute(Block.eAttribute.DamageEnable) || _mainBlock.hasAttribute(Block.eAttribute.Capture) || _mainBlock.hasAttribute(Block.eAttribute.Coverd) )
                {
                    NewPosition();
                }
                break;
        }
    }
    /// <summary>
    /// Only when the created index is higher than the main block's index. It picks, from the other
    /// non-bomb matched blocks, the one with the largest BlockManager array index that can take
    /// damage and is neither Capture nor Coverd; if none qualifies, the cell stays put. Otherwise
    /// the created index becomes 0, which SetEffectName's default case turns into no effect and no
    /// block.
    /// </summary>
    protected void NewPosition()
    {
        if(_mainBlock.Index < _findResult._eventCondition._createBlockIndex)
        {   // 기초 블럭보다 생성하는 블럭의 Index 값이 더 높을 때 블럭 위치 수정
            int maxIndex = -1;
            Block newBlock = null;
            BlockManager bm = InstanceAvatar.Get<BlockManager>();
            foreach (Block _target in _findResult._blocks)
            {
                if (_target == _mainBlock)
                    continue;
                if (_target.hasAttribute(Block.eAttribute.Bomb))
                    continue;
                int index = bm.GetArrayIndex(_target);
                if(maxIndex < index)
                {
                    // The state is cleared only while IsEnableDamage is judged, so states such as
                    // the IGNORE added by the findResult setter do not affect the test; every
                    // branch restores it.
                    int backState = _target.State;
                    _target.ClearState();
                    if (!_target.IsEnableDamage() )
                    {
                        _target.State = backState;
                    }
                    else if( _target.hasAttribute(Block.eAttribute.Capture) )
                    {
                        _target.State = backState;
                    }
                    else if( _target.hasAttribute(Block.eAttribute.Coverd) )
                    {
                        _target.State = backState;
                    }
                    else
                    {
                        maxIndex = index;
                        newBlock = _target;
                        _target.State = backState;
                    }
                }
            }
            if( newBlock != null )
            {
                _x = newBlock.X;
                _y = newBlock.Y;
                _mainBlock = newBlock;
                _worldPos = newBlock.transform.position;
            }
        }
        else
        {
            _findResult._eventCondition._createBlockIndex = 0;
        }
    }
    /// <summary>
    /// By default the temporary block and the final block use the main block's first index, with
    /// the created index as the extension. For example, FirstBlock "3" and created index 2004 give
    /// _firstIndex 3, _baseIndex 3, _extIndex 2004 and "createwide", so EndEffect creates {3,
    /// 2004}. Indices 2005 and 2008 create that index alone, and 2008 sets no effect name, so
    /// CreateEffect goes straight to EndEffect. Any other index zeroes all three values.
    /// </summary>
    protected void SetEffectName()
    {
        _baseIndex = int.Parse(_mainBlock.FirstBlock);
        _extIndex = _findResult._eventCondition._createBlockIndex;
        _firstIndex = _baseIndex;
        switch (_findResult._eventCondition._createBlockIndex)
        {
            case 2001:
            case 2002:
                _createEffectName = "createboomb";
                break;
            case 2003:
                _createEffectName = "createboomb";
                foreach (Block tBlock in _findResult._blocks)
                {
                    _removeTargets.Add(tBlock);
                }
                break;
            case 2004:
                _createEffectName = "createwide";
                break;
            case 2005:
                _createEffectName = "createrainbow";
                _baseIndex = _findResult._eventCondition._createBlockIndex;
                _extIndex = 0;
                break;
            case 2008:
                _baseIndex = _findResult._eventCondition._createBlockIndex;
                _extIndex = 0;
                break;
            default:
                _baseIndex = 0;
                _extIndex = 0;
                _firstIndex = 0;
                break;
        }
    }
    /// <summary>
    /// _isPushed is set before any early return, so IsPushEnd can still finish. With no effect
    /// name, every matched block's state is reset to IGNORE alone and false is returned. Otherwise
    /// the push starts at the block on the creation cell, and true is returned only if that block
    /// exists.
    /// </summary>
    public bool Push()
    {
        _isPushed = true;

        EventCountManager ecm = InstanceAvatar.Get<EventCountManager>();
        if( string.IsNullOrEmpty(_createEffectName) )
        {
            foreach (Block tb in _findResult._blocks)
            {
                tb.ClearState();
                tb.addState(Block.eState.IGNORE);
            }
            return false;
        }

        // Reads the layer of the first matched block, so the match list must not be empty here.
        Block targetBlock = InstanceAvatar.Get<BlockManager>().GetBlock(_x, _y, _findResult._blocks[0].Layer);
        if (targetBlock != null)
        {
            BlockPush.Push(3, 3, 60f, 0.1f, targetBlock, null, "PushEnd");
            return true;
        }
        return false;
    }
    /// <summary>
    /// Polled after Push; it must be called before MatchAct, which sets the match list to null.
    /// </summary>
    public bool IsPushEnd()
    {
        if (!_isPushed)
            return false;

        foreach (Block tb in _findResult._blocks)
        {
            if ( tb.isEvent() )
                return false;
        }
        return true;
    }
    // 이 부분은 라인매치된 블록들이 연출밀리는 것까지 전부 다 끝난 지나간 이벤트임~
    public void MatchAct()
    {
        // Blocks queued for removal go first, so they receive no match damage. Each remaining
        // block loses IGNORE and takes match damage at its cell, and the list is then nulled, so
        // Push, IsPushEnd and the findResult setter cannot be used on this object afterwards.
        EventCountManager ecm = InstanceAvatar.Get<EventCountManager>();
        BlockManager bm = InstanceAvatar.Get<BlockManager>();

        foreach (Block removeTarget in _removeTargets)
        {
            _findResult._blocks.Remove(removeTarget);
            removeTarget.Release();
        }
        _removeTargets.Clear();
        foreach (Block tb in _findResult._blocks)
        {
            // IGNORE 에서 풀어줘야 한다. _blocks 에 바로 CreateEffect 에 넣으면 해당 블럭이 연출 된 후 IGNORE 가 풀려버려 강제연출이 연출이 안되버린다
            tb.delState(Block.eState.IGNORE);
            bm.OnDamage(tb.X, tb.Y, null, eDamageType.Match);
            // 매치블럭만 OnSplashToObject가 호출되게 한다
            if ( !tb.hasAttribute(Block.eAttribute.Bomb) )
                tb.OnSplashToObject();
        }
        _findResult._blocks.Clear();
        _findResult._blocks = null;
        // 강제 연출 시작
        this.CreateEffect();
    }
    // 강제연출시작
    public void CreateEffect()
    {
        // The power-up effect appears at the main block whenever Upgrade set a name, independent
        // of the create effect below.
        if (!string.IsNullOrEmpty(_powerUpBlockEffect))
        {
            GameObject powerUpEffect = InstanceAvatar.Get<EffectManager>().CreateEffect(InstanceAvatar.Get<ProductionPosition>().transform, _powerUpBlockEffect);
            if(powerUpEffect != null && _mainBlock != null)
            {
                powerUpEffect.transform.position = _mainBlock.transform.position;
            }
        }

        if ( string.IsNullOrEmpty(_createEffectName) )
        {
            EndEffect(null);
            return;
        }

        // The temporary block is created with CreateBlockNoSet, kept IGNORE and registered with
        // Direct; EndEffect reverses this with RemoveDirect and AddBlockObject.
        _tempFirstBlock = InstanceAvatar.Get<BlockManager>().CreateBlockNoSet(_x, _y, new int[] { _firstIndex });
        _tempFirstBlock.addState(Block.eState.IGNORE);
        EventCountManager.Instance.Direct(_tempFirstBlock);

        BlockManager bm = InstanceAvatar.Get<BlockManager>();

        GameObject effectObject = InstanceAvatar.Get<EffectManager>().CreateEffect(InstanceAvatar.Get<ProductionPosition>().transform, _createEffectName);
        // createBoom 은 몸체가 움직이기 때문에 아예 월드좌표를 넣어줘야 됨
        effectObject.transform.position = _worldPos;
        BaseEffect effect = effectObject.GetComponentInChildren<BaseEffect>();
        if (effect != null)
        {
            // EndEffect is reached from here only through this callback, when the effect prefab
            // has a BaseEffect in its children.
            effect.callBack = EndEffect;
            effect.fieldData = null;
        }
    }
    /// <summary>
    /// The layer comes from the temporary block when one exists, otherwise from
    /// Static._targetLayer, and the cell is re-read from the temporary block's current X and Y.
    /// EndEvent runs before the final block is made, so missions, score and buffs apply even when
    /// creation is skipped because the cell is already taken.
    /// </summary>
    protected void EndEffect(object o)
    {
        BlockManager bm = InstanceAvatar.Get<BlockManager>();
        int layer = Static._targetLayer;
        
        if (_tempFirstBlock != null)
        {
            layer = _tempFirstBlock.Layer;
            EventCountManager.Instance.RemoveDirect(_tempFirstBlock);
            _x = _tempFirstBlock.X;
            _y = _tempFirstBlock.Y;
            bm.AddBlockObject(_tempFirstBlock);
        }
        _tempFirstBlock = null;

        EndEvent();

        // 바뀔 블럭이 존재하면
        if (_baseIndex != 0)
        {
            // 바뀌어야 될 곳에 블럭이 존재하면
            Block curBlock = bm.GetBlock(_x, _y, layer);
            if (curBlock != null)
            {
                // Effect 출력 중에~ 이 자리에 변경되는 블럭~ 포함해서 다른 블럭들은 위치변경되면 안됨.. 아래와 같이 뜰 수는 없으니~
                if (_extIndex != 0)
                {
                    RenviliaLog.LogE(string.Format("Already exist block - Target : Index[{0}] X[{1}]Y[{2}] Act : Index[{3}/{4}] X[{5}]Y[{6}]"
                                , curBlock.Index, curBlock.X, curBlock.Y
                                , _baseIndex, _extIndex, _x, _y));
                }
                else
                {
                    RenviliaLog.LogE(string.Format("Already exist block - Target : Index[{0}] X[{1}]Y[{2}] Act : Index[{3}] X[{4}]Y[{5}]"
                                , curBlock.Index, curBlock.X, curBlock.Y
                                , _baseIndex, _x, _y));
                }
                return;
            }

            if (_extIndex != 0)
            {
                // The new block is registered with EventBlocks through AddPrevEventBlock in both
                // branches; only a plain 2008 block also plays the "MakeWagon" sound.
                curBlock = bm.CreateBlock(_x, _y, new int[] { _baseIndex, _extIndex });

                Singleton<EventBlocks>.Instance.AddPrevEventBlock(curBlock);
            }
            else
            {
                curBlock = bm.CreateBlock(_x, _y, new int[] { _baseIndex });

                Singleton<EventBlocks>.Instance.AddPrevEventBlock(curBlock);

                if (_baseIndex == 2008) InstanceAvatar.Get<SoundManager>().PlayEffectSound("MakeWagon");
            }
        }
    }
    /// <summary>
    /// Counts one ImageMatch toward the mission, keyed by the condition index, and passes the
    /// condition score to the GameScore setter. Each of the three buffs that exists is applied with
    /// the first stage mission's type and the main block, so StageMissions must have at least one
    /// entry when any of them is present.
    /// </summary>
    public void EndEvent()
    {
        BlockManager bm = InstanceAvatar.Get<BlockManager>();

        var missionManager = InstanceAvatar.Get<MissionManager>();
        missionManager.Count(StageMission.eMissionType.ImageMatch, _findResult._eventCondition._index, 1);

        var stageManager = InstanceAvatar.Get<StageManager>();

        stageManager.GameScore = _findResult._eventCondition._score;

        var b = BuffManager.Instance.GetBuff(90010);
        if (b != null)
        {
            object[] param = new object[2] { Singleton<GameInfo>.Instance.SD.StageMissions[0].MissionType, _mainBlock };
            b.Apply(param);
        }

        b = BuffManager.Instance.GetBuff(90012);
        if (b != null)
        {
            object[] param = new object[2] { Singleton<GameInfo>.Instance.SD.StageMissions[0].MissionType, _mainBlock };
            b.Apply(param);
        }

        b = BuffManager.Instance.GetBuff(90014);
        if (b != null)
        {
            object[] param = new object[2] { Singleton<GameInfo>.Instance.SD.StageMissions[0].MissionType, _mainBlock };
            b.Apply(param);
        }
    }

}
