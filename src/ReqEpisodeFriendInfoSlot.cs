/*
 * Friend row that sends an episode help request by mail. SetFriend disables the send button for
 * friends already asked or who have already helped. SendPickaxe enforces the per-period quota and
 * refuses repeat requests, then mails a request for the episode after the player's current one. On
 * success it records the friend in both the period list and the all-time list and saves.
 */
using UnityEngine;

public class ReqEpisodeFriendInfoSlot : FriendInfoSlot 
{
	void Update ()
	{
	}

	public override void SetFriend(string id)
	{
		base.SetFriend(id);

		User my = Singleton<UserInfoManager>.Instance.MyUser;
		if (false == Singleton<UserInfoManager>.Instance.MyUser._episodeHelps.Contains (id))
		{	// 상대방에게 도움을 받지 않은 상태
			_uiButtonSendPickaxe.isEnabled = !my._sendedEpisodeReqUserLIST.Contains(id);
			_uiButtonSendPickaxe.GetComponent<UIToggle>().value = !_uiButtonSendPickaxe.isEnabled;
		}
		else
		{	// 상대방에게 이미 도움을 받은 상태
			_uiButtonSendPickaxe.isEnabled = false;
			_uiButtonSendPickaxe.GetComponent<UIToggle>().value = true;
		}
	}
	override public void SendPickaxe()
	{
		User my = Singleton<UserInfoManager>.Instance.MyUser;

		if (Singleton<StringData>.Instance.GetInt ("NeedHelpEpisodeOpen") <= my._currSendedEpisodeReqUserLIST.Count)
		{
			Popup_MessageBox.Create (SlXmlMgr.Instance.GetUIText (10036), string.Empty, string.Empty, "Alram");
			return;
		}

		if (my._sendedEpisodeReqUserLIST.Contains(_id) || my._currSendedEpisodeReqUserLIST.Contains(_id))
		{
			return;
		}

		Mail info = Mail.CreateMail(my.UserID, my.NickName, 
		                            _id, eMailType.EPISODE_REQ, string.Empty,
		                            my.Episode + 1, 0, "Episode",
		                            Mail.ExpiredTime(), Static._createMailIdenty);
		MCSendPacket.Instance.SendCreateMail(info, 
		delegate(object recv)
		{
			bool isSucess = (bool)recv;
			// A failed send leaves the button enabled for another try.
			_uiButtonSendPickaxe.isEnabled = !isSucess;
			if (isSucess)
			{
				// 첫번째 보낼수 있는 횟수를 차감했을때부터 계산
				float restoreTime = Singleton<StringData>.Instance.GetInt("RestoreTimeNeedHelpEpisodeOpen");
				// The reset timer starts only when no period is running, so the period counts from
				// the first request sent in it.
				if(System.DateTime.UtcNow.Ticks >= my._nextReqEpisodeTime)
				{
					my._nextReqEpisodeTime = System.DateTime.UtcNow.AddSeconds(restoreTime).Ticks;
				}
				my._currSendedEpisodeReqUserLIST.Add(_id);
				my._sendedEpisodeReqUserLIST.Add(_id);
				my.SaveToLocal();

				_uiButtonSendPickaxe.GetComponent<UIToggle>().value = true;
			}
		});
	}
}
