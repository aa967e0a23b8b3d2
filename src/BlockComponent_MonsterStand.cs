/*
 * Stationary monster driven by the mission counter instead of a manager: AddMgr and RemoveMgr are
 * empty. ConnectCallBack hooks HitDirection to the director's counter. Each hit lowers a count
 * taken from HP in Start and plays the hit animation. If the count is exactly zero when that
 * animation ends, the death animation plays.
 */
using UnityEngine;

public class BlockComponent_MonsterStand : BlockComponent_Monster
{
    protected int _hpCount = 0;

    public string _idleAnimation = "idle";
    public string _hitAnimation = "hit";
    public string _deathAnimation = "death";

    // Use this for initialization
    protected override void Start()
    {
        myBlock.IdleAniName = _idleAnimation;
        myBlock.SetAni(_idleAnimation);
        _hpCount = myBlock.HP;
    }

    public override void AddMgr()
    {
    
    }

    public override void RemoveMgr()
    {
    
    }

    public void ConnectCallBack()
    {
        StageManager s = InstanceAvatar.Get<StageManager>();
        if (s == null)
            return;
        MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
        if (director != null && director.IntergrationCounter != null)
            director.IntergrationCounter.callback = HitDirection;
    }

    public void HitDirection()
    {
        _hpCount--;
        myBlock.SetAni(_hitAnimation, this, "EndHitAnimation");
    }

    // 애니메이션 종료시점에 호출
    public void EndHitAnimation()
    {
        // The test is equality, so only the hit that brings the count to exactly zero plays death.
        if (_hpCount == 0)
            myBlock.SetAni(_deathAnimation);
    }
}
