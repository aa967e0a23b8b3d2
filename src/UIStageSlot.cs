/*
 * A slot for one of the player's own created stages, with an info face (left) and a command face
 * (right). ShowLeft picks NEW or INFO from whether the bound stage exists and IsCreated, and sets
 * each command button's toggle sprite and collider to match. ShowRight runs ShowLeft and then
 * switches to BUTTONS. Update calls UpdateUI every frame, which refreshes the labels and sets
 * _state back to INFO or NEW, so BUTTONS lasts until the next frame. Create and Edit store the
 * target in GameInfo and load the MapTool scene. SetPublic and the confirmed delete refresh the
 * slot and save locally when saving is on.
 */
using UnityEngine;

public class UIStageSlot : UIStageSlotBase
{
    public enum eState
    {
        NEW,
        INFO,
        BUTTONS,
    }

    public enum eBtn
    {
        /// <summary>
        /// These values index _uiBtnList, so the array needs at least five buttons in this order.
        /// </summary>
        PUBLIC = 0,
        CREATE = 1,
        EDIT = 2,
        TEST = 3,
        DELETE = 4,
        MAX = 5,
    }

    public int _stringID_Public;
    public int _stringID_Closed;

    public GameObject _goShowInfo;
    public GameObject _goShowCommands;
    public GameObject _goMaked;
    public GameObject _goNoMaked;
    public UIButton[] _uiBtnList = new UIButton[0];

    protected eState _state = eState.NEW;

    private void Update()
    {
        UpdateUI();
    }

    public void ShowLeft()
    {
        // ShowLeft shows the info face whatever the previous state was.
        _goShowCommands.SetActive(false);
        _goShowInfo.SetActive(true);

        UserStage userStage = GetStage();
        // A missing stage and a stage that is not yet created both count as NEW.
        if(userStage == null)
        {
            _state = eState.NEW;
        }
		else
			_state = userStage.IsCreated() ? eState.INFO : eState.NEW;

        switch(_state)
        {
        case eState.NEW:
            _goMaked.SetActive(false);
            _goNoMaked.SetActive(true);

            // In NEW, only Create is usable. Each button's active sprite and collider are switched
            // together, so the look matches whether it can be clicked.
            _uiBtnList[(int)eBtn.PUBLIC].GetComponent<UIToggle>().activeSprite.enabled = false;
            _uiBtnList[(int)eBtn.PUBLIC].GetComponent<BoxCollider>().enabled = false;
            _uiBtnList[(int)eBtn.CREATE].GetComponent<UIToggle>().activeSprite.enabled = true;
            _uiBtnList[(int)eBtn.CREATE].GetComponent<BoxCollider>().enabled = true;
            _uiBtnList[(int)eBtn.EDIT].GetComponent<UIToggle>().activeSprite.enabled = false;
            _uiBtnList[(int)eBtn.EDIT].GetComponent<BoxCollider>().enabled = false;
            _uiBtnList[(int)eBtn.TEST].GetComponent<UIToggle>().activeSprite.enabled = false;
            _uiBtnList[(int)eBtn.TEST].GetComponent<BoxCollider>().enabled = false;
            _uiBtnList[(int)eBtn.DELETE].GetComponent<UIToggle>().activeSprite.enabled = false;
            _uiBtnList[(int)eBtn.DELETE].GetComponent<BoxCollider>().enabled = false;

            break;
        case eState.INFO:
            _goMaked.SetActive(true);
            _goNoMaked.SetActive(false);

            // In INFO, Public and Edit are usable only while the stage is not public, Test only
            // when _error is 0, Delete always, and Create never. INFO is reached only with a
            // non-null stage, so the null fallbacks do not apply here.
            _uiBtnList[(int)eBtn.PUBLIC].GetComponent<UIToggle>().activeSprite.enabled = (userStage != null ? !userStage._isPublic : true);
            _uiBtnList[(int)eBtn.PUBLIC].GetComponent<BoxCollider>().enabled = (userStage != null ? !userStage._isPublic : true);
            _uiBtnList[(int)eBtn.CREATE].GetComponent<UIToggle>().activeSprite.enabled = false;
            _uiBtnList[(int)eBtn.CREATE].GetComponent<BoxCollider>().enabled = false;
            _uiBtnList[(int)eBtn.EDIT].GetComponent<UIToggle>().activeSprite.enabled = (userStage != null ? !userStage._isPublic : true);
            _uiBtnList[(int)eBtn.EDIT].GetComponent<BoxCollider>().enabled = (userStage != null ? !userStage._isPublic : true);
            _uiBtnList[(int)eBtn.TEST].GetComponent<UIToggle>().activeSprite.enabled = 0 == (userStage != null ? userStage._error : 1);
            _uiBtnList[(int)eBtn.TEST].GetComponent<BoxCollider>().enabled = 0 == (userStage != null ? userStage._error : 1);
            _uiBtnList[(int)eBtn.DELETE].GetComponent<UIToggle>().activeSprite.enabled = true;
            _uiBtnList[(int)eBtn.DELETE].GetComponent<BoxCollider>().enabled = true;
            break;
        }
    }

