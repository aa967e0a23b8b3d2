/*
 * Window that shows totals for the user's stage list. OnWindow opens the base window and then
 * requests the list info, and OnClose clears the list before the base close. Each network request
 * pairs a Send or Buy method with a protected Recv handler that takes the response object.
 */
using UnityEngine;

using Fm;
using MEC;
using TwitterWebPost;

public class MapTool_MyStageListInfo : BaseWindow
{
    #region member
    public UILabel                      _uiLabelTotalGood;
    public UILabel                      _uiLabelTotalPlay;
    public UILabel                      _uiLabelGainDirt;
    public UILabel                      _uiLabelStageCount;
    #endregion


    #region property
    #endregion

    #region Unity
    #endregion

    #region Event method
    public override void OnWindow()
    {
        base.OnWindow();

        // The request is sent only after the base window is open.
        SendMyStageListInfo();
    }

    public override void OnClose()
    {
        // The list is cleared before the base close runs.
        ClearStageList();

        base.OnClose();
    }
    #endregion

    #region NetWork
    // Max 슬롯 증가
    public void BuyMyStageCountExtend()
    {
    }

    protected void RecvBuyMyStageCount(object o)
    {
    }

    public void SendMyStageListInfo()
    {
    }

    protected void RecvMyStageListInfo(object o)
    {
    }
    #endregion



    protected void CreateStageList()
    {

    }

    protected void ClearStageList()
    {

    }

    #region GainDirt
    public void SendGetGainDirt()
    {
    }

    protected void RecvGetGainDirt(object o)
    {
    }
    #endregion

    #region UI Event
    public void ReturnMainScene()
    {
    }
    #endregion
}
