/*
 * A friend list slot. Setting Userindex looks up the user and shows the nickname and the count of
 * their stages against MaxStageSlot. ShowStage passes the stored index to the friend map tab when
 * one is assigned.
 */
using UnityEngine;

public class UIFriendSlot : MonoBehaviour {

    public UISprite _uiSpriteCharacter;
    public UISprite _uiSpriteEditorGrade;
    public UILabel _uiLabelUserName;
    public UILabel _uiLabelStageSlot;
	public Tab_FriendMapList		_tabFriendMapList;

    protected string _userIndex = string.Empty;

    public string Userindex
    {
        set
        {
            _userIndex = value;
			User user = Singleton<UserInfoManager>.Instance.GetUser(value);
            _uiLabelUserName.text = user.NickName;
			// For example, 3 stages with 5 slots shows "3/5".
			_uiLabelStageSlot.text = string.Format("{0}/{1}", user._myStageIDLIST.Count, user.MaxStageSlot);
        }
    }

	public void ShowStage()
	{
		if(_tabFriendMapList != null)
		{
			_tabFriendMapList.UserIndex = _userIndex;
		}
	}
}
