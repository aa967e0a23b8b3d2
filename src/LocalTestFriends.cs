using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offline, the local test players (MCFakeData) stand in for the friends' own devices: a friend the
/// player asked to help open the next episode (User._sendedEpisodeReqUserLIST) answers after
/// _answerSeconds with an EPISODE_RESP mail, as the friend's post box does on receiving the request
/// (Popup_Post). A friend answers once: not when the player already has that help or its answer, nor once
/// its answer was received (the saved User._removedMailLIST keeps the answer's id, refused or not).
/// </summary>
public class LocalTestFriends : MonoBehaviour
{
	public float _answerSeconds = 2f;

	protected Dictionary<string, float> _askedTimes = new Dictionary<string, float>();

	void Update()
	{
		User my = Singleton<UserInfoManager>.Instance.MyUser;
		foreach(string id in my._sendedEpisodeReqUserLIST)
		{
			User friend = MCFakeData.Instance.GetUser(id);
			string answerID = id + "@episode" + (my.Episode + 1);
			if(null == friend || my._episodeHelps.Contains(id) || HasAnswer(my, id) || my._removedMailLIST.Contains(answerID))
			{
				continue;
			}

			float asked;
			if(!_askedTimes.TryGetValue(id, out asked))
			{
				_askedTimes[id] = Time.time;
				continue;
			}
			if(Time.time - asked < _answerSeconds || float.MaxValue == asked)
			{
				continue;
			}

			_askedTimes[id] = float.MaxValue;
			Mail reply = Mail.CreateMail(friend.UserID, friend.NickName, my.UserID, eMailType.EPISODE_RESP, answerID,
			                             my.Episode + 1, 0, "Episode", Mail.ExpiredTime(), Static._createMailIdenty);
			MCSendPacket.Instance.SendCreateMail(reply, null);
		}
	}

	protected bool HasAnswer(User my, string friendID)
	{
		return my._mailLIST.Exists(m => m.mailType == eMailType.EPISODE_RESP && m.senderID == friendID);
	}
}
