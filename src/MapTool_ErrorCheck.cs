/*
 * Checks the stage being edited for setup problems and shows what it finds in a popup. OnReport
 * runs six section checks in a fixed order against StageManager's current stage data. Each section
 * that returns text adds one to that data's errorCount, and the section texts are joined into one
 * report. OnWindow shows that report, or the fallback UI text 20100 when it is empty, while the
 * string overload of OnReport shows a report that was built earlier. OnClose clears the label,
 * closes the base popup and then fires the one-shot onClose callback.
 */
using UnityEngine;

using Fm;
using MEC;
using TwitterWebPost;

public class MapTool_ErrorCheck : BasePopup
{
    /// <summary>
    /// One-shot callback run at the end of OnClose; it is cleared before it is invoked, so each
    /// assignment fires at most once.
    /// </summary>
    public  Static.function  onClose;

    public  UIPanel             _panel;
    public  UILabel             _errorText;


    #region method

    public override void OnWindow()
    {
        base.OnWindow();

        // Rebuilding the report also resets and recounts errorCount on the current stage data, so
        // every opening refreshes that count.
        string                  errorText = OnReport();
        if(string.IsNullOrEmpty(errorText))
        {
            // An empty report means every section check came back empty; a missing stage gives a
            // fixed non-empty message instead, so it never reaches this branch.
            errorText = SlXmlMgr.Instance.GetUIText(20100);
        }

        _errorText.text = errorText;
    }

    public override void OnClose()
    {
        Help.ResetPanel(_panel);

        _errorText.text = string.Empty;

        base.OnClose();

        if(null != onClose)
        {
            // Copying and nulling before the call lets the callback assign a new onClose, or
            // reopen this popup, without that assignment being wiped afterwards.
            Static.function         temp = onClose;
            onClose = null;
            temp();
        }
    }

    #endregion

    /// <summary>
    /// errorCount counts sections with findings, not single messages: three badly set missions
    /// still add only one. With no stage data, the count is left as it was and a fixed message is
    /// returned.
    /// </summary>
    public string OnReport()
    {
        string                          result = string.Empty;

        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;
        if(null != sd)
        {
            // Reset first so that repeated reports don't pile up; CheckError and Save read this
            // count after a report has run.
            sd.errorCount = 0;
            string                      text = string.Empty;

            // The order of these calls sets the order of the sections in the report text.
            text = ReportMission();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;

            text = ReportSlotSetting();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;

            text = ReportBlockSetting();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;

            text = ReportUsingBlock();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;

            text = ReportBackground();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;

            text = ReportEtc();
            if(!string.IsNullOrEmpty(text)) sd.errorCount++;
            result += text;
        }
        else
        {
            result += "No have stage data\n";
        }


        return result;
    }

    /// <summary>
    /// Shows a report built elsewhere without recomputing it, and an empty report leaves the popup
    /// closed. It calls base.OnWindow directly, skipping this class's override, which would replace
    /// the text with a fresh report.
    /// </summary>
    public void OnReport(string report)
    {
        if(string.IsNullOrEmpty(report)) return;

        base.OnWindow();

        _errorText.text = report;
    }


