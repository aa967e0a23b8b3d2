/*
 * Loads a stage into the map editor on the first Update and then disables itself, so the work runs
 * once. A nonzero EditUserStageID loads that user stage under its stage ID. Otherwise the stage
 * left by a test play, or a new empty stage, is loaded under the key "Curr". In both cases the
 * stage is built, its integration is removed, the mission is refreshed, and the info window is
 * opened through OnClose.
 */
using UnityEngine;

public class MapTool_UserStageStart : BaseWindow
{
    protected override void Update()
    {
        if (Singleton<GameInfo>.Instance.EditUserStageID != 0)
        {
            UserStage stage = Singleton<UserStageManager>.Instance.GetStage(Singleton<GameInfo>.Instance.EditUserStageID);
            StageXmlData xmlStage = stage.stageXmlData;
            InstanceAvatar.Get<MapTool_Info>().AddStage(stage._stageID.ToString(), stage.stageXmlData);
            InstanceAvatar.Get<MapTool_Info>().SelectedStage = stage._stageID.ToString();
            InstanceAvatar.Get<StageManager>().CreateStageFromData(xmlStage);
            InstanceAvatar.Get<StageManager>().RemoveIntergration();
            InstanceAvatar.Get<StageManager>().ChangeMission();
            OnClose();
        }
        else
        {
            string nickname = string.Empty;
            StageXmlData currStage = new StageXmlData(nickname);
            // Back from the test play of a stage never saved: the stage as edited.
            if (null != StageManager.TestedStage)
            {
                currStage = StageManager.TestedStage;
                // Clearing TestedStage means a later start without a test play begins with a new
                // stage.
                StageManager.TestedStage = null;
            }
            InstanceAvatar.Get<MapTool_Info>().AddStage("Curr", currStage);
            InstanceAvatar.Get<MapTool_Info>().SelectedStage = "Curr";
            InstanceAvatar.Get<StageManager>().CreateStageFromData(currStage);
            InstanceAvatar.Get<StageManager>().RemoveIntergration();
            InstanceAvatar.Get<StageManager>().ChangeMission();
            InstanceAvatar.Get<MapTool_Info>().OnWindow();
            OnClose();
        }
        this.enabled = false;
    }

    public override void OnClose()
    {
        base.OnClose();
        InstanceAvatar.Get<MapTool_Info>().OnWindow();
    }
}
