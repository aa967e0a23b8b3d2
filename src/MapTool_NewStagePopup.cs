/*
 * Popup that gives the selected stage a new file name and registers it again under that name.
 * Create builds the path through MapTool_Info.GetCreateStageName, makes it the selected key, adds
 * the stage under it and fires the one-shot Callback; the editor's Save uses this to ask for a
 * name and then try saving again.
 */
using UnityEngine;

using Fm;
using MEC;
using TwitterWebPost;

public class MapTool_NewStagePopup : BasePopup
{
    #region member
    public  UIInput                     _uiFileName;
    #endregion

    #region Property
    public  Static.function             Callback
    {
        get;
        set;
    }
    #endregion

    #region BaseCallBack
    public override void OnWindow()
    {
        base.OnWindow();

        _uiFileName.value = string.Empty;
    }
    #endregion

    public void Create()
    {
        // An empty name or no selected stage skips everything, the callback included, but the
        // popup still closes.
        if(!string.IsNullOrEmpty(_uiFileName.value))
        {
            StageXmlData                stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

            if(null != stage)
            {
                stage.fileName = InstanceAvatar.Get<MapTool_Info>().GetCreateStageName(_uiFileName.value);

                InstanceAvatar.Get<MapTool_Info>().SelectedStage = stage.fileName;
                // The old key stays in the list; only the new path is added.
                InstanceAvatar.Get<MapTool_Info>().AddStage(stage.fileName, stage);

                // Cleared before the call, so the callback fires once per assignment.
                Static.function         temp = Callback;
                Callback = null;
                if(null != temp) temp();
            }
        }

        OnClose();
    }

}
