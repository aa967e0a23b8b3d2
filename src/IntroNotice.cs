/*
 * Notice step: online, it requests the notice list, stores it in NoticeManager and advances; a
 * server error shows a message whose buttons both advance. Offline, it advances at once.
 */
using UnityEngine;
using System.Linq;

public class IntroNotice : Intro
{

	public override void OnIntro()
	{
		base.OnIntro();

		RecvNotice();
	}

	protected void RecvNotice()
	{
		if(Singleton<NetConfig>.Instance.IsOnline) SlWebNotice.Inst.RequestNoticeList(RespNoticeList); else Next();
	}

	protected void RespNoticeList(string json)
	{
		respNoticeList record = JsonUtility.FromJson<respNoticeList>(json);

		if(record.result != eServerResult.Success)
		{
			Popup_MessageBox pop = Popup_MessageBox.ShowError(record.result);
			pop.OnOK = Next;
			pop.OnCancel = Next;
			return;
		}

		MonoSingleton<NoticeManager>.Instance.Notice = record.listNotice.ToList();

		Next();
	}
}
