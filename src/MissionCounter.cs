/*
 * Counter widget for one mission target. It keeps a current and a target count, derives a 0..1
 * progress value, and mirrors it into any number of sliders, fill sprites and labels. Progress
 * jumps at once (StepAnimation) or moves through an ElapseNumberCount that feeds interpolated
 * values to SliderAnimation(double). Reaching the target runs Complete, which may show an effect
 * and lock EventCountManager until EndEffect shows the complete sprites, hides the labels and
 * plays the sound. Counts come either from polling MissionManager each frame (_isAutoCount) or
 * from Count calls made by MissionCountDirector, which the counter leaves in OnDestroy.
 */
using UnityEngine;
using System;

public class MissionCounter : MonoBehaviour
{
    public bool _isSliderAnimation = true;
    public float _animationSpeed = 1.0f;

    protected ElapseNumberCount _elapseNumCount = null;

    public UISlider[] _uiMissionSliders = new UISlider[0];
    public UILabel[] _uiLabelMissionCounters = new UILabel[0];
    public UISprite[] _uiSpriteMissionFills = new UISprite[0];
    public UISprite[] _uiSpriteMissionCompletes = new UISprite[0];

    public string _format = "[ffffff]{0}[6464ff]/{1}";

    protected int _currCount = 0;
    protected int _targetCount = 0;

    protected float _currValue = 0.0f;
    protected float _targetValue = 0.0f;

    public bool _isAutoCount = false;

    /// <summary>
    /// Inverse makes sliders show remaining progress; _countType Inverse makes labels show the
    /// remaining count.
    /// </summary>
    public eDirectionType _sliderDirType;
    public eDirectionType _countType = eDirectionType.Inverse;
    public enum eDirectionType
    {
        Order       = 0,
        Inverse     = 1,
    }

    protected bool _isCompleted = false;

    public int TargetCount
    {
        get{return _targetCount;}
        set
        {
            _targetCount = value;
            // Resets progress to zero and redraws at once through StepAnimation; its Complete call
            // returns early while _currCount is below the new target.
            _currValue = -0.1f;
            _targetValue = 0.0f;
            StepAnimation();
        }
    }

    public Static.function callback { get; set; }

    public eMissionIntergration _intergration = eMissionIntergration.NORMAL;
    public enum eMissionIntergration
    {
        NORMAL,
        INTERGRATION,
        DISPLAY,
    }

    public bool _isLoadTarget = false;
    public Transform _parentLoadedTarget = null;

    public string _effectPath;
    protected int _targetID = 0;
    public int TargetID
    {
        get
        {
            return _targetID;
        }
        set
        {
            _targetID = value;
            // Each assignment of a nonzero ID while _isLoadTarget is set creates another block
            // under _parentLoadedTarget.
            if (0 != _targetID && _isLoadTarget)
            {
                // ID만큼 Block을 생성

                var blockMgr = InstanceAvatar.Get<BlockManager>();

                var block = blockMgr.CreateBlock(0, 0, TargetID.ToString(), false) as Block;
                var blockClick = block.GetComponentInChildren<BlockClick>();
                if (null != blockClick)
                {
                    var boxCol = blockClick.GetComponent<BoxCollider>();
                    if (null != boxCol)
                    {
                        // The displayed block is only an icon, so its click collider is turned
                        // off.
                        boxCol.enabled = false;
                    }
                }

                Help.SetParent(block.transform, _parentLoadedTarget, Help.eSetAttachType.INIT);
            }
        }
    }

    public string _missionCompleteCount = "MissionCheck";

    void Update()
    {
        var missionMgr = InstanceAvatar.Get<MissionManager>();
        if(_isAutoCount && missionMgr)
        {
            // 미션에서 현재 해당되는 값 얻기
            _currCount = missionMgr.GetCurrClearCount(_targetID);

            // _currCount 수치를 이용하여 value 값을 계산한다.
            // 그리고 _currValue에 대입
            float value = (float)_currCount / _targetCount;

            // Restarts the animation only when progress changed; this path always uses 0.3 s,
            // while Count uses _animationSpeed.
            if (_isSliderAnimation && _targetValue != value )
            {
                _targetValue = value;

                if (null == _elapseNumCount)
                {
                    _elapseNumCount = ElapseNumberCount.Count(0.3f, _currValue, _targetValue, SliderAnimation);
                    // Kept alive so later changes reuse the same counter through SetCount.
                    _elapseNumCount._selfDestroy = false;
                }
                else
                {
                    _elapseNumCount.SetCount(0.3f, _currValue, _targetValue, SliderAnimation);
                }
            }
        }

        // Without slider animation, any gap between current and target progress is closed in one
        // step each frame.
        Calcu();
    }

    void OnDestroy()
    {
        var counterDir = InstanceAvatar.Get<MissionCountDirector>();
        if(null != counterDir)
        {
            counterDir.RemoveMissionCounter(this);
        }
    }

