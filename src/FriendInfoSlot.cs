/*
 * Fills one friend-list row with name, photo, total stars, furthest stage and score, plus a
 * send-pickaxe button gated by a cooldown. SetFriend fills friend rows fully, but for the local
 * user's own ID it sets only the name and photo. UpdateTime runs every frame; it shows the
 * remaining cooldown and disables the button while sending to _id is not allowed.
 */
using UnityEngine;

public class FriendInfoSlot : MonoBehaviour
{
    protected string _id;

    public UILabel _uiLabelFriendName;
    public UILabel _uiLabelScore;
    public UILabel _uiLabelSendPickaxeTime;
    public UILabel _uiLabelStage;
    public UILabel _uiStars;
    public UIButton _uiButtonSendPickaxe;
    //------------------------------------------------------------------------------------------------//
    private void Update()
    {
        UpdateTime();
    }
    //------------------------------------------------------------------------------------------------//
    public virtual void SetFriend(string id)
    {
        // The local user's own row is read from MyUser, and _id is left unchanged in that branch.
        if (id != Singleton<GameInfo>.Instance.userId)
        {
            User user = Singleton<UserInfoManager>.Instance.GetUser(id);
            _id = id;

            // 이름 출력
            // userInfo 로부터 nick 이 확실하게 업데이트 되었을 때이므로 그냥 출력하게 함.
            if ( null != _uiLabelFriendName )
            {
                FBUser fbUser;
                fbUser = Singleton<UserInfoManager>.Instance.GetFBUser(user.BaseData.facebookId);
                // Prefers the Facebook nickname and falls back to the game nickname when no
                // Facebook data is found.
                _uiLabelFriendName.text = (null != fbUser) ? (fbUser.nick) : (user.NickName);
            }
            // 사진 출력
            FacebookPhotoDownload photoDownload = GetComponentInChildren<FacebookPhotoDownload>();
            photoDownload.Download(user.BaseData.facebookId);

            //친구 클리어 정보 셋팅
            long lastStageID = 0;
            //별 표시
            int stars = 0;
            foreach (StageClearInfo info in user.getClearInfos)
            {
                // Stars are refreshed before being summed; the highest cleared stage ID becomes
                // the stage shown.
                info.UpdateStar();
                stars += info.Star;
                if (lastStageID < info.ID){ lastStageID = info.ID; }
            }            
            if (null != _uiStars)
            {
                _uiStars.text = Help.NumLabel((long)stars);
            }
            //스테이 표시
            if (null != _uiLabelStage)
            {
                // A user with no cleared stage, or only ID 0, is shown at stage 1.
                _uiLabelStage.text = Help.NumLabel(0 < lastStageID ? lastStageID : 1);
            }

            UpdateTime();
        }
        else
        {
            //User nic Name 셋팅
            User user = Singleton<UserInfoManager>.Instance.MyUser;            
            if (null != _uiLabelFriendName)
            {
                _uiLabelFriendName.text = user.NickName;
            }

            FacebookPhotoDownload photoDownload = GetComponentInChildren<FacebookPhotoDownload>();
            photoDownload.Download(user.BaseData.facebookId);
        }            
    }
    public void SetScore(int score)
    {

        if (null != _uiLabelScore)
        {
            _uiLabelScore.text = Help.NumLabel((long)score);
        }
    }
    //------------------------------------------------------------------------------------------------//
	public virtual void SendPickaxe()
	{
        // No completion callback is passed, so the row changes only through the per-frame
        // UpdateTime check.
        MCSendPacket.Instance.SendUserPickaxe(_id, null);
	}
    //------------------------------------------------------------------------------------------------//
    protected void UpdateTime()
    {
        User myUser = Singleton<UserInfoManager>.Instance.MyUser;

        if (null != _uiLabelSendPickaxeTime)
        {
            // The timer label is visible exactly while sending is disallowed; when both widgets
            // exist, the button is enabled exactly when the label is hidden.
            _uiLabelSendPickaxeTime.enabled = !myUser.IsEnableSendPickaxe(_id);
            if (_uiLabelSendPickaxeTime.enabled)
            {
                _uiLabelSendPickaxeTime.text = SetTimer.GetRemainTimeString(myUser.GetSendFriendPickaxeTime(_id));
            }
        }

        if (null != _uiButtonSendPickaxe && null != _uiLabelSendPickaxeTime)
        {
            _uiButtonSendPickaxe.isEnabled = !_uiLabelSendPickaxeTime.enabled;
        }
    }
}
