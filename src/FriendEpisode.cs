/*
 * Groups known friends by the last stage each has reached, so a map can show one of them per
 * stage. Update rebuilds the grouping from UserInfoManager's user list and skips users without
 * Facebook data. Clear empties the grouping. Both then ask MapScroll, if present, to redraw
 * friends. GetUserId picks a random friend for a stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendEpisode : Singleton<FriendEpisode>
{
    //가장 큰 에피소드를 클리어 한 유저의 UserID 리스트
    protected Dictionary<long/*stageID*/, List<string/*UserID*/>> _lastStageFriend = new Dictionary<long, List<string>>();
    public void Update()
    {
        // A new dictionary replaces the old one, so friends no longer in the user list drop out of
        // the grouping.
        _lastStageFriend = new Dictionary<long, List<string>>();

        UserInfoManager userInfoManager = Singleton<UserInfoManager>.Instance;
        Dictionary<string, User> userList = Singleton<UserInfoManager>.Instance.UserLIST;
        if (userList != null)
        {
            foreach (User entry in userList.Values)
            {
                //페이스북 정보가 없으면 다음
                FBUser fbUser = userInfoManager.GetFBUser(entry.BaseData.facebookId);
                if (fbUser == null) { continue; }

                //가장 큰 에피소드를 클리어 한 유저를 추가한다
                long stageID = entry.CalcuLastStage;
                if (!_lastStageFriend.ContainsKey(stageID)) { _lastStageFriend.Add(stageID, new List<string>()); }

                _lastStageFriend[stageID].Add(entry.UserID);
            }
        }

        if (MapScroll.Instance != null) { MapScroll.Instance.ShowFriend(); }
    }
    public void Clear()
    {        
        _lastStageFriend = new Dictionary<long, List<string>>();
        if (MapScroll.Instance != null) { MapScroll.Instance.ShowFriend(); }
    }
    public string GetUserId(long stageID)
    {
        if (_lastStageFriend.ContainsKey(stageID))
        {
            List<string> currList = _lastStageFriend[stageID];
            if (0 < currList.Count)
            {
                int rand = Random.Range(0, currList.Count);
                return currList[rand];
            }
        }
        // An empty string means no friend is recorded at that stage.
        return string.Empty;
    }
}
