/*
 * Holds the widgets and a small display state for one entry in a list of the user's own stages.
 * ShowRight moves the state to BUTTONS once, and SetState records which user stage index the entry
 * stands for.
 */
using UnityEngine;

using Fm;
using MEC;
using TwitterWebPost;

public class MapTool_MyStageInfo : MonoBehaviour
{
    /// <summary>
    /// Names the roles of buttons; MAX equals the number of roles listed before it.
    /// </summary>
    public enum eBtn
    {
        PUBLIC = 0,
        CREATE,
        EDIT,
        TEST,
        DELETE,

        MAX,
    }

    public enum eState
    {
        NEW = 0,        // 비어 있음 표시
        INFO,
        BUTTONS         // 3버튼 표시
    }

    #region member
    protected eState                    _state;

    public UILabel                      _uiLabelGoodCount;
    public UILabel                      _uiLabelPlayCount;

    public UILabel                      _uiStageTitle;

    public UILabel                      _uiLabelPublic_Btn;
    public UILabel                      _uiLabelPublic;
    public int                          _stringID_Public;
    public int                          _stringID_Closed;

    public GameObject                   _goMaked;
    public GameObject                   _goNoMaked;

    public UIButton[]                   _uiBtnList = new UIButton[0];
    #endregion

    #region property
    public long     UserStageIndex
    {
        get;
        set;
    }
    #endregion

    #region event method
    public void ShowLeft()
    {
        switch(_state)
        {
            case eState.NEW:
                break;

            case eState.INFO:
                break;
        }
    }

    public void ShowRight()
    {
        // Returns early when the buttons are already showing, so repeated calls change nothing.
        if(_state == eState.BUTTONS)
            return;

        _state = eState.BUTTONS;
    }

    public void SetPublic()
    {


    }

    public void Create()
    {

    }

    public void Edit()
    {


    }

    public void Test()
    {

    }
    public void Delete()
    {

    }
    #endregion

    #region Base
    public  void SetState(long userStageIndex)
    {
        // Only stores the index; no widget is updated here.
        UserStageIndex = userStageIndex;
    }
    #endregion
}
