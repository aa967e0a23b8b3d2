/*
 * Mail record serialized with JsonUtility. Parsing routes each server entry by its sender. An
 * empty sender, or one starting with "op_", is read as system mail from the entry's own fields.
 * Any other sender needs a JSON body marked with the mail marker. Each successful result is added
 * to UserInfoManager. MessageParsing turns tagged messages into UI text, and expiry values are
 * timestamps of local time.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Mail {
	// 보낸 사람
	public string senderID;
	public string senderNick;
	// 받는 사람
	public string targetID;
	public string mailIdentity = string.Empty;

	public eMailType mailType;
	public string mailID;
	public int itemID;
	public int itemCount;
	public string message;
	//date..time
	public long expiredTime; // 만료 시간
	
	public Mail() {}
	public Mail(string sender, string nick, string target) {
		this.senderID = sender;
		this.senderNick = nick;
		this.targetID = target;
	}
	
	// 메일 보내기용..
	public Mail Init(string target) {
		User user = Singleton<UserInfoManager>.Instance.MyUser;
		// The id is the user's id followed by Help.HashID.
		this.mailID = user.UserID + Help.HashID;
		//sender 설정
		this.senderID = user.UserID;
		this.senderNick = user.NickName;
			
		this.targetID = target;

		return this;
	}

	public string ToJson () {
		return JsonUtility.ToJson(this);
	}
	
	public static void Parsing(stMail [] mailLIST) {
		string compareText = "op_";
		int length = 3;
		foreach (var item in mailLIST) {
			Mail mail = null;
			string firstChars = string.Empty;
			if (!string.IsNullOrEmpty(item.sender)) {
				// Takes the first three characters: "op_event" becomes "op_". A sender shorter
				// than three characters leaves firstChars empty and goes to the JSON path.
				if (length == item.sender.Length) {
					firstChars = item.sender;
				} else if (length < item.sender.Length) {
					firstChars = item.sender.Remove(length);
				}
			}
			if (string.IsNullOrEmpty(item.sender) || (!string.IsNullOrEmpty(firstChars) && firstChars == compareText)) {
				mail = ParsingSystem(item);
			} else {
				mail = ParsingFromJson(item);
			}

			if (mail != null) {
				Singleton<UserInfoManager>.Instance.AddMail(mail);
			}
		}
	}
	
	public static Mail ParsingSystem(stMail m) {
		// An item id of 0 makes a plain message, and any other id makes a system mail. The nick
		// comes from UI text 10057, and the target is left empty.
		Mail mail = CreateMail(m.sender,SlXmlMgr.Instance.GetUIText(10057),
		                       string.Empty, (m.itemId == 0 ? eMailType.MESSAGE : eMailType.SYSTEM), m.id, m.itemId, m.itemCount, m.message, m.expiredTime, string.Empty);
		mail.message = MessageParsing(m.message);
		return mail;
	}
	public static Mail ParsingFromJson(stMail m) {
		Mail mail = null;
		// Bodies without the mail marker return null, so Parsing drops them.
		if (m.message.Contains(Static._createMailIdenty)) {
			mail = JsonUtility.FromJson<Mail>(m.message);
			// The server's entry id replaces any id stored inside the JSON.
			mail.mailID = m.id;
			mail.message = MessageParsing(mail.message);
		}

		return mail;
	}
	
	// 텍스트, Post(포스트이름으로 엑셀값찾아냄)
	public static string MessageParsing(string msg) {
		string resultMsg = string.Empty;
		// Matching is case-insensitive: "[Text] 71001" lowers to "[text] 71001" and is stripped to
		// "71001", which gives UI text 10113. An unknown key or a non-number yields an empty
		// string here, not the raw message.
		if (msg.ToLower().Contains("[text]")) {
			resultMsg = string.Empty;
			string target = msg.ToLower().Replace("[text] ", string.Empty);

			if (!string.IsNullOrEmpty(target)) {
				int key = 0;
				if (int.TryParse(target, out key)) {
					switch (key) {
						case 71001 : resultMsg = SlXmlMgr.Instance.GetUIText(10113); break;
						case 71002 : resultMsg = SlXmlMgr.Instance.GetUIText(1003); break;
					}
				}
			}

			return resultMsg;
		} else if (msg.ToLower().Contains("[post]")) {
			// A numeric key after "[post] " is used directly as the UI text id. A non-number falls
			// through and returns the original message with its original case.
			string target = msg.ToLower().Replace("[post] ", string.Empty);
			
			if (!string.IsNullOrEmpty(target)) {
				int key = 0;
				if (int.TryParse(target, out key)) {
					return SlXmlMgr.Instance.GetUIText(key);
				}
			}
		}

		return msg;
	}
	
	public static long ExpiredTime() {
		return ExpiredTime(Singleton<StringData>.Instance.GetInt("ExpireTimeMailToFriend"));
	}
	public static long ExpiredTime(int seconds) {
		// Adds the seconds to the current UTC time and converts the result to local time before
		// taking the timestamp.
		return Help.GetRawTimestamp(DateTime.UtcNow.AddSeconds(seconds).ToLocalTime());
	}
	
	public static bool IsExpiredMail(long time) {
		DateTime baseDate = Help.UnixTimeStampToDateTime(time);
		// A mail counts as expired once the current local time reaches its stored time.
		return (DateTime.UtcNow.ToLocalTime() >= baseDate);
	}
	
	public static Mail CreateMail(string sender, string nick, string targetID, eMailType mailType, string mailID,
	                              int itemID, int itemCount, string msg, long expireTime, string mailIdentity) {
		return new Mail(sender, nick, targetID) {
			mailType = mailType,
			mailID = mailID,
			itemID = itemID,
			itemCount = itemCount,
			message = msg,
			expiredTime = expireTime,
			mailIdentity = mailIdentity
		};
	}
}
