/*
 * Friend list window that fills a grid with FriendInfoSlot rows for users who have Facebook data,
 * adding at most _createFriendCount new rows per CreateUser call. _createdUsers records which user
 * IDs already have rows, so repeated calls add only new ones. A refresh request reloads friends
 * from Facebook and rebuilds the grid when the reply arrives. Closing the window saves the local
 * user and removes all rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_FriendList : BaseWindow
{
    public UIPanel _uiPanel;
    public UIGrid _uiGrid;
    public GameObject _goFriendInfoSlot;
    protected List<string> _createdUsers = new List<string>();
    public int _reqFriendCount = 50;
    public int _createFriendCount = 10;
    public override void OnWindow()
    {
        base.OnWindow();
        Help.ResetPanel(_uiPanel);
        
        CreateUser();
    }
    public override void OnClose()
    {
        Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
        // _createdUsers is cleared together with the rows, so reopening the window starts from an
        // empty grid.
        _createdUsers.Clear();

        Help.RemoveAllChild(_uiGrid.transform);
        base.OnClose();
    }
    //------------------------------------------------------------------------------------------------//
    protected void CreateUser()
    {                        
        // oldCount caps this call; e.g. with 10 rows already made and _createFriendCount at 10,
        // creation stops once 20 IDs are recorded.
        int oldCount = _createdUsers.Count;

        //충분한 유저 데이터가 있으면 추가한다
        foreach (User entry in Singleton<UserInfoManager>.Instance.UserLIST.Values)
        {
            //페이스북 데이터가 없으면 처리 못함
            if (Singleton<UserInfoManager>.Instance.GetFBUser(entry.BaseData.facebookId) == null) { continue; }
            if (_createdUsers.Contains(entry.UserID)) { continue; }
            _createdUsers.Add(entry.UserID);
            {
                //추가
                GameObject slot = Instantiate(_goFriendInfoSlot) as GameObject;
                Help.SetParent( slot.transform, _uiGrid.transform, Help.eSetAttachType.INIT );
                FriendInfoSlot target = slot.GetComponent<FriendInfoSlot>();
                target.SetFriend(entry.UserID);
            }

            if (oldCount + _createFriendCount <= _createdUsers.Count) { break; }
        }

        _uiGrid.Reposition();
    }
    //-----------------------------------------------------------------------------//
    //서버 새로고침
    public void ReqFriendList()
    {
        if (MCFacebook.Instance.IsAuthentication)
        {
            // Without Facebook authentication nothing is requested and the grid stays as it is.
            FacebookLoginStep.ReqAppFriendList2(0, 50, RecvAppFriendList);
        }
    }
    //-----------------------------------------------------------------------------//
    public void FriendNewFresh()
    {
        Singleton<UserInfoManager>.Instance.ClearAllUser();        
        ReqFriendList();
    }
    //-----------------------------------------------------------------------------//
    public void ReqInvitableFriendList()
    {
        MCFacebook.Instance.InviteDialog();
    }
    //-----------------------------------------------------------------------------//
    protected void RecvAppFriendList(object obj)
    {
        // The row record and the grid are cleared together; otherwise CreateUser would skip users
        // still listed in _createdUsers.
        _createdUsers.Clear();
        Help.RemoveAllChild(_uiGrid.transform);
        CreateUser();
    }
    protected void RecvInviteFriendList(object o)
    {
        //새로고침
        Help.ResetPanel(_uiPanel);
        //확인 InvitableFriends 
        string friends = string.Empty;
        Dictionary<string, string> friendList = o as Dictionary<string, string>;
        foreach(KeyValuePair<string, string> entry in friendList)
        {
            friends += string.Format("{0}", entry.Key, entry.Value) + '\n';
        }        
        _uiGrid.Reposition();
    }
}
