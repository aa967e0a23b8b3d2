/*
 * Account login step. Online, it asks the server whether the Google ID has an account: a missing
 * one is built, saved and then logged in; an existing one logs in; a withdrawn one gets a delete,
 * restore or quit prompt. Offline, it uses the local test user ID. Both paths reach GetUserInfo,
 * whose reply fills MyUser; Facebook auto-login then runs, and its callback advances the intro.
 */
using UnityEngine;

public class IntroLogin : Intro
{
	public int _resetNumber = 1;

	/// <summary>
	/// Facebook ID from the login response, which RecvLoadUser writes into BaseData. It stays empty
	/// on the offline path because LoginAccount is never called there.
	/// </summary>
	protected string _fbID = string.Empty;

	public override void OnIntro()
	{
		base.OnIntro();

		// Both holders must exist before CheckStoreID, which writes MyUser.UserID and, offline,
		// reads MCFakeData's test user ID.
		UserInfoManager.Create();
		MCFakeData.Create();
		CheckStoreID();
	}

	// 최초 로그인을 해야할지 체크한다.
	protected void CheckStoreID()
	{
		if(Singleton<NetConfig>.Instance.IsOnline)   // 온라인
		{
			SlWebAccount.Inst.RequestCheckStoreId(MonoSingleton<MCGoogle>.Instance.GoogleID(),
				(recvData) =>
			{
				// The ID is stored before the result is checked, so GameInfo and MyUser hold
				// whatever the server sent, even an empty value.
				respCheckStoreId resp = JsonUtility.FromJson<respCheckStoreId>(recvData);
				Singleton<GameInfo>.Instance.userId = resp.userId;
				Singleton<UserInfoManager>.Instance.MyUser.UserID = resp.userId;
				// Success with an empty userId means this Google ID has no account yet, so one is
				// built; a filled userId logs in.
				if(resp.result == eServerResult.Success)
				{
					if(string.IsNullOrEmpty(resp.userId))
					{
						BuildAccount();
					}
					else
					{
						LoginAccount();
					}
				}
				else if((resp.result == eServerResult.IsNullAccount) 
					|| (resp.result == eServerResult.IsNullAccount2))
				{
					BuildAccount();
				}
				else if(resp.result == eServerResult.IsWithdrawAccount)
				{
					ShowMsgRemoveUser();
				}
				
			});
		}
		else  // 오프라인
		{
			// Offline skips the account server and loads user data under the local test ID.
			Singleton<GameInfo>.Instance.userId = MCFakeData.Instance._myUser._localTestUserID;
			GetUserInfo();
		}
	}

	/// <summary>
	/// Withdrawn-account prompt: OK deletes now, the second button restores and cancel quits. The
	/// button labels are replaced with UI texts 10078 and 10079.
	/// </summary>
	protected void ShowMsgRemoveUser()
	{
		Popup_MessageBox pop = Popup_MessageBox.Create2Btn(SlXmlMgr.Instance.GetUIText(10077), string.Empty, string.Empty, "Alram");
		pop._uiBtnOK.GetComponentInChildren<UILabel>().text = SlXmlMgr.Instance.GetUIText(10078);
		pop._uiBtn2OK.GetComponentInChildren<UILabel>().text = SlXmlMgr.Instance.GetUIText(10079);
		
		pop.OnOK = InstantDeleteUser;
		pop.OnCancel = Application.Quit;
		pop.OnBtn2 = RestoreUser;
	}