    void Calcu()
    {
        if(_currValue != _targetValue )
        {
            if(_isSliderAnimation == false)
            {
                StepAnimation();
            }
        }
    }

    void SliderAnimation(double val)
    {
        _currValue = (float)val;

        // Clamps overshoot and checks completion once the target value is reached.
        if (_targetValue <= _currValue)
        {
            _currValue = _targetValue;
            Complete();
        }

        float value = _currValue;
        switch (_sliderDirType)
        {
            // Inverse mirrors progress for sliders only, e.g. 0.25 progress sets the slider to
            // 0.75; fills always use the unmirrored value.
            case eDirectionType.Inverse:
                value = 1.0f - _currValue;
            break;
        }

        foreach (var slider in _uiMissionSliders)
        {
            slider.value = value;
        }

        foreach (var fill in _uiSpriteMissionFills)
        {
            fill.fillAmount = _currValue;
        }

        UpdateLabel();
    }

    void SliderAnimation()
    {
        _currValue += Time.deltaTime * _animationSpeed;

        if (_targetValue <= _currValue)
        {
            _currValue = _targetValue;
            Complete();
        }

        float value = _currValue;
        switch (_sliderDirType)
        {
            case eDirectionType.Inverse:
                value = 1.0f - _currValue;
            break;
        }

        foreach (var slider in _uiMissionSliders)
        {
            slider.value = value;
        }

        foreach (var fill in _uiSpriteMissionFills)
        {
            fill.fillAmount = _currValue;
        }

        UpdateLabel();
    }

    void StepAnimation()
    {
        _currValue = _targetValue;
        // Complete runs before the redraw; it does nothing until the count reaches the target.
        Complete();

        float value = _currValue;
        switch (_sliderDirType)
        {
            case eDirectionType.Inverse:
                value = 1.0f - _currValue;
            break;
        }

        foreach (var slider in _uiMissionSliders)
        {
            slider.value = value;
        }

        foreach (var fill in _uiSpriteMissionFills)
        {
            fill.fillAmount = _targetValue;
        }

        UpdateLabel();
    }

    public void UpdateLabel()
    {
        string txt = string.Empty;
        int currCount = _currCount;

        // While animating, the label count follows the bar, e.g. target 10 at progress 0.35 shows
        // 3 after truncation.
        if (_currValue != _targetValue)
        {
            currCount = (int)(_targetCount * _currValue);
        }

        if (_format.Contains("{1}"))
        {
            txt = string.Format(_format, currCount, _targetCount);
        }
        else
        {
            switch (_countType)
            {
                case eDirectionType.Order:
                    txt = string.Format(_format, currCount);
                break;
                case eDirectionType.Inverse:
                    // Remaining count, e.g. 10 - 3 shows 7.
                    txt = string.Format(_format, _targetCount - currCount);
                break;
            }
        }

        foreach (var label in _uiLabelMissionCounters)
        {
            label.text = txt;
        }
    }

    public void Count()
    {
        _currCount += 1;
        // E.g. going from 1 to 2 of 8 sets the target progress to 0.25; without slider animation,
        // Calcu snaps to it on the next Update.
        _targetValue = (float)_currCount / (float)_targetCount;

        if(_isSliderAnimation)
        {
            if (null == _elapseNumCount)
            {
                _elapseNumCount = ElapseNumberCount.Count(_animationSpeed, _currValue, _targetValue, SliderAnimation);
            }
            else
            {
                _elapseNumCount.SetCount(_animationSpeed, _currValue, _targetValue, SliderAnimation);
            }
        }

        // Fires on every count, not only on completion.
        if(null != callback)
        {
            callback();
        }
    }

    protected virtual void Complete()
    {
        // Completion needs the count to have reached the target, so calls made during animation
        // before then do nothing.
        if(false == (_targetCount <= _currCount))
        {
            return;
        }

        var eventMgr = EventCountManager.Instance;
        // Without an EventCountManager, no effect, icon or sound is produced.
        if (null == eventMgr)
        {
            return;
        }

        if (false == string.IsNullOrEmpty(_effectPath))
        {
            var effect = InstanceAvatar.Get<EffectManager>().CreateEffect(transform, _effectPath);

            var baseEffect = effect.GetComponent<BaseEffect>();
            if (null != baseEffect)
            {
                baseEffect.targetObject = this;
                baseEffect.functionName = "EndEffect";

                eventMgr.Lock(this);
            }
        }
        else
        {
            EndEffect();
        }
    }

    public void EndEffect()
    {
        foreach (var complete in _uiSpriteMissionCompletes)
        {
            complete.enabled = true;
        }

        foreach (var label in _uiLabelMissionCounters)
        {
            label.enabled = false;
        }

        if (false == string.IsNullOrEmpty(_missionCompleteCount))
        {
            InstanceAvatar.Get<SoundManager>().PlayEffectSound(_missionCompleteCount, 1.0f);
        }

        // Releases the lock taken in Complete.
        EventCountManager.Instance.RemoveLock(this);
    }
}
