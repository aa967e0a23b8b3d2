/*
 * Prompt that sends the player to the shop tab for _selectGoods. It goes either straight through
 * the UI manager or back from a stage to the lobby with an OpenShop message. An optional callBack
 * runs once when the player chooses to go, and is dropped without running if the popup is closed
 * another way.
 */
using UnityEngine;

public class Popup_GoShop : BasePopup
{
    protected eShopGoods _selectGoods;

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    /*###### ScriptGenerator Write VariableForEditor End ######*/

    public eShopGoods SelectGoods
    {
        set { _selectGoods = value; }
    }

    public Static.function callBack
    {
        get;set;
    }



    
    public override void OnClose()
    {
        if (callBack != null)
        {
            callBack = null;
        }
        base.OnClose();
    }

    public void GoShop()
    {

        if (callBack != null)
        {
            // The field is cleared before the call so the callback cannot run a second time, even
            // if it leads back into OnClose or GoShop.
            var oldCallBack = callBack;
            callBack = null;
            oldCallBack();
        }
        OnClose();
        Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = _selectGoods;
        UIMgr.Instance.OnShop();
    }

    public void GoShopFromStageScene()
    {
        if (callBack != null)
        {
            var oldCallBack = callBack;
            callBack = null;
            oldCallBack();
        }
        OnClose();
        Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = _selectGoods;
        // The shop is not opened here; the OpenShop message and the reserved tab are left in
        // GameInfo before leaving for the lobby.
        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.OpenShop;
        InstanceAvatar.Get<StageManager>().GoToLobby();
    }
    public static Popup_GoShop Create(Transform parent, eShopGoods goods, Static.function callBack)
    {
        GameObject go = null;
        if (goods == eShopGoods.Dia)
        {
            go = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/08. Ingame/04. N_Not enough Diamond", true);
        }

        Help.SetParent(go.transform, parent, Help.eSetAttachType.RESTORE);
        Popup_GoShop popup = go.GetComponent<Popup_GoShop>();
        popup.SelectGoods = eShopGoods.Dia;
        popup.callBack = callBack;
        popup.OnWindow();
        return popup;
    }
}
