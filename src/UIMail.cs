/*
 * One mail row in the mailbox list. SetMail loads a Mail by ID or takes one directly, stores its
 * ID and expiry, and fills the labels according to the mail type. Update refreshes the
 * remaining-time label every frame. MailReceive looks the mail up again by the stored ID and
 * passes that ID to the callback.
 */
using UnityEngine;
using System;

public class UIMail : MonoBehaviour {

	#region Variables

    /// <summary>
    /// Only the ID is kept. MailReceive looks the mail up again, so a mail that has since been
    /// removed is skipped.
    /// </summary>
    protected string _mailID;
    /// <summary>
    /// Ticks of the DateTime converted from the mail's Unix expiry timestamp, compared against
    /// local now in Update.
    /// </summary>
    protected long _expiredTime;
	/// <summary>
	/// 아이템 수령시 조토 될 콜벡 맴버변수 입니다.
	/// </summary>
	public Popup_Post.FuncMailReceive callBack;
    public UILabel _uiLabelSenderName;
    public UILabel _uiLabelItemName;
    public UILabel _uiLabelMessage;
    public UILabel _uiLabelItemCount;
    public UILabel _uiLabelExpiredTime;
    public UISprite _uiSpriteItem;
    public string _baseItemName = "ingame_topmenu_4";
	#endregion


    public void SetMail(string mailID)
    {
        Mail mail = Singleton<UserInfoManager>.Instance.GetMail(mailID);
        SetMail(mail);
    }

    protected void Update()
    {
        // Runs every frame, so the countdown stays current without a timer.
        _uiLabelExpiredTime.text = SetTimer.GetRemainTimeString(DateTime.UtcNow.ToLocalTime(),_expiredTime);
    }

    public void SetMail(Mail mail)
    {
        
        _mailID = mail.mailID;

        RenviliaLog.Log(Help.UnixTimeStampToDateTime(mail.expiredTime));
       _expiredTime = (Help.UnixTimeStampToDateTime(mail.expiredTime)).Ticks;

        _uiLabelSenderName.text = mail.senderNick;
        _uiLabelMessage.text = mail.message;

        // SYSTEM and ITEM mails show the item's localized name, sprite and count. The episode
        // types put formatted UI text into the item-name label and hide the count. Any other type
        // leaves these labels as they were.
        switch (mail.mailType)
        {
            case eMailType.SYSTEM:
            case eMailType.ITEM:
                XmlBaseDoc itempDoc = Singleton<XmlManager>.Instance.GetXml("Item");
                // The name column is chosen by appending the current short language code to
                // "Name".
                _uiLabelItemName.text = itempDoc.GetString(mail.itemID, "Name" + SlXmlMgr.Instance.Langshort);
                _uiSpriteItem.spriteName = itempDoc.GetString(mail.itemID, "SpriteName");
                _uiLabelItemCount.text = "X" + Help.NumLabel(mail.itemCount);
                break;

            case eMailType.EPISODE_REQ:
                
                // mail.itemID fills the {0} slot of UI text 15063, so it is shown as a value and
                // not looked up as an item.
                _uiLabelItemName.text = string.Format(SlXmlMgr.Instance.GetUIText(15063), mail.itemID);

                _uiLabelItemCount.enabled = false;
                break;
            case eMailType.EPISODE_RESP:
                 
                _uiLabelItemName.text = string.Format(SlXmlMgr.Instance.GetUIText(15064) , mail.itemID);
               
                _uiLabelItemCount.enabled = false;
               
                break;
        }
        
    }

	/// <summary>
	/// 해당 우편을 수령할수 있도록 대리자를 호출합니다.
	/// </summary>
    public void MailReceive()
    {
        Mail mail = Singleton<UserInfoManager>.Instance.GetMail(_mailID);

        // If the mail no longer exists in UserInfoManager, nothing happens and the callback is not
        // called.
        if (mail == null)
        {
            return;
        }

		if( callBack != null )
		{
			callBack(_mailID);
		}

       
    }


}
