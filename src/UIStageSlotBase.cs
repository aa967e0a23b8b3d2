/*
 * Base class for stage list slots. It holds the bound stage index, refreshes title, public text
 * and like/play counts from UserStageManager, and gates Play. SetState binds a stage, enables the
 * Play collider only for a public stage or the player's own, and calls the virtual UpdateUI. Play
 * repeats that test, refuses stages with errors, and opens the friend stage start popup through
 * the map editor UI.
 */
using UnityEngine;

public class UIStageSlotBase : MonoBehaviour
{
    public UILabel _uiLabelLikeCount;
    public UILabel _uiLabelLikeTenThousand;
    public UILabel _uiLabelPlayCount;
    public UILabel _uiLabelPlayTenThousand;
    public UILabel _uiStageTitle;
    public UILabel _uiLabelPublic;
    public UIButton _playButton;

    /// <summary>
    /// The key used for every UserStageManager lookup in this class and its subclasses.
    /// </summary>
    public long UserStageIndex { get; set; }
    public int SlotID { get; set; }

    /// <summary>
    /// Binds the slot to a stage. Play is clickable only for public stages or the player's own;
    /// an index without a stage (0, an empty slot) leaves Play unclickable.
    /// </summary>
    public void SetState(long userStageIndex)
    {
        UserStageIndex = userStageIndex;
        // Slots without a play button skip the collider setup but still refresh their labels.
        if (_playButton != null)
        {
            UserStage userStage = Singleton<UserStageManager>.Instance.GetStage(UserStageIndex);
            _playButton.GetComponent<BoxCollider>().enabled = null != userStage && (userStage._isPublic || userStage._userID == Singleton<UserInfoManager>.Instance.MyUser.UserID);
        }
        UpdateUI();
    }

    public void Play()
    {
        UserStage userStage = Singleton<UserStageManager>.Instance.GetStage(UserStageIndex);
        // A private stage owned by another user returns here without a message.
        if (!userStage._isPublic && userStage._userID != Singleton<UserInfoManager>.Instance.MyUser.UserID)
            return;

        // A stage with a nonzero _error shows message 16152 and does not start.
        if (0 != userStage._error)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16152), "UIErrorSnd", string.Empty, "Alram");
            return;
        }

        ShowSelectStage();
    }

    protected void ShowSelectStage()
    {
        // This method passes itself as the callback, and the stage is selected only when the map
        // editor UI is returned now.
        MapEditorUI ui = UIMgr.Instance.GetMapEditorUI(ShowSelectStage);
        if(ui != null)
        {
            ui._popupFriendStageStartPop.SelectStage(UserStageIndex);
        }
    }

    protected virtual void UpdateUI()
    {
        UserStage userStage = GetStage();
        if(userStage != null)
        {
            userStage.CreateStageXmlData();
            // Counts of 10000 or more are divided by 10000 and shown with the ten-thousand label.
            // Example: 12345 plays passes 1 to NumLabel.
            _uiLabelLikeTenThousand.enabled = (10000L <= userStage._likeCount);
            _uiLabelPlayTenThousand.enabled = (10000L <= userStage._playCount);
            _uiLabelLikeCount.text = (_uiLabelLikeTenThousand.enabled ? Help.NumLabel(userStage._likeCount / 10000L) : Help.NumLabel(userStage._likeCount));
            _uiLabelPlayCount.text = (_uiLabelPlayTenThousand.enabled ? Help.NumLabel(userStage._playCount / 10000L) : Help.NumLabel(userStage._playCount));
            _uiStageTitle.text = userStage.Title;
            // Text 16209 is used for a public stage and 16210 otherwise.
            _uiLabelPublic.text = SlXmlMgr.Instance.GetUIText(userStage._isPublic ? 16209 : 16210);
        }
    }

    protected UserStage GetStage()
    {
        return Singleton<UserStageManager>.Instance.GetStage(UserStageIndex);
    }
}
