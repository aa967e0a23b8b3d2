/*
 * Friend list tab. SetUser closes the friend map tab, opens this one, clears the grid and adds a
 * slot for each known user other than the player, then lays out the grid.
 */
using UnityEngine;

public class Tab_FriendList : TabWindow
{
	public UIPanel _uiPanel;
	public UIGrid _uiGrid;

	public GameObject _goUserSlot;

	public Tab_FriendMapList _tabFriendMapList;

	public void SetUser(string[] userLIST)
	{
		_tabFriendMapList.OnClose();
		OnWindow();
		Clear();

		Help.ResetPanel(_uiPanel);

		string myuserID = Singleton<UserInfoManager>.Instance.MyUser.UserID;
		foreach(var userID in userLIST)
		{
			if(userID == myuserID)
			{
				continue;
			}

			var user = Singleton<UserInfoManager>.Instance.GetUser(userID);
			// IDs with no local user data get no slot.
			if(null == user)
			{
				continue;
			}

			var go = CreateUser(userID);
			Help.SetParent(go.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
		}

		_uiGrid.Reposition();
	}

	protected void Clear()
	{
		Help.RemoveAllChild(_uiGrid.transform);
	}

	protected GameObject CreateUser(string userIndex)
	{
		GameObject go = GameObject.Instantiate(_goUserSlot) as GameObject;
		UIFriendSlot ui = go.GetComponent<UIFriendSlot>();
		ui.Userindex = userIndex;

		return go;
	}
}
