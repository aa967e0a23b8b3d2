/*
 * Popup shown when pickaxes run out. It shows the time left until recharge and offers a way to the
 * shop with an optional one-shot callBack.
 */
using UnityEngine;

public class Popup_NotEnoughPickAxe : BasePopup
{

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    public UILabel _uiRechargePickAxeTime = null;

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    public Static.function callBack
    {
        get;set;
    }

    public string _strTimeFormat = "{0} : {1}";

 
    void Start()
    {
        // 시간 출력.
        _uiRechargePickAxeTime.text = string.Format( _strTimeFormat, 5, 24 );
    }

 
    protected override void Update()
    {
        // Formats the time left until PickAxeTimer's target date from its tick count.
        _uiRechargePickAxeTime.text = SetTimer.GetRemainTimeString(PickAxeTimer.Instance.TargetDT.Ticks);
    }

    public override void OnWindow()
    {
        base.OnWindow();
    }


    public override void OnClose()
    {
        base.OnClose();
    }
    

    public void GoShop()
    {
        if( callBack != null)
        {
            // Cleared before the call so the callback runs at most once.
            Static.function temp = callBack;
            callBack = null;
            temp();
        }
        OnClose();
        UIMgr.Instance.OnShop();
    }

    public void GoShopFromStageScene()
    {
        if (callBack != null)
        {
            Static.function temp = callBack;
            callBack = null;
            temp();
        }

        // Only posts the OpenShop message in GameInfo and closes; no shop or scene change starts
        // here.
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenShop;
        

        OnClose();
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
}