	/// <summary>
	/// Completes the withdrawal. The app quits after the message either way; only the text differs,
	/// 10082 on success and 10083 on failure.
	/// </summary>
	protected void InstantDeleteUser()
	{
		if(Singleton<NetConfig>.Instance.IsOnline)   // 온라인
		{
			SlWebAccount.Inst.RequestWithdrawAccount(
				Singleton<GameInfo>.Instance.userId,
				eWithdraw.Remove.ToString(),
				(recv) =>
				{
					respWithdrawAccount resp = JsonUtility.FromJson<respWithdrawAccount>(recv);
					int msgId = 10082;    // 탈퇴가 성공적으로 처리되었습니다.
					if(resp.result != eServerResult.Success)
					{
						msgId = 10083;    // 서버 에러로 탈퇴 처리를 실패하였습니다.
					}

					Popup_MessageBox pop2 = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(msgId), string.Empty, string.Empty, "Alram");
					pop2.OnOK = Application.Quit;
					pop2.OnCancel = Application.Quit;
				});
		}
		else
		{
			int msgId = 10082;    // 탈퇴가 성공적으로 처리되었습니다.
			Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(msgId), string.Empty, string.Empty, "Alram");
			pop.OnOK = Application.Quit;
			pop.OnCancel = Application.Quit;
		}
	}

	/// <summary>
	/// On a successful restore, both buttons rerun CheckStoreID, so the account is checked again
	/// from the start; on failure, text 10080 shows and the app quits.
	/// </summary>
	protected void RestoreUser()
	{
		if(Singleton<NetConfig>.Instance.IsOnline)   // 온라인
		{
			SlWebAccount.Inst.RequestWithdrawAccount(
				Singleton<GameInfo>.Instance.userId,
				eWithdraw.Restore.ToString(),
				(recv) =>
				{
					respWithdrawAccount resp = JsonUtility.FromJson<respWithdrawAccount>(recv);
					if(resp.result != eServerResult.Success)
					{
						Popup_MessageBox pop2 = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10080), string.Empty, string.Empty, "Alram");
						pop2.OnOK = Application.Quit;
						pop2.OnCancel = Application.Quit;
					}
					else
					{
						Popup_MessageBox pop2 = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10081), string.Empty, string.Empty, "Alram");
						pop2.OnOK = CheckStoreID;
						pop2.OnCancel = CheckStoreID;
					}
				});
		}
		else
		{
			Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10081), string.Empty, string.Empty, "Alram");
			pop.OnOK = CheckStoreID;
			pop.OnCancel = CheckStoreID;
		}
	}

	// 스토어 아이디를 추가한다.
	protected void BuildAccount()
	{
		// Registers a Google-store account with the Facebook nick, an empty nation and unisex
		// gender. On success it resets the base, private and stage data to initial values,
		// analyses them and saves them before logging in.
		SlWebAccount.Inst.RequestBuildAccount(
			eStore.Google.ToString(),
			MonoSingleton<MCGoogle>.Instance.GoogleID(),
			MonoSingleton<MCFacebook>.Instance.facebookNick,
			eNation.Empty.ToString(),
			eGender.Unisex.ToString(),
			(recvData) =>
			{
				respBuildAccount record = JsonUtility.FromJson<respBuildAccount>(recvData);
				if(record.result != eServerResult.Success)
				{
					// Stops here on failure, before any new ID is stored.
					Popup_MessageBox.ShowError(record.result);
					return;
				}
				// 유저 정보 생성

				User user = Singleton<UserInfoManager>.Instance.MyUser;
				Singleton<GameInfo>.Instance.userId = record.userId;
				user.UserID = record.userId;
				User.SetInit(user.BaseData);
				User.SetInit(user.PrivateData);
				// The slot count is the MaxUserStageSlot setting; with 3, MyUser gets three slots,
				// and each is reset to id 0 below.
				User.SetInit(user.userStages = new stUserStage[Singleton<StringData>.Instance.GetInt("MaxUserStageSlot")]);
				Singleton<UserInfoManager>.Instance.MyUser.BaseData.userId = Singleton<GameInfo>.Instance.userId;
				Singleton<UserInfoManager>.Instance.MyUser.ItemFromJson(user.PrivateData.items);
				foreach(stUserStage s in Singleton<UserInfoManager>.Instance.MyUser.userStages)
				{
					s.id = 0;
				}

				user.AnalisysBaseData(user.BaseData);
				user.AnalisysPrivateData(user.PrivateData);
				user.AnalisysMyStageData(user.userStages);
				user.UserStagePlayFromJson(string.Empty);
				user.UserStageLikeFromJson(string.Empty);
				
				
				// 초기 유저 데이터를 DB로 저장
				MCSendPacket.Instance.OnSaveGameData(RecvSaveGameData);
			});
	}
	
	/// <summary>
	/// Login follows only when the save reply is non-null; a null reply ends the flow here.
	/// </summary>
	protected void RecvSaveGameData(object o)
	{
		if(o != null)
		{
			// 로그인 한다.
			LoginAccount();
		}
	}
	
	// 로그인 
	protected void LoginAccount()
	{
		// A missing or deleted account is rebuilt, a withdrawn one gets the delete/restore prompt,
		// and other errors show a message. Success keeps the Facebook ID and requests the user
		// data.
		SlWebAccount.Inst.RequestLoginAccount(
			Singleton<GameInfo>.Instance.userId,
			SlBaseNative.Inst.pushID,
			(recvData) =>
			{
				respLoginAccount record = JsonUtility.FromJson<respLoginAccount>(recvData);
				if(record.result != eServerResult.Success)
				{
					if((record.result == eServerResult.IsNullAccount) 
						|| (record.result == eServerResult.IsNullAccount2))
					{
						BuildAccount();
					}
					else if(record.result == eServerResult.IsWithdrawAccount)
					{
						ShowMsgRemoveUser();
					}
					else if(record.result == eServerResult.IsDeletedAccount)
					{
						BuildAccount();
					}
					else
					{
						Popup_MessageBox.ShowError(record.result);
					}
					
					return;
				}
				
				_fbID = record.accountInfo.facebookId;
				
				GetUserInfo();
			});
	}
	
	protected void GetUserInfo()
	{
		MCSendPacket.Instance.SendMyUserInfo(RecvLoadUser);
	}

	/// <summary>
	/// Fills MyUser and UserInfoManager from the saved data, shows the welcome, then starts
	/// Facebook auto-login, whose NextScene callback advances the intro.
	/// </summary>
	protected void RecvLoadUser(object o)
	{
		Recv_MyUserInfo data = o as Recv_MyUserInfo;
		User user = Singleton<UserInfoManager>.Instance.MyUser;

		user._removedMailLIST = data.save.removedMailLIST;
		user._sendedEpisodeReqUserLIST = data.save.sendedEpisodeReqUserLIST;
		user._currSendedEpisodeReqUserLIST = data.save.currSendedEpisodeReqUserLIST;
		user._nextReqEpisodeTime = data.save.nextReqEpisodeTime;
		// Copies only the overlap: with 5 local free-ad slots and 3 saved ones, slots 0-2 take the
		// saved values and slots 3-4 keep theirs.
		int gap = Mathf.Min(Singleton<UserInfoManager>.Instance.FreeAdsTimes.Length, data.save.freeAdsTimes.Length);
		for(int i = 0; i < gap; i++)
		{
			Singleton<UserInfoManager>.Instance.FreeAdsTimes[i] = data.save.freeAdsTimes[i];
		}
		Singleton<UserInfoManager>.Instance.GoogleAchievements = data.save.googleAchievements;
		gap = Mathf.Min(Singleton<UserInfoManager>.Instance.GoogleAchievements.Length, data.save.googleAchievements.Length);
		for(int i =0; i < gap; ++i)
			Singleton<UserInfoManager>.Instance.GoogleAchievements[i] = data.save.googleAchievements[i];
		user.AnalisysBaseData(data.save.baseData);
		user.AnalisysPrivateData(data.save.privateData);
		user.AnalisysMyStageData(data.save.userStages);
		user.UserStagePlayFromJson(data.save.userStagePlay);
		user.UserStageLikeFromJson(data.save.userStageLike);
		user.BaseData.facebookId = _fbID;

		InstanceAvatar.Get<MainIntroScene>().OnWelcome();
		
		// 20151113 페이스북 로그인
		FacebookLoginStep.AutoLogin(NextScene);
	}
	
	protected void NextScene(params object[] o)
	{
		Next();
	}
}
