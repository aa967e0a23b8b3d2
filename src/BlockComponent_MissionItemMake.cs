/*
 * Shows and counts a mission item on this block, using the stage's first mission. Reset reads the
 * item index from that mission's AddData, shows it through UIShowItemMake and registers a
 * MissionCounter that targets MaxHP with the director. ConnectCallBack hooks HitDirection to the
 * director's integration counter, so each count plays the hit animation, and EndHitAnimation
 * returns the block to idle.
 */
using UnityEngine;

// 미션용 블록
public class BlockComponent_MissionItemMake : BlockComponent
{
    public string _idleAnimationName = "idle";
    public string _hitAnimationName = "hit";

    protected int _hitCount;
    protected int _totalCount;

    public BlockComponent_MissionItemMake()
    {
    }

    protected override void Start()
    {
        Reset(); myBlock.IdleAniName = _idleAnimationName;
        myBlock.SetAni(_idleAnimationName);
    }

    protected void SetIdleAni()
    {
        myBlock.IdleAniName = _idleAnimationName;
        myBlock.SetAni(myBlock.IdleAniName);
    }

    public override void Reset()
    {
        StageMission missionData = InstanceAvatar.Get<MissionManager>().StageMissionLIST[0];
        if(StageMission.eMissionType.ItemCompleteInTurn != missionData.MissionType)
        {
            Debug.LogWarning("This Mission not Item Make");
        }
        // A mission of another type only logs a warning; AddData must still parse as an int, or
        // int.Parse throws.
        int dropIndex = int.Parse(missionData.AddData);

        UIShowItemMake showItemMake = myBlock.GetComponentInChildren<UIShowItemMake>();
        showItemMake.SetItem(dropIndex);

        MissionCounter counter = myBlock.GetComponentInChildren<MissionCounter>();
        counter.TargetCount = myBlock.MaxHP;

        MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
        if (null != director)
        {
            director.AddMissionCounter(counter);
        }

    }

    public void ConnectCallBack()
    {
        StageManager stageMgr = InstanceAvatar.Get<StageManager>();
        if (null == stageMgr)
            return;

        _totalCount = myBlock.MaxHP;

        MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
        if (null != director && null != director.IntergrationCounter)
        {
            director.IntergrationCounter.callback = new Static.function(HitDirection);

        }
    }

    public void HitDirection()
    {
        ++_hitCount;
        // _hitCount is capped at _totalCount: with MaxHP 3, a fourth hit leaves it at 3.
        // _totalCount is 0 until ConnectCallBack runs.
        if (_totalCount < _hitCount)
        {
            _hitCount = _totalCount;
        }

        myBlock.SetAni(_hitAnimationName, this, "EndHitAnimation");
    }

    public void EndHitAnimation()
    {
        SetIdleAni();
    }
}
