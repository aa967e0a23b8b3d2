/*
 * Base for stage steps. OnEnter activates the step's GameObject, turns off pause once the stage is
 * complete and optionally clears event blocks; OnLeave deactivates it. Derived steps override
 * these hooks and move on by setting NextStepName or calling NextStep.
 */
using UnityEngine;

/// <summary>
/// 스탭 기반의 스텝 클래스들의 베이스
/// </summary>
public class TurnStep : MonoBehaviour
{
    public StepManager stepManager { get; set; }
    public bool _isClearEventBlocks = false;
    public bool _isUnderControll = false;
    public bool _isItemUse = false;

    public virtual void OnEnter()
    {
        gameObject.SetActive(true);

        var stgMgr = InstanceAvatar.Get<StageManager>();
        if (stgMgr.StageComplete)
        {
            _isEnablePause = false;
        }

        if(_isClearEventBlocks)
        {
            ClearEventBlock();
        }
    }

    public virtual void OnLeave()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnUpdate()
    {
    }

    public void ClearEventBlock()
    {
        Singleton<EventBlocks>.Instance.ClearEventBlocks();
    }

    protected virtual void NextStep(string nextStepName)
    {
        // An empty or null name ends the step sequence through stepManager.EndStep instead of
        // naming a next step.
        if(string.IsNullOrEmpty(nextStepName))
        {
            stepManager.EndStep();
            return;
        }

        stepManager.NextStep = nextStepName;
    }

    public int ActionPoint { get; set; }

    public bool _isEnablePause = true;
}
