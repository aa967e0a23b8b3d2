/*
 * Shows the user's mailbox as a grid of UIMail rows and claims mails through the server. Opening
 * the popup asks the server for the mail list, but at most once per _reqMailListTime seconds
 * unless GameInfo flags new mail; otherwise it only rebuilds rows when the grid is empty. A claim
 * sends one request per mail, and RecvMail handles each response. During "receive all", RecvMail
 * issues the next request itself, so claims run one at a time until no unclaimed, non-failed mail
 * is left. The chain ends with one item update for everything collected, then the queued error
 * messages are shown one by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_Post : BasePopup
{
	protected long reqedTime;
	/// <summary>
	/// Threshold in seconds for refetching the list. reqedTime holds the ticks of the last request
	/// and starts at 0, so the first open always fetches.
	/// </summary>
	public float	_reqMailListTime = 30f;

	// 현재 메일 개수.
	protected int _postCount = -1;

	// 수령 가능한 mail 목록.
	protected bool _allMailReceive;
	/// <summary>
	/// Maps a mail ID to its row. An entry is removed once its mail is claimed or reported expired,
	/// so it also holds what a "receive all" chain still has to try.
	/// </summary>
	protected Dictionary<string, UIMail> _dicMailLIST = new Dictionary<string, UIMail>();

	// 수령 아이템 정보.
	protected List<int> _receivedItemIndexes = new List<int>();
	/// <summary>
	/// Item IDs and counts gathered during one claim or chain, sent together by SendItemUpdate and
	/// then cleared.
	/// </summary>
	protected List<int> _receivedItemCounts = new List<int>();
	protected List<string> _receivedMails = new List<string>();

	/// <summary>
	/// Mail IDs that failed in the current claim run. The chain skips them so it does not request
	/// the same failing mail again.
	/// </summary>
	protected List<string> _ignoreMailLIST = new List<string>();
	/// <summary>
	/// Distinct UI text IDs to show once the run ends; ShowMsg consumes them from the front.
	/// </summary>
	protected List<int> _errorMsgLIST = new List<int>();

	public UIPanel _uiPanel;
	public UIGrid _uiGridMail;
	public GameObject _goMail;

	public UILabel _uiPostCount;

	public GameObject _goEmptyPost;

	public override void OnWindow()
	{
		base.OnWindow();

		Help.ResetPanel(_uiPanel);
		SendMailList();
	}

	protected override void Update()
	{
		UpdatePostCount();
	}

	public override void OnClose()
	{
		InstanceAvatar.Get<RenviliaDof>().OffDof();

		_ignoreMailLIST.Clear();
		_errorMsgLIST.Clear();
		base.OnClose ();
	}

	/// <summary>
	/// Requests only the first dictionary entry; RecvMail continues the chain. The accumulators are
	/// cleared here so that nothing from an earlier claim gets sent again.
	/// </summary>
	public void AllReceiveMail()
	{
		if(0 == _dicMailLIST.Count)
		{
			return;
		}

		var e = _dicMailLIST.GetEnumerator();
		if(e.MoveNext())
		{
			_allMailReceive = true;
			_ignoreMailLIST.Clear();
			_errorMsgLIST.Clear();

			_receivedItemIndexes.Clear();
			_receivedItemCounts.Clear();
			_receivedMails.Clear();

			MailReceive(e.Current.Key);
		}
	}

	/// <summary>
	/// _postCount starts at -1, so the label is written on the first frame and afterwards only when
	/// the count changes; for example 3 mails with PostMaxCount 50 gives "3/50".
	/// </summary>
	protected void UpdatePostCount()
	{
		var userdata = Singleton<UserInfoManager>.Instance.MyUser;
		if(_postCount != userdata._mailLIST.Count)
		{
			_postCount = userdata._mailLIST.Count;
			_uiPostCount.text = string.Format("{0}/{1}", _postCount, Singleton<StringData>.Instance.GetInt("PostMaxCount"));
		}
	}

	protected void SendMailList()
	{
		// Fetch if GameInfo reports updated mail or enough time has passed. For example, with a 30
		// s threshold and the last request 12 s ago, there is no fetch; existing rows are kept and
		// are only rebuilt from local data if the grid is empty.
		if(Singleton<GameInfo>.Instance.IsUpdatedMail || _reqMailListTime <= (System.DateTime.UtcNow - new System.DateTime(reqedTime)).TotalSeconds)
		{
			EmptyPost();

			reqedTime = System.DateTime.UtcNow.Ticks;
			MCSendPacket.Instance.SendGetMailList(RecvMailList);
		}
		else if(0 == _uiGridMail.transform.childCount)
		{
			CreateMail();
		}
	}

	protected void RecvMailList(object o)
	{
		// Clearing first is required because CreateMail uses Dictionary.Add, which throws on a
		// mail ID that is already present.
		Clear();
		CreateMail();

		EmptyPost();
	}

	protected void EmptyPost()
	{
		_goEmptyPost.SetActive(0 == _uiGridMail.transform.childCount);
	}

	// MailManager를 직접 사용 X. 미수집 우편물 목록 표시하는 용도로만 사용하고 있어 send,recv에 UI데이타 동시 처리 요청.
	public void ReqMailReceive(string mailID)
	{
		// A single claim resets only the error state; _allMailReceive is left as it is.
		_ignoreMailLIST.Clear();
		_errorMsgLIST.Clear();

		MailReceive(mailID);
	}
	/// <summary>
	/// Matches the signature of ReqMailReceive, which CreateMail assigns to each row's callBack.
	/// </summary>
	public delegate void FuncMailReceive(string mailID);

	protected void MailReceive(string mailID)
	{
		MCSendPacket.Instance.SendMailReceive(mailID, RecvMail);
	}
	protected void RecvMail(object o)
	{
		Recv_MailReceive recvMail = o as Recv_MailReceive;

		UIMail uiMail = _dicMailLIST[recvMail.mailID];
		if(0 == recvMail.error)
		{
			_dicMailLIST.Remove(recvMail.mailID);
			_receivedMails.Add(recvMail.mailID);
			Help.Destroy(uiMail.gameObject);
			
			_uiGridMail.Reposition();

			// GetMail must run before RemoveMail, or the mail's type and item would no longer be
			// readable.
			var mail = Singleton<UserInfoManager>.Instance.GetMail(recvMail.mailID);
			Singleton<UserInfoManager>.Instance.RemoveMail(recvMail.mailID);
			
			switch(mail.mailType)
			{
				case eMailType.ITEM: case eMailType.SYSTEM:
					// In "receive all", items are granted without a popup; a single claim shows
					// the reward popup. Both paths record the item for the final SendItemUpdate.
					if(_allMailReceive)
					{
						ItemReceive.Receive(eLog.Item_Mail, mail.itemID, mail.itemCount);
					}
					else
					{
						var popupItemReward = UIMgr.Instance.OnGetItem();
						popupItemReward.Reward(eLog.Item_Mail, new int[] {mail.itemID}, new int[] {mail.itemCount});
						popupItemReward.OnWindow();
					}

					_receivedItemIndexes.Add(mail.itemID);
					_receivedItemCounts.Add(mail.itemCount);
					break;
				case eMailType.EPISODE_REQ:
					var myUser = Singleton<UserInfoManager>.Instance.MyUser;
					// Answers an episode request by mailing an EPISODE_RESP back to the sender,
					// carrying the same itemID.
					var replyMail = Mail.CreateMail(myUser.UserID, myUser.NickName, mail.senderID, eMailType.EPISODE_RESP, string.Empty, mail.itemID, 0, "Episode", Mail.ExpiredTime(), Static._createMailIdenty);

					MCSendPacket.Instance.SendCreateMail(replyMail, null);
					break;
				case eMailType.EPISODE_RESP:
					// The sender counts as a helper only if the mail's episode is beyond the
					// user's, fewer than NeedHelpEpisodeOpen helpers are recorded, and the sender
					// is not already listed. Each failed check queues its own message once; for
					// example, with a limit of 3 and 3 helpers, 15062 is queued.
					if(Singleton<UserInfoManager>.Instance.MyUser.Episode < mail.itemID)
					{
						if(Singleton<StringData>.Instance.GetInt("NeedHelpEpisodeOpen") > Singleton<UserInfoManager>.Instance.MyUser._episodeHelps.Count)
						{
							if(!Singleton<UserInfoManager>.Instance.MyUser._episodeHelps.Contains(mail.senderID))
							{
								Singleton<UserInfoManager>.Instance.MyUser._episodeHelps.Add(mail.senderID);
							}
							else if(!_errorMsgLIST.Contains(15065))
							{
								_errorMsgLIST.Add(15065);
							}
						}
						else if(!_errorMsgLIST.Contains(15062))
						{
							_errorMsgLIST.Add(15062);
						}
					}
					else if(!_errorMsgLIST.Contains(15061))
					{
						_errorMsgLIST.Add(15061);
					}
					break;
			}
		}
		else
		{
			// An expired mail is removed like a claimed one but grants nothing. Every failure
			// marks the mail as ignored, and its error code is queued as a UI text ID.
			eError error = (eError)recvMail.error;
			switch(error)
			{
				case eError.ExpiredTimeMail:
					_dicMailLIST.Remove(recvMail.mailID);
					_receivedMails.Add(recvMail.mailID);
					Help.Destroy(uiMail.gameObject);
					
					_uiGridMail.Reposition();

					var falseMail = Singleton<UserInfoManager>.Instance.GetMail(recvMail.mailID);
					Singleton<UserInfoManager>.Instance.RemoveMail(recvMail.mailID);
					break;
			}

			_ignoreMailLIST.Add(recvMail.mailID);
			if(!_errorMsgLIST.Contains(recvMail.error))
			{
				_errorMsgLIST.Add(recvMail.error);
			}
		}

		// Requests the first mail not yet ignored and returns, so the item update waits for the
		// end of the chain. For example, with 3 mails where the second fails, the third is
		// requested next, and after its response the method falls through.
		if(_allMailReceive && 0 < _dicMailLIST.Count)
		{
			var e = _dicMailLIST.GetEnumerator();
			while(e.MoveNext())
			{
				if(_ignoreMailLIST.Contains(e.Current.Key))
				{
					continue;
				}

				MailReceive(e.Current.Key);
				return;
			}
		}

		if(_allMailReceive)
		{
			InstanceAvatar.Get<SoundManager>().PlayEffectSound("UIPostGet");
		}

		// The callback runs ShowMsg before clearing _allMailReceive, so the completion text can
		// still appear at the end of a "receive all".
		MCSendPacket.Instance.SendItemUpdate(_receivedItemIndexes.ToArray(), _receivedItemCounts.ToArray(), (object recvData)=>
		{
			_receivedItemIndexes.Clear();
			_receivedItemCounts.Clear();
			_receivedMails.Clear();

			ShowMsg();
			EmptyPost();
			_allMailReceive = false;
			
			if(Singleton<GameInfo>.Instance.IsGameSave)
			{
				Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
			}
		});
	}

	/// <summary>
	/// OK and Cancel both call ShowMsg again, so queued messages appear one after another. By the
	/// time a chained call finds the queue empty, _allMailReceive has already been cleared, so the
	/// completion text shows only when no errors were queued.
	/// </summary>
	protected void ShowMsg()
	{
		if(0 < _errorMsgLIST.Count)
		{
			int msgID = _errorMsgLIST[0];
			_errorMsgLIST.RemoveAt(0);
			
			var msgBox = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(msgID), "UIErrorSnd");
			msgBox.OnOK = ShowMsg;
			msgBox.OnCancel = ShowMsg;
		}
		else if(_allMailReceive)
		{
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(13024));
		}
	}

	protected void CreateMail()
	{
		foreach(var MailLIST in Singleton<UserInfoManager>.Instance.MyUser._mailLIST)
		{
			GameObject goMail = GameObject.Instantiate(_goMail) as GameObject;
			UIMail uiMail = goMail.GetComponent<UIMail>();
			uiMail.callBack = ReqMailReceive;

			// Zero-padding expiredTime to 19 digits makes the text order of the names match the
			// numeric order of non-negative expiry values; for example 42 becomes
			// "0000000000000000042".
			goMail.name = string.Format("{0:0000000000000000000}", MailLIST.expiredTime);
			uiMail.SetMail(MailLIST);
			_dicMailLIST.Add(MailLIST.mailID, uiMail);

			Help.SetParent(goMail.transform, _uiGridMail.transform, Help.eSetAttachType.INIT);
		}

		_uiGridMail.Reposition();
	}

	protected void Clear()
	{
		_dicMailLIST.Clear();

		Help.RemoveAllChild(_uiGridMail.transform);
	}
}
