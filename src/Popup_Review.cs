/*
 * Asks the player to review the app. Review opens the URL from the option XML and sets _isReview.
 * When the app regains focus after that, it mails the player an item reward addressed to
 * themselves, closes and destroys the popup, and on success shows a notice and records the prompt
 * as done.
 */
using UnityEngine;

/// <summary>
/// 
/// 앱 리뷰 요청 팝업
/// 
/// </summary>
public class Popup_Review : BasePopup 
{
	protected bool _isReview;

	protected bool isPaused = false;

	void OnApplicationFocus(bool hasFocus)
	{
		isPaused = !hasFocus;
		if(!isPaused && _isReview)
		{
			var sndData = Singleton<UserInfoManager>.Instance.MyUser;

			var mail = Mail.CreateMail(	sndData.UserID,
				sndData.NickName,
				sndData.UserID,
				eMailType.ITEM,
				Help.HashID.ToString(),
				1000002,
				10,
				SlXmlMgr.Instance.GetUIText(10114),
				Mail.ExpiredTime(), 
				Static._createMailIdenty );
		
			MCSendPacket.Instance.SendCreateMail(mail, delegate(object recv)
			{
				OnClose();
				Destroy(gameObject);

				// A false result ends here, with the popup already gone.
				bool finish = (bool)recv;
				if(!finish)
				{
					return;
				}

				Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10022));	// 리뷰 보상 우편물을 확인해 주세요.

				Singleton<GamePrefManager>.Instance.SetPreview();
			});
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		isPaused = pauseStatus;
	}

	public override void OnClose()
	{
		// Closing without reviewing also records the prompt as done.
		Singleton<GamePrefManager>.Instance.SetPreview();
		base.OnClose ();
	}

	public void Review()
	{
		XmlBaseDoc _OptionWindow = new XmlBaseDoc();
		_OptionWindow.LoadXml( "06. Xml/scripts/xml_window_option_mainscene" );

		_isReview = true;
		Application.OpenURL(_OptionWindow.GetString("assessment", "Url"));
	}
}
