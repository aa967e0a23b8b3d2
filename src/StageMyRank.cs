/*
 * Ranking row for the local player: it ignores the id passed to SetFriend and shows the player's
 * own nickname and Facebook photo, while SetRank writes the formatted rank.
 */
using UnityEngine;

public class StageMyRank : FriendInfoSlot 
{
	public UILabel _uiLabelRank;

	public override void SetFriend (string id)
	{
		var user = Singleton<UserInfoManager>.Instance.MyUser;
		if(null != _uiLabelFriendName)
		{
			_uiLabelFriendName.text = user.NickName;
		}
		GetComponentInChildren<FacebookPhotoDownload>().Download (user.BaseData.facebookId);
	}
	public void SetRank (int rank)
	{
		_uiLabelRank.text = Help.NumLabel (rank);
	}
}