    #region
    /// <summary>
    /// 미션
    /// </summary>
    public string ReportMission()
    {
        // For each mission with a problem, a header line (UI text 20001), that mission's detail
        // lines and one extra newline are added. Mission types missing from the switch add
        // nothing. Example: a CollectBlock mission with TargetCount 0 and one zero TargetInfo
        // entry gives header, 20101, 20102 and a blank line, and then the section gets one more
        // closing newline.
        string                          error = string.Empty;

        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;

        foreach(StageMission temp in sd.StageMissions)
        {
            string                      target = string.Empty;
            switch(temp.MissionType)
            {
                case StageMission.eMissionType.CollectBlock:
                case StageMission.eMissionType.CollectBlockMonsterHunt:
                case StageMission.eMissionType.BlockHitPos:
                case StageMission.eMissionType.ItemCompleteInTurn:
                    // A mission can get both lines. The break after the first non-positive
                    // TargetInfo entry means several bad entries still give only one line.
                    if(0 >= temp.TargetCount)
                    {
                        target = SetMsg(target, 20101);
                    }
                    foreach(int key in temp.TargetInfo.Keys)
                    {
                        if(0 >= temp.TargetInfo[key])
                        {
                            target = SetMsg(target, 20102);
                            break;
                        }
                    }
                    break;
                case StageMission.eMissionType.DefenceMonster:
                    foreach(int key in temp.TargetInfo.Keys)
                    {
                        if(0 >= temp.TargetInfo[key])
                        {
                            target = SetMsg(target, 20103);
                            break;
                        }
                    }
                    break;
                case StageMission.eMissionType.ImageMatch:
                    // ImageMatch is judged by GetOrderedTargetCount instead of TargetInfo.
                    if(0 >= temp.GetOrderedTargetCount())
                    {
                        target = SetMsg(target, 20104);
                    }
                    break;
                case StageMission.eMissionType.GetScore:
                    foreach(int key in temp.TargetInfo.Keys)
                    {
                        if(0 >= temp.TargetInfo[key])
                        {
                            target = SetMsg(target, 20102);
                            break;
                        }
                    }
                    break;

            }

            // Every failing mission gets its own header, so two bad missions show the header
            // twice.
            if(!string.IsNullOrEmpty(target))
            {
                error = SetMsg(error, 20001);
                error = error + target + "\n";
            }
        }

        if(!string.IsNullOrEmpty(error))
        {
            error += "\n";
        }

        return error;
    }

    /// <summary>
    /// Unlike ReportMission, target is shared by all missions and only one section header is
    /// written. Example: two DefenceMonster missions while GetCountBlock(2012) is zero or less put
    /// the 20107 line in the report twice.
    /// </summary>
    public string ReportSlotSetting()
    {
        string                          error = string.Empty;
        string                          target = string.Empty;

        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;

        foreach(StageMission temp in sd.StageMissions)
        {
            switch(temp.MissionType)
            {
                case StageMission.eMissionType.DefenceMonster:
                    if(0 >= sd.GetCountBlock(2012))
                    {
                        target = SetMsg(target, 20107);
                    }
                break;
                case StageMission.eMissionType.BlockHitPos:
                    if(0 >= sd.GetCountBlock(2010))
                    {
                        target = SetMsg(target, 20108);
                    }
                break;
            }
        }

        if(!string.IsNullOrEmpty(target))
        {
            error = SetMsg(error, 20002);
            error = error + target + "\n";
        }


        return error;
    }

    /// <summary>
    /// 일단 블록은 단순 20개 이상만 체크한다.
    /// </summary>
    public string ReportBlockSetting()
    {
        string                          error = string.Empty;

        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;
        if(null == sd) return string.Empty;

        string                          target = string.Empty;

        if((null == InstanceAvatar.Get<FindBlockMatchPassible>().FindMatchBlock()) &&
            (20 > sd.GetCountBlock(2016)))
        {
            target = SetMsg(target, 20109);
        }

        if(!string.IsNullOrEmpty(target))
        {
            error = SetMsg(error, 20003);
            error = error + target + "\n";
        }

        return error;
    }

    public string ReportUsingBlock()
    {
        string                          error = string.Empty;
        string                          target = string.Empty;
        
        if(!string.IsNullOrEmpty(target))
        {
            error = SetMsg(error, 20004);
            error = error + target + "\n";
        }

        return error;
    }

    public string ReportBackground()
    {
        // A null or empty Background flags the section.
        string                          error = string.Empty;
        string                          target = string.Empty;

        StageXmlData                    sd = InstanceAvatar.Get<StageManager>().SD;
        if(string.IsNullOrEmpty(sd.Background))
        {
            target = SetMsg(target, 20110);
        }

        if(!string.IsNullOrEmpty(target))
        {
            error = SetMsg(error, 20005);
            error = error + target + "\n";
        }

        return error;
    }

    /// <summary>
    /// 기타?
    /// </summary>
    public string ReportEtc()
    {
        string                          error = string.Empty;
        string                          target = string.Empty;

        if(!string.IsNullOrEmpty(target))
        {
            error = SetMsg(error, 20006);
            error = error + target + "\n";
        }

        return error;
    }
    #endregion


    #region Base
    /// <summary>
    /// Appends the UI text for strID and a newline, then returns the new string; callers must store
    /// the result because strings are immutable.
    /// </summary>
    protected string SetMsg(string msg, int strID)
    {
        msg = msg + SlXmlMgr.Instance.GetUIText(strID) + "\n";

        return msg;
    }
    #endregion
}
