/*
 * Builds and runs the mission panel for a stage. Init takes the stage's first mission, and
 * UpdateMission picks the slot prefab configured for its mission type, clears the old slots and
 * creates new ones under the grid, keeping them in _missionObjects. ShowDirectMissionBlock uses
 * that dictionary to fly a stripped copy of a board block toward its mission slot. When the flight
 * ends, EndShowDirectMissionBlock hands the copy back to BlockManager and raises that slot's
 * counter by one. Clear must run before slots are created again, because the dictionary rejects a
 * key that is already present.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTopUI : MonoBehaviour
{
    /// <summary>
    /// Inspector entry that pairs a mission type with the slot prefab to create; _isIntegration
    /// switches CreateMissioinTopUI to a single combined counter.
    /// </summary>
    [System.Serializable]
    public class MissionSlotInfo
    {
        public bool _isIntegration = false;
        public StageMission.eMissionType _missionType;
        public GameObject _missionSlot = null;
    }

    public UIGrid _uiGrid = null;

    public GameObject _overListArrow = null;
    public GameObject _turnObject = null;
    /// <summary>
    /// Slot objects keyed by mission target index, which matches Block.Index for the block flights,
    /// or by the object's hash code for image-match missions.
    /// </summary>
    protected Dictionary<int, GameObject> _missionObjects = new Dictionary<int, GameObject>();

    /// <summary>
    /// The wait and move ranges feed Random.Range for each flying block; the push length is how far
    /// the copy is first moved from the board block.
    /// </summary>
    public float _directBlockMoveTimeMin = 1.0f;
    public float _directBlockMoveTimeMax = 1.0f;
    public float _directBlockWaitTimeMin = 1.0f;
    public float _directBlockWaitTimeMax = 1.0f;
    public float _directBlockPushLength = 30.0f;

    /// <summary>
    /// When false, created counters are not handed to MissionCountDirector.
    /// </summary>
    public bool isAddMissionCounter = true;

    public MissionSlotInfo[] _missionSlotInfos = new MissionSlotInfo[0];

	/// <summary>
	/// When true, the grid is moved back to its parent's origin after each rebuild.
	/// </summary>
	public bool _isGridZeroPosition = true;


	/// <summary>
	/// Unknown ids return null instead of throwing, and ShowDirectMissionBlock relies on that to
	/// skip blocks that have no slot.
	/// </summary>
	public GameObject getMissionObject(int id) {
		return _missionObjects.ContainsKey(id) ? _missionObjects[id] : null;
	}
	protected virtual void Start()
    {
    }

    public virtual void Init()
    {
        StageXmlData stageData = InstanceAvatar.Get<StageManager>().SD;

        // With no stage data or no missions the panel stays as it is; only the first mission is
        // ever shown.
        if (null == stageData)
            return;

        if (0 >= stageData.StageMissions.Length)
            return;

        gameObject.SetActive(true);

        UpdateMission(stageData.StageMissions[0]);
    }

    public virtual void Close()
    {
        Clear();

        gameObject.SetActive(false);
    }

    public void UpdateRect()
    {
        UIPanel panel = _uiGrid.GetComponentInParent<UIPanel>();
        panel.Refresh();
    }

    public void UpdateMission(StageMission mission)
    {
        Clear();

        // The previous slots are cleared before the slot type is looked up, so an unmatched type
        // leaves the panel empty.
        Help.ResetPanel(GetComponent<UIPanel>(), null);
        
        MissionSlotInfo slotInfo = null;
        // The first entry whose type matches wins; later entries with the same type are ignored.
        for (int i = 0; i < _missionSlotInfos.Length; ++i)
        {
            if (_missionSlotInfos[i]._missionType == mission.MissionType)
            {
                slotInfo = _missionSlotInfos[i];
                break;
            }
        }

        if (null == slotInfo)
        {
            Debug.LogWarning("Mission Top : Don't find " + mission.MissionType);
            return;
        }

        // The turn display is reattached under the grid so that Reposition lays it out together
        // with the mission slots.
        if (null != _turnObject)
        {
            Help.SetParent(_turnObject.transform, _uiGrid.transform,
                            Help.eSetAttachType.INIT);
            NGUITools.MarkParentAsChanged(_turnObject);
        }

        CreateMissioinTopUI(slotInfo, mission);
    }

    public virtual void MissionCount()
    {
        // GetComponentsInChildren skips inactive children by default, so hidden counters are not
        // counted.
        MissionCounter[] counters = GetComponentsInChildren<MissionCounter>();
        foreach (MissionCounter counter in counters)
            counter.Count();
    }

    public void ShowDirectMissionBlock(Block targetBlock)
    {
        // Flights are skipped in tool mode and when no StageManager is registered.
        if(InstanceAvatar.Get<StageManager>() == null || InstanceAvatar.Get<StageManager>()._playWork == ePlayWork.Tool)
        {
            return;
        }

        GameObject targetMissonObject = getMissionObject(targetBlock.Index);
        if (null == targetMissonObject)
            return;

        // No flight is started once that target's count is already complete.
        if (InstanceAvatar.Get<MissionManager>().IsCompleteCount(targetBlock.Index))
            return;

        BlockManager blockMgr = InstanceAvatar.Get<BlockManager>();
		// A new block of the same type is created rather than moving the board block itself.
		Block moveBlock = blockMgr.CreateBlock(0, 0, targetBlock.StrBlock, false) as Block;

        Block.eAttribute[] invalidAttributes =
            { Block.eAttribute.Monster, Block.eAttribute.Obstacle, Block.eAttribute.Boss, };

        // RemoveMgr is called on any monster, obstacle or boss component the copy has.
        foreach (var invalidAttribute in invalidAttributes)
        {
            BlockComponent blockComp = moveBlock.GetBlockComponent(invalidAttribute);
            if (null != blockComp)
                blockComp.RemoveMgr();
        }

        Help.SetParent(moveBlock.transform, InstanceAvatar.Get<BlockProductionPosition>().transform, Help.eSetAttachType.INIT);
        NGUITools.MarkParentAsChanged(moveBlock.gameObject);

        // The copy starts on the board block and is pushed by (1,1,1) rotated by a random whole
        // angle from -180 to 179 degrees around z. With the default length of 30, an angle of 0
        // gives an offset of (30,30,30); z stays at 30 for every angle.
        moveBlock.transform.position = targetBlock.transform.position;
        Vector3 offset = (Quaternion.Euler(0f, 0f, Random.Range(-180, 180)) *
                        new Vector3(1.0f, 1.0f, 1.0f)) *
                        _directBlockPushLength;
        moveBlock.transform.localPosition += offset;

        BlockMove blockMove = moveBlock.GetComponent<BlockMove>();
        blockMove.Delay = Random.Range(_directBlockWaitTimeMin, _directBlockWaitTimeMax);
        blockMove.IsLocal = false;
        
        // The curve offset is three times the vector from the slot to the block with x mirrored,
        // then scaled by 0.3 in the call, giving 0.9 of that vector overall.
        Vector3 relativeMissonObject = moveBlock.transform.position - targetMissonObject.transform.position;
        Vector3 spline = relativeMissonObject * 3.0f;
        spline.x *= -1;

        // The call passes this object, the method name EndShowDirectMissionBlock and the copy,
        // which is the argument EndShowDirectMissionBlock casts back to a Block.
        moveBlock.GetComponent<BlockMove>().BezierMove(moveBlock.transform.position,
                                        targetMissonObject.transform.position,
                                       spline * 0.3f,
                                       gameObject,
                                       "EndShowDirectMissionBlock",
                                       moveBlock,
                                       1);
        blockMove._moveTime = Random.Range(_directBlockMoveTimeMin, _directBlockMoveTimeMax);

		InstanceAvatar.Get<EffectManager>().CreateEffect(moveBlock._effectTransform, "trail1");
		
	}

    public void EndShowDirectMissionBlock(object obj)
    {
        // The argument is expected to be the copy created in ShowDirectMissionBlock.
        Block block = obj as Block;

		InstanceAvatar.Get<EffectManager>().DestroyEffect(block.gameObject);

        InstanceAvatar.Get<BlockManager>().AddBlockObject(block);

        NGUITools.MarkParentAsChanged(block.gameObject);
        // The slot is found by the copy's Index, the same key that was used when the flight
        // started.
        GameObject targetObject = getMissionObject(block.Index);
        MissionCountUI counter = targetObject.GetComponent<MissionCountUI>();

        if (null != counter)
            counter.SetCountAndDirect(++counter.TargetCurrCount, counter.TargetCount);
    }

    public void OnMissionCount()
    {
        MissionCounter[] counters = _uiGrid.GetComponentsInChildren<MissionCounter>();
        foreach (MissionCounter counter in counters)
        {
        }
    }

    /// <summary>
    /// Each slot is detached before Destroy, which only acts at the end of the frame, so a
    /// Reposition in the same frame no longer sees it.
    /// </summary>
    protected void Clear()
    {
        foreach (var obj in _missionObjects.Values)
        {
            obj.transform.parent = null;
            Destroy(obj);
        }

        _missionObjects.Clear();
    }

    protected void CreateMissioinTopUI(MissionSlotInfo missionSlotInfo, StageMission mission)
    {
        int[] itemIndex = null;
        MissionCountDirector missionCountDirector =
            InstanceAvatar.Get<MissionCountDirector>();

        // Image-match missions get a single slot; every other type gets one slot per key in
        // TargetInfo, or only one when the slot info is integrated.
        switch (mission.MissionType)
        {
            case StageMission.eMissionType.ImageMatch:
        {
            GameObject gameObject = Object.Instantiate(missionSlotInfo._missionSlot) as GameObject;
            // Names follow the grid's current child count, for example "0_002" when two children
            // are already there.
            gameObject.name = string.Format("0_{0:000}", _uiGrid.transform.childCount);
            Help.SetParent
                (gameObject.transform, _uiGrid.transform, Help.eSetAttachType.RESTORE);
            // This key is the object's hash code, so looking it up by a block index normally finds
            // nothing and image-match slots get no flights.
            _missionObjects.Add(gameObject.GetHashCode(), gameObject);
            MissionCounter counter = gameObject.GetComponent<MissionCounter>();
            if (null != counter)
            {
                counter.TargetCount = mission.GetTotalCount();
                counter.UpdateLabel();
            }
        }
            break;
        default:
            {
                itemIndex = new int[mission.TargetInfo.Keys.Count];
                mission.TargetInfo.Keys.CopyTo(itemIndex, 0);

                foreach (int index in itemIndex)
                {
                    GameObject gameObject = Object.Instantiate(missionSlotInfo._missionSlot) as
                                            GameObject;
                    gameObject.name = string.Format
                                        ("0_{0:000}", _uiGrid.transform.childCount);
                    Help.SetParent
                        (gameObject.transform, _uiGrid.transform, Help.eSetAttachType.RESTORE);
                    // Dictionary.Add throws if a key is already present, which is why
                    // UpdateMission calls Clear before building.
                    _missionObjects.Add(index, gameObject);
                    MissionCounter missionCounter = gameObject.GetComponent<MissionCounter>();

                    // Integrated slots set up one combined counter; the break after the switch
                    // leaves the foreach, so only the first target key ever gets a slot.
                    if (missionSlotInfo._isIntegration)
                    {
                        switch (mission.MissionType)
                        {

                            case StageMission.eMissionType.CollectBlock:
                            case StageMission.eMissionType.CollectBlockMonsterHunt:
                                missionCounter._isLoadTarget = true;
                                // The target id comes from the mission's AddData, and int.Parse
                                // throws if that text is not a whole number.
                                missionCounter.TargetID = int.Parse(mission.AddData);
                                missionCounter.TargetCount = mission.GetTotalCount();
                                break;
                            case StageMission.eMissionType.ItemCompleteInTurn:
                                UIShowItemMake itemMake = gameObject.GetComponent<UIShowItemMake>();

                                // When the slot has a UIShowItemMake, only its item index is set;
                                // the counter keeps its prefab values but is still registered
                                // below.
                                if (itemMake)
                                {
                                    itemMake._initItemIndex = int.Parse(mission.AddData);
                                }
                                else
                                {
                                    missionCounter.TargetID = index;
                                    missionCounter.TargetCount = mission.GetMissionTargetCount(missionCounter.TargetID);
                                }
                                break;
                            default:
                                missionCounter.TargetID = index;
                                missionCounter.TargetCount = mission.GetMissionTargetCount(missionCounter.TargetID);
                                break;
                        }

                        if (isAddMissionCounter && missionCountDirector)
                            missionCountDirector.AddMissionCounter(missionCounter);

                        break;
                    }

                    // A slot that is not integrated tracks its own target index and that target's
                    // count.
                    missionCounter.TargetID = index;
                    missionCounter.TargetCount = mission.GetMissionTargetCount(missionCounter.TargetID);

                    if (isAddMissionCounter && missionCountDirector)
                        missionCountDirector.AddMissionCounter(missionCounter);
                }
            }
            break;
        }

		if(_isGridZeroPosition)
		{
			_uiGrid.transform.localPosition = Vector3.zero;
		}

        // Reposition runs after every slot is attached, so the grid is centred over the final set.
        _uiGrid.pivot = UIWidget.Pivot.Center;
        _uiGrid.Reposition();
    }
}
