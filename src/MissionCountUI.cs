/*
 * Per-target mission count widget. It reads the clear count for TargetID from MissionManager and
 * writes it into a label and a slider, then marks completion once, with an optional effect and
 * icon. When _isAutoCount is set, Update polls every stage mission and eases the slider toward the
 * last target. SetCountAndDirect also plays a numbered count animation, whose EndDirectCount event
 * releases the EventCountManager lock and completes the widget. The completion effect holds an
 * EventCountManager lock until EndEffect releases it.
 */
using UnityEngine;

public class MissionCountUI : MonoBehaviour
{
    // 호환성을 위해 남겨둠
    public int MissionDirectionCount { get; set; }

    public string _format = "[ffffff]{0}[6464ff]/{1}";

    public UISlider _uiSlider = null;
    public float _sliderAniTime = 0.3f;
    public bool _isSliderAnimation = false;
    protected float _elapsedTime = 0.0f;
    protected float _currSliderValue = 0.0f;
    protected float _currSliderTarget = 0.0f;
    /// <summary>
    /// Caps the animation suffix: counts beyond the third reuse count_direct3.
    /// </summary>
    protected int _directMaxCount = 3;

    public UILabel _uiCount = null;
    public bool _isAutoCount = true;

    public bool _isLoadTarget = false;
    public Transform _parentLoadedTarget = null;

    public string _effectPath = null;

    public bool _inverseSlider = false;
    public UISprite _uiCompleteIcon = null;

    /// <summary>
    /// 미션 연출 카운트.
    /// </summary>
    protected int _directCount = 0;
    protected bool IsComplete { get; set; }

    public int TargetCount { get; set; }
    public int TargetCurrCount { get; set; }
    public int TargetID { get; set; }

    public bool Integration { get; set; }

    void Awake()
    {
        IsComplete = false;

        // -1 marks "not set": Start skips loading and UpdateMissionCount ignores missions while
        // TargetID is negative; TargetCurrCount -1 forces the first real count to redraw.
        TargetCount = -1;
        TargetCurrCount = -1;
        TargetID = -1;

        MissionDirectionCount = 0;

        if (null != _uiCompleteIcon)
        {
            _uiCompleteIcon.enabled = false;
        }
    }

	// Use this for initialization
	protected virtual void Start ()
    {
        if (-1 == TargetID)
        {
            return;
        }

        // Only positive IDs load a block, so TargetID 0 shows nothing under _parentLoadedTarget.
        if (_isLoadTarget && 0 < TargetID)
        {
            var blockMgr = InstanceAvatar.Get<BlockManager>();
            var block = blockMgr.CreateBlock(0, 0, TargetID.ToString(), false) as Block;
            Help.SetParent(block.transform, _parentLoadedTarget, Help.eSetAttachType.INIT);
        }
	}

    // Update is called once per frame
    protected virtual void Update()
    {
        if (_isAutoCount)
        {
            Count();
        }

        // Runs until _elapsedTime reaches _sliderAniTime; SetCount resets _elapsedTime to restart
        // it, e.g. with 0.3 s the slider is halfway to its target after 0.15 s.
        if (_isSliderAnimation && _sliderAniTime > _elapsedTime)
        {
            _elapsedTime += Time.deltaTime;
            // Clamping lets the last frame land exactly on the target value.
            if(_sliderAniTime < _elapsedTime)
            {
                _elapsedTime = _sliderAniTime;
            }

            _uiSlider.value = Mathf.Lerp(_currSliderValue, _currSliderTarget, _elapsedTime / _sliderAniTime);
        }
	}

    public void Count()
    {
        var missionMgr = InstanceAvatar.Get<MissionManager>();
        if (null != missionMgr)
        { 
            foreach (var mission in missionMgr.StageMissionLIST)
            {
                UpdateMissionCount(mission);
            }
        }
    }
    
    public virtual void UpdateMissionCount(StageMission mission)
    {
        if (0 <= TargetID )
        {
            foreach (var id in mission.TargetInfo.Keys)
            {
                if (id == TargetID)
                {
                    var currClear = mission.GetCurrClearCount(id);
                    // Redraws only when the clear count changes, so polling every frame costs no
                    // label or tween update.
                    if (currClear != TargetCurrCount)
                    {
                        TargetCurrCount = currClear;
                        TargetCount = mission.GetMissionTargetCount( id );

                        if (false == IsComplete )
                        {
                            if (currClear >= TargetCount)
                            {
                                Complete();
                            }
                        }

                        SetCount(currClear, TargetCount);
                    }

                    break;
                }
            }
        }
    }

