/*
 * Shows a tutorial popup on story stages that have one, and otherwise advances to _nextStepName at
 * once. The popup prefab loads asynchronously; OnUpdate waits until the load callback sets
 * _isPrefabLoaded, then advances once no Popup_Tutorial remains in the scene. The popup's callback
 * stores the value it returns on the current user record.
 */
using UnityEngine;

public class StepTutorial : TurnStep
{
    protected bool _isPrefabLoaded = false;

    public string _nextStepName;

    public override void OnEnter()
    {
        base.OnEnter();

        if(Singleton<GameInfo>.Instance.StageType == eStageType.STORY)
        {
            var tutorial = Popup_Tutorial.GetTutorial(Singleton<GameInfo>.Instance.PlayStageID);

            // 0 from GetTutorial means this stage ID has no tutorial.
            if (tutorial == 0)
            {
                // 튜토리얼이 없는 스테이지는 실행하지않는다
                NextStep();
            }
            else
            {
                Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/15. UI/99. Tutorial Pop Up", (get) =>
                    {
                        _isPrefabLoaded = true;

                        var goTutorial = (GameObject)get;
                        Help.SetParent(goTutorial.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.RESTORE);

                        var popup = goTutorial.GetComponent<Popup_Tutorial>();
                        popup.Tutorial = tutorial;

                        popup.callBack = EndTutorial;
                    }, true
                );
            }
        }
        else 
        {
            NextStep();
        }
    }

    public override void OnUpdate()
    {
        if (false == _isPrefabLoaded)
        {
            return;
        }
        
        // Scans the scene each frame; once the popup is gone, NextStepName is set on every update
        // until the step is left.
        var popTutoiral = Object.FindObjectOfType<Popup_Tutorial>();
        if (null == popTutoiral)
        {
            NextStep();
        }
    }

    void NextStep()
    {
        var stgMgr = InstanceAvatar.Get<StageManager>();
        stgMgr.NextStepName = _nextStepName;
    }

    protected void EndTutorial(object o)
    {
        // The popup must pass a boxed int, or this cast throws InvalidCastException.
        var tuto = (int)o;
        var userData = Singleton<UserInfoManager>.Instance.MyUser;
        userData.tutorial = tuto;
    }
}
