/// <summary>
/// Wagon whose idle animation follows mission progress. ConnectCallBack takes the total from MaxHP
/// and hooks HitDirection to the mission count director's counter callback. Each hit raises a hit
/// count capped at that total and plays the hit animation. When the animation ends, SetIdleAni
/// picks the idle from the ratio of hits to total.
/// </summary>
public class BlockComponent_MissionWagon : BlockComponent
{
    protected int _hitCount = 0;
    protected int _totalCount = 0;

    public string[] _idleAnimationNames = { "idle", "idle2", "idle3", };
    public string _hitAnimationName = "hit";
    
    public float[] _animationWeights = { 0, 0.30f, 0.60f, };

	// Use this for initialization
	protected override void Start()
	{
        myBlock.IdleAniName = _idleAnimationNames[0];
        myBlock.SetAni(_idleAnimationNames[0]);
	}
    
    protected void SetIdleAni()
    {
        // Takes the last weight not above the ratio. With weights 0, 0.3 and 0.6 and 4 hits out of
        // 10 (0.4), index 1 is chosen, giving idle2.
        int targetIndex = 0;
        float rate = _hitCount / (float)_totalCount;
        for (int i = 0; i < _animationWeights.Length; ++i)
        {
            if (_animationWeights[i] <= rate)
                targetIndex = i;
            else
                break;
            
        }

        myBlock.IdleAniName = _idleAnimationNames[targetIndex];
        myBlock.SetAni(myBlock.IdleAniName);
    }

    public void ConnectCallBack()
    {
        StageManager s = InstanceAvatar.Get<StageManager>();
        if (s == null)
            return;

        _totalCount = myBlock.MaxHP;

        MissionCountDirector director = InstanceAvatar.Get<MissionCountDirector>();
        if (director != null && director.IntergrationCounter != null)
            director.IntergrationCounter.callback = HitDirection;
    }

    public void HitDirection()
    {
        _hitCount++;
        // The cap keeps the ratio at or below 1.
        if (_totalCount < _hitCount)
            _hitCount = _totalCount;

        myBlock.SetAni(_hitAnimationName, this, "EndHitAnimation");
    }

    // 애니메이션 종료시점에 호출
    public void EndHitAnimation()
    {
        SetIdleAni();
    }
}
