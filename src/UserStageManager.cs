/*
 * Keeps the player's own stages in a SortedDictionary keyed by stage ID and converts them to and
 * from a ';'-joined text form. ToJson wraps each stage's JsonUtility output in an stUserStage
 * packet. FromJson reverses this, rebuilding the dictionary, MyUser._myStageIDLIST and the
 * fake-data store together.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserStageManager : Singleton<UserStageManager>
{
    //유저의 스테이지
    protected SortedDictionary<long, UserStage> _userStageLIST = new SortedDictionary<long, UserStage>();

    public UserStageManager()
    {

    }

    /// <summary>
    /// Stored on MyUser, so this slot limit is the same value UserInfoManager sets at startup.
    /// </summary>
    public int MaxUserStageCount
    {
        get { return UserInfoManager.Instance.MyUser.MaxStageSlot; }
        set { UserInfoManager.Instance.MyUser.MaxStageSlot = value; }
    }

    public int CurrUseStageCount
    {
        // Counts MyUser._myStageIDLIST, not the dictionary held here.
        get { return UserInfoManager.Instance.MyUser._myStageIDLIST.Count; }
    }

    public SortedDictionary<long, UserStage> UserStageLIST { get { return _userStageLIST; } }

    public void SetUserStage(UserStage userStage)
    {
        if (!_userStageLIST.ContainsKey(userStage._stageID))
        {
            _userStageLIST.Add(userStage._stageID, null);
        }
        _userStageLIST[userStage._stageID] = userStage;
    }

    public UserStage GetStage(long id)
    {
        return _userStageLIST.ContainsKey(id) ? _userStageLIST[id] : null;
    }

    /// <summary>
    /// The server is notified only when the stage is known locally, and before the local removal.
    /// MyUser._myStageIDLIST is not changed here.
    /// </summary>
    public void DeleteStage(long id)
    {
        if (_userStageLIST.ContainsKey(id))
        {
            //서버에 스테이지 삭제했다고 보낸다
            MCSendPacket.Instance.SendDeleteUserStage(id, null);
            _userStageLIST.Remove(id);
        }
    }

    /// <summary>
    /// Entries come out in ascending stage ID because of the SortedDictionary. Each packet carries
    /// the stage's full JSON as the string stageData, plus its id, owner, slot and counters.
    /// Packets are joined with ';'.
    /// </summary>
    public string ToJson()
    {
        string json = string.Empty;
        foreach (UserStage userstage in _userStageLIST.Values)
        {
            if (!string.IsNullOrEmpty(json))
            {
                json += ";";
            }

            string temp = JsonUtility.ToJson(userstage, false);
            
            stUserStage packet = new stUserStage();
            packet.id = userstage._stageID;
            packet.userId = userstage._userID;
            packet.slot = userstage._stageSlot;

            packet.likeCnt = userstage._likeCount;
            packet.playCnt = userstage._playCount;

            packet.stageData = temp;

            json += JsonUtility.ToJson(packet, false);
        }

        return json;
    }

    public void FromJson(string json)
    {
        // Empty input returns early and leaves the current stages untouched. Any non-empty input
        // first clears both the dictionary and MyUser's stage ID list.
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        User user = UserInfoManager.Instance.MyUser;
        user._myStageIDLIST.Clear();

        _userStageLIST.Clear();

        string[] infos = json.Split(new char[] { ';' });
        for (int i = 0; i < infos.Length; i++)
        {
            stUserStage packet = JsonUtility.FromJson<stUserStage>(infos[i]);
            UserStage userStage = JsonUtility.FromJson<UserStage>(packet.stageData);
            // Like and play counts are taken from the packet, not from stageData. The packet's id,
            // userId and slot are not read back.
            userStage._likeCount = packet.likeCnt;
            userStage._playCount = packet.playCnt;

            SetUserStage(userStage);
            if (!user._myStageIDLIST.Contains(userStage._stageID))
            {
                user._myStageIDLIST.Add(userStage._stageID);
            }

            //싱글톤에 넣는작업(Fake 데이터에 추가)
            MCFakeData.Instance.AddUserStage(userStage);
        }
    }
}
