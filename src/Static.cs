/*
 * Shared callback delegate types and static constants: preference keys, save file names, the mail
 * marker, block layer indices and HP limits. It derives from Singleton, but the constants are
 * static apart from the SKey accessor.
 */
using UnityEngine;
using System.Collections;

public class Static : Singleton<Static> {
	public delegate void callBack(params object [] objs);
	public delegate void function();
	public delegate void functionParam1(object o);
	public delegate IEnumerator funcCoroutine(object o);
	public delegate IEnumerator funcCoroutineParams(object [] o);

	public enum eReserveString
	{
		/// <summary>
		/// Values run from 0 in declaration order.
		/// </summary>
		FakeGoogleID = 0,
		FakeNick,
		Data,
		ReserveString,
		MaxReqFriendCount,
	}

	private static readonly string _sKey = "YOUR_KEY";
	/// <summary>
	/// The instance property returns the static key.
	/// </summary>
	public string SKey { get { return _sKey; } }

	//전체주의사항보기
	public static readonly string _noMoreNotice = "NoMoreNotice";
	public static readonly string _noMoreViewNotice = "NoMoreViewNotice";

	//auto login
	public static readonly string _prefKeyFBLogin = "autoFacebookLogin";
	
	/// <summary>
	/// Mail.ParsingFromJson deserializes a message only when it contains this marker.
	/// </summary>
	public static readonly string _createMailIdenty = "@createdmail@";
	
	//저장할 파일명..
	public static readonly string _oldSaveFileName = "game.sav";
	public static readonly string _newSaveFileName = "game.v2s";
	public static readonly string _dayChecker = "yyyymmdd";

	//언어..
	public static readonly string _language = "calnonix_lang";

	//첫번째 block layer를 .. 1로 잡았당..
	public static readonly int _targetLayer = 1;
	/// <summary>
	/// Layers are numbered from _bottomLayer 0 to _topLayer 2, and bomb buffs pick their blocks
	/// from _targetLayer 1.
	/// </summary>
	public static readonly int _topLayer = 2;
	public static readonly int _maxLayer = 3;
	public static readonly int _maxDamage = 1000000;
	public static readonly int _bottomLayer = 0;
	public static readonly int _invincibleHP = 10000000;

	// 전체적으로 로그 보여줄것인지.. 개발에서만 보일수 있도록 하여주세요.
	public static readonly bool _isDebugLog = false;
}