    public void SetCount(int curr, int target)
    {
        // Over-target counts are shown capped, e.g. 7 of 5 displays as 5/5 and a full slider.
        if(curr > target)
        {
            curr = target;
        }

        if (null != _uiCount)
        {
            if (_format.Contains("{1}"))
            {
                _uiCount.text = string.Format(_format, curr, target);
            }
            else
            {
                // Formats without {1} show the remaining count, e.g. target 5 and current 3 shows
                // 2, and an empty string once nothing remains.
                var currTarget = target - curr;
                _uiCount.text = string.Format(_format, 0 < currTarget ? currTarget.ToString() : string.Empty);
            }
        }
        
        if(null != _uiSlider)
        {
            _elapsedTime = 0.0f;
            // The animation starts from whatever the slider currently shows.
            _currSliderValue = _uiSlider.value;
            // With _inverseSlider the bar fills with progress, otherwise it drains; e.g. 3 of 4
            // gives 0.75 or 0.25.
            if (_inverseSlider)
            {
                _currSliderTarget = (float)curr / target;
            }
            else
            {
                _currSliderTarget = 1 - ((float)curr / target);
            }

            if (false == _isSliderAnimation)
            {
                _uiSlider.value = _currSliderTarget;
            }
        }

        // Replays the scale tween from its start on every count change as a pulse.
        if(null != _parentLoadedTarget)
        {
            var tweenScale = _parentLoadedTarget.GetComponent<TweenScale>();
            if(null != tweenScale)
            {
                tweenScale.enabled = true;
                tweenScale.ResetToBeginning();
                tweenScale.Play(true);
            }
        }
    }

    public void SetCountAndDirect(int curr, int target)
    {
        SetCount(curr, target);

        var anim = GetComponent<Animation>();
        if (null == anim)
        {
            return;
        }

        _directCount += 1;

        // Successive calls play count_direct1, count_direct2, then count_direct3 for every later
        // one until EndDirectCount resets _directCount.
        string directName = "count_direct" + ((_directMaxCount > _directCount) ? _directCount : _directMaxCount).ToString();
        if (null != anim[directName])
        {
            if (anim.Play(directName))
            {
                // The lock is taken only when the whole mission is accomplished, so steps waiting
                // on EventCountManager hold until EndDirectCount releases it.
                if (InstanceAvatar.Get<MissionManager>().IsMissionAccomplish())
                {
                    EventCountManager.Instance.Lock(this);
                }
            }
        }
    }

    /// <summary>
    /// 애니메이션 이벤트 처리
    /// </summary>
    public void EndDirectCount()
    {
        if (InstanceAvatar.Get<MissionManager>().IsMissionAccomplish())
        {
            EventCountManager.Instance.RemoveLock(this);
        }

        _directCount = 0;
        // SetCount never calls Complete, so counts set through SetCountAndDirect complete here
        // when the animation ends.
        if (TargetCount <= TargetCurrCount)
        {
            Complete();
        }
    }

    protected virtual void Complete()
    {
        // Guards against running the effect, icon and sound twice.
        if (IsComplete)
        {
            return;
        }

        IsComplete = true;

        if (false == string.IsNullOrEmpty(_effectPath))
        {
            var effect = InstanceAvatar.Get<EffectManager>().CreateEffect(transform, _effectPath);

            var baseEffect = effect.GetComponent<BaseEffect>();
            if (null != baseEffect)
            {
                // The effect is given this object and the method name EndEffect to call back; the
                // lock stays until that call.
                baseEffect.targetObject = this;
                baseEffect.functionName = "EndEffect";

                EventCountManager.Instance.Lock(this);
            }
        }
        else
        {
            EndEffect();
        }
    }

    public void EndEffect()
    {
        if (null != _uiCompleteIcon)
        {
            _uiCompleteIcon.enabled = true;

            InstanceAvatar.Get<SoundManager>().PlayEffectSound("MissionCheck", 1.0f);
        }

        EventCountManager.Instance.RemoveLock(this);
    }
}
