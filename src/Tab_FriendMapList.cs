/*
 * Shows one friend's stages. Setting UserIndex closes the friend list, updates the header slot and
 * opens this tab, which requests the friend's stage list. Each stage in the response is stored as
 * a copy and gets a slot. Closing clears the grid and reopens the friend list, so the two tabs
 * replace each other.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tab_FriendMapList : TabWindow
{
	public UIPanel _uiPanel;
	public UIGrid _uiGrid;

	public GameObject _goStageSlot;

	public Tab_FriendList _tabFriendList;

	public UIFriendSlot _currUserSlot;

	protected string _userIndex = string.Empty;
	public string UserIndex
	{
		set
		{
			_tabFriendList.OnClose();
			_userIndex = value;

			_currUserSlot.Userindex = value;

			OnWindow();
		}
	}

	public override void OnWindow()
	{
		BaseWindow.OnWindow(this);

		var user = Singleton<UserInfoManager>.Instance.GetUser(_userIndex);
		if(null == user)
		{
			// An unknown user closes the tab, which also reopens the friend list.
			OnClose();
			return;
		}

		MCSendPacket.Instance.SendStageListInfo(user.UserID, user._myStageIDLIST.ToArray(), false, RecvStageList );
	}

	public override void OnClose()
	{
		Clear();
		BaseWindow.OnClose(this);

		_tabFriendList.OnWindow();
	}

	protected void RecvStageList(object o)
	{
		Recv_StageList recvStage = o as Recv_StageList;
		// An error response leaves the grid empty.
		if(0 != recvStage.error)
		{
			return;
		}

		foreach(var stage in recvStage.stageInfos)
		{
			Singleton<UserStageManager>.Instance.SetUserStage( stage.CopyTo() );
			var go = CreateStageSlot(stage._stageID);
			Help.SetParent(go.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
		}

		_uiGrid.Reposition();
	}

	protected GameObject CreateStageSlot(long stageID)
	{
		GameObject go = GameObject.Instantiate(_goStageSlot) as GameObject;

		var ui = go.GetComponent<UIStageSlotBase>();
		ui.SetState(stageID);

		return go;
	}

	protected void Clear()
	{
		Help.RemoveAllChild(_uiGrid.transform);
	}
}
