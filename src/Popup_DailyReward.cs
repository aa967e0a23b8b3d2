/*
 * Daily login reward popup. Start marks the days already collected, hides the close button and
 * after one second calls StartCheck, which marks today and after another second calls StartReward.
 * StartReward reads today's item IDs and counts from the DailyReward XML and grants them locally
 * and to the server. It then advances MyUser.Daily modulo the number of day markers and stamps
 * DayConnect. Escape is blocked from OnWindow until the reward is granted, and OnClose does
 * nothing while it is blocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_DailyReward : BasePopup
{
    //보상 받은 날짜
    protected int _rewardDay;

    //지급 대상을 감출 object(받은 상태를 표시)
    public GameObject[] _goReceived = new GameObject[0];

    //즉시 닫기 버튼
    public UIButton _uiBtnClose;
    //------------------------------------------------------------------------------------------------//
    private void Start()
    {
        //데일리 받은 날짜 갱신(로그인시에만 갱신함)
        _rewardDay = Singleton<UserInfoManager>.Instance.MyUser.Daily;

        //오늘까지의 보상 체크
        int day = Singleton<UserInfoManager>.Instance.MyUser.Daily % _goReceived.Length;
        // Markers for days already collected are shown with their tween disabled.
        for (int i = 0; i < _rewardDay; i++)
        {
            _goReceived[i].SetActive(true);
            _goReceived[i].GetComponentInChildren<UITweener>().enabled = false;
        }

        if (_uiBtnClose != null) { _uiBtnClose.gameObject.SetActive(false); }
        
        //보상 지급 시작
        KsInvoke.Create(gameObject, "StartCheck", 1f);
    }
    //------------------------------------------------------------------------------------------------//
    public override void OnWindow()
    {
        base.OnWindow();

        //esc를 받지 못하게 한다
        MonoSingleton<WindowManager>.Instance.ReqDisableEsc(this);
    }
    //------------------------------------------------------------------------------------------------//
    public override void OnClose()
    {
        if (!MonoSingleton<WindowManager>.Instance.enableEsc) { return; }
        base.OnClose();

        GameObject.Destroy(this.gameObject);
    }
    //------------------------------------------------------------------------------------------------//
    public void StartCheck()
    {
        //보여줄 때만 체크
        _goReceived[_rewardDay].SetActive(true);

        //보상 시작(특수 효과를 잠시 보여준다)
        KsInvoke.Create(gameObject, "StartReward", 1f);
    }
    public void StartReward()
    {
        //보상 지급
        int day = _rewardDay + 1;
        XmlBaseDoc oXml = Singleton<XmlManager>.Instance.GetXml("DailyReward");
        string itemIDStr = oXml.GetString(day, "ItemID");
        string countStr = oXml.GetString(day, "Count");

        List<int> itemIDList = new List<int>();
        List<int> countList = new List<int>();

        // Both fields are semicolon lists whose entries pair by position; e.g. "101;102" with
        // "5;1" grants 5 of item 101 and 1 of item 102. Empty entries are skipped.
        string[] val = itemIDStr.Split(';');
        for (int i = 0; i < val.Length; ++i)
        {
            if (string.IsNullOrEmpty(val[i])) { continue; }
            itemIDList.Add(int.Parse(val[i]));
        }
        val = countStr.Split(';');
        for (int i = 0; i < val.Length; ++i)
        {
            if (string.IsNullOrEmpty(val[i])) { continue; }
            countList.Add(int.Parse(val[i]));
        }

        for (int i = 0; i < itemIDList.Count; ++i)
        {
            ItemReceive.Receive(eLog.Item_DailyReward, itemIDList[i], countList[i]);
        }

        MCSendPacket.Instance.SendItemUpdate(itemIDList.ToArray(), countList.ToArray(), delegate(object recvData)
        {
        });

        //다음 지급 기준 날짜 설정
        Singleton<UserInfoManager>.Instance.MyUser.Daily = (++_rewardDay) % _goReceived.Length;
        // Stamping today's day string stops Open from showing the popup again until that string
        // changes.
        Singleton<UserInfoManager>.Instance.MyUser.DayConnect = Help.GetTimeString(Static._dayChecker);

        // Escape and the close button become available only after the reward has been granted.
        MonoSingleton<WindowManager>.Instance.ReleaseDisableEsc(this);

        if (_uiBtnClose != null) { _uiBtnClose.gameObject.SetActive(true); }

        // 보상 후 바로 저장.
        if ( Singleton< GameInfo >.Instance.IsGameSave )
            Singleton< UserInfoManager >.Instance.MyUser.SaveToLocal();
    }
    //------------------------------------------------------------------------------------------------//
    public static void Open()
    {
        string today = Help.GetTimeString(Static._dayChecker);
        RenviliaLog.Log(today + " : " + Singleton<UserInfoManager>.Instance.MyUser.DayConnect);
        // Comparing with DayConnect makes the popup appear at most once per day string from
        // Help.GetTimeString.
        if (today != Singleton<UserInfoManager>.Instance.MyUser.DayConnect)
        {
            UIMgr.Instance.OnDaily();
        }
    }
}