    public void ShowRight()
    {
        // The guard stops a second ShowRight from rebuilding the buttons while the command face is
        // still marked as shown.
        if(_state == eState.BUTTONS)
            return;
		
		// ShowLeft refreshes the button states first and then leaves the info face on, which the
		// next lines switch off.
		ShowLeft();
        _state = eState.BUTTONS;
        _goShowCommands.SetActive(true);
        _goShowInfo.SetActive(false);
    }

    public void SetPublic()
    {
        UserStage userStage = Singleton<UserStageManager>.Instance.GetStage(UserStageIndex);
        // A stage with a nonzero _error cannot be published; the same message 16152 blocks Play.
        if (0 != userStage._error)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16152), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        // The flag is set locally before sending, and the null callback means no server response
        // is handled here.
        userStage._isPublic = true;
        MCSendPacket.Instance.SendUserStageSetPublic(UserStageIndex, null);

        // 스테이지 슬롯을 갱신한다.
        this.ShowLeft();
        this.ShowRight();
        // 맵의 public 상태가 변경되면 로컬에도 저장한다.
        if (Singleton<GameInfo>.Instance.IsGameSave == true)
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);

    }

    public void Create()
    {
        MonoSingleton<WindowManager>.Instance.AllClose();
        // An EditUserStageID of 0 tells the map tool to make a new stage in this slot, while Edit
        // passes the existing index.
        Singleton<GameInfo>.Instance.EditUserStageID = 0L;
        Singleton<GameInfo>.Instance.EditUserStageSlotID = SlotID;
        Singleton<GameInfo>.Instance.ReturnScene = "MineCrush";
		SceneChanger.Scene("MapTool", true);
    }

    public void Edit()
    {
        MonoSingleton<WindowManager>.Instance.AllClose();
        Singleton<GameInfo>.Instance.EditUserStageID = UserStageIndex;
        Singleton<GameInfo>.Instance.EditUserStageSlotID = SlotID;
        Singleton<GameInfo>.Instance.ReturnScene = "MineCrush";
		SceneChanger.Scene("MapTool", true);
    }

    public void Delete()
    {
        // Deletion runs only from the confirmation box's OK.
        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16234), string.Empty, string.Empty, "Alram").OnOK = ExecDelete;
    }

    protected void ExecDelete()
    {
        Singleton<UserStageManager>.Instance.DeleteStage(UserStageIndex);
        // The ID is removed from the player's own list after the manager deletion, keeping the two
        // in step.
        if (Singleton<UserInfoManager>.Instance.MyUser._myStageIDLIST.Contains(UserStageIndex))
            Singleton<UserInfoManager>.Instance.MyUser._myStageIDLIST.Remove(UserStageIndex);
        // Rebinding to index 0 leaves no stage, so the Play collider is disabled and the slot
        // shows NEW.
        SetState(0L);
        this.ShowLeft();
        this.ShowRight();
        // 맵이 삭제되면서 기록도 변경되기에 로컬에도 저장한다.
        if (Singleton<GameInfo>.Instance.IsGameSave == true)
            Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal(string.Empty);

        Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16297), string.Empty, string.Empty, "Alram");
    }

    protected override void UpdateUI()
    {
        UserStage userStage = GetStage();
        if(userStage != null)
        {
            userStage.CreateStageXmlData();
            // Counts of 10000 or more are shown in units of ten thousand with the unit label
            // visible. Example: 25300 likes gives 25300 / 10000 = 2, and the remainder is dropped.
            _uiLabelLikeTenThousand.enabled = (10000L <= userStage._likeCount);
            _uiLabelPlayTenThousand.enabled = (10000L <= userStage._playCount);
            _uiLabelLikeCount.text = (_uiLabelLikeTenThousand.enabled ? Help.NumLabel(userStage._likeCount / 10000L) : Help.NumLabel(userStage._likeCount));
            _uiLabelPlayCount.text = (_uiLabelPlayTenThousand.enabled ? Help.NumLabel(userStage._playCount / 10000L) : Help.NumLabel(userStage._playCount));
            _uiStageTitle.text = userStage.Title;
            _uiLabelPublic.text = SlXmlMgr.Instance.GetUIText(userStage._isPublic ? 16209 : 16210);
            // This per-frame reset keeps _state in step with the stage but overwrites BUTTONS.
            _state = userStage.IsCreated() ? eState.INFO : eState.NEW;
        }
        else
        {
            _state = eState.NEW;
        }
    }
}
