/*
 * Static helpers for transform parenting, direction and curve math, shuffled index lists,
 * reflection setters, number and time formatting, logging, and BinaryFormatter saving with
 * optional DES encryption. The serialize methods pass their bytes through Encrypt and the load
 * methods through Decrypt. Data must therefore be read back with the same key and isText flag it
 * was written with. HashID's last value is the only shared state.
 */
using System.Reflection;
using System.IO;
using System.Text;
using System.Diagnostics;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class Help
{
	private static long _lastHashID = 0;
	public static long HashID
	{
		get
		{
			long unixNowTime = System.DateTime.UtcNow.Ticks;
			// Returns the current UTC tick count, but never one at or below the last value
			// returned. Example: with last 1000 and now 1000, the call returns 1001, so values
			// strictly increase.
			if( _lastHashID >= unixNowTime )
			{
				unixNowTime = ++_lastHashID;
			}
			else
			{
				_lastHashID = unixNowTime;
			}
			
			return unixNowTime;
		}
	}

	public enum ePATCHPATH
	{
		DEBUG = 0,
		RELEASE
	}

	public enum eSetAttachType
	{
		NONE = 0,
		INIT,
		RESTORE,
		RESTORE_ALL,
		INITSCALE
	}	

	/// <summary>
	/// Setting Transform.parent keeps the world position, so local values change. RESTORE restores
	/// the previous local scale and position, RESTORE_ALL also restores rotation, INIT resets all
	/// three, INITSCALE resets only scale, and NONE just reparents.
	/// </summary>
	public static void	SetParent( Transform child, Transform parent, eSetAttachType attachType = eSetAttachType.RESTORE )
	{
		switch( attachType )
		{
			case eSetAttachType.INIT:
				child.parent = parent;
				child.localScale = Vector3.one;
				child.localPosition = Vector3.zero;
				child.localEulerAngles = Vector3.zero;
				break;
			case eSetAttachType.RESTORE:
				{
					Vector3 tempScale = child.localScale;
					Vector3 tempPosition = child.localPosition;
					
					child.parent = parent;
					child.localScale = tempScale;
					child.localPosition = tempPosition;
				}
				break;
			case eSetAttachType.RESTORE_ALL:
				{
					Vector3 tempScale = child.localScale;
					Vector3 tempPosition = child.localPosition;
					Vector3 tempRotation = child.localEulerAngles;
					
					child.parent = parent;
					child.localScale = tempScale;
					child.localPosition = tempPosition;
					child.localEulerAngles = tempRotation;
				}
				break;
			case eSetAttachType.INITSCALE:
				child.parent = parent;
				child.localScale = Vector3.one;
				break;
			default:
				child.parent = parent;
				break;
		}
	}

	/// <summary>
	/// 방향 각도 얻기
	/// </summary>
	public static float	Angle( Vector3 A, Vector3 B )
	{
		var from_to = B - A;
		var angle = Vector3.Angle(Vector3.up, from_to);
		var temp = Vector3.Dot(Vector3.right, from_to.normalized);
		// Gives the signed angle of A→B from world up, with the sign taken from x. (1,0,0) gives
		// 90 and (-1,0,0) gives -90; straight down gives 180 because Mathf.Sign(0) is 1.
		var cross = angle * Mathf.Sign(temp);
		return cross;
	}

	public static Vector3	GetBezier( Vector3 pt0, Vector3 pt1, Vector3 weight, float timeRate )
	{
		Vector3 calvertex;
		// Quadratic Bezier with weight as the control point. timeRate 0 gives pt0, 1 gives pt1,
		// and 0.5 gives 0.25*pt0 + 0.5*weight + 0.25*pt1.
		calvertex = ( pt0 * (1 - timeRate) * (1 - timeRate) ) + ( weight * 2 * timeRate * (1 - timeRate) ) + ( pt1 * (timeRate * timeRate) );
		return calvertex;
	}

	public static List<int>	CreateRandomIndex( int min, int max )
	{
		List<int> temp = new List<int>();
		// Inside-out shuffle of min..max-1: each new value is appended, then swapped with a random
		// slot that may be its own. min >= max gives an empty list.
		while( min < max )
		{
			temp.Add (min++);
			int index = UnityEngine.Random.Range(0, temp.Count);
			int val = temp[temp.Count - 1];
			temp[temp.Count - 1] = temp[index];
			temp[index] = val;
		}
		
		return temp;
	}
	/// <summary>
	/// Takes from the front of a CreateRandomIndex list, so repeated calls deal the shuffled values
	/// without repeats. Returns -1 once the list is empty.
	/// </summary>
	public static int	GetRandomIndex( List<int> list )
	{
		int ret = -1;
		if( list.Count > 0 )
		{
			ret = list[0];
			list.RemoveAt(0);
		}
		
		return ret;
	}

	/// <summary> 
	///대상 객체의 필드 데이터 셋팅 
	///</summary> 
	///<param name="obj">설정 대상 객체</param> 
	///<param name="data"> 데이터</param> 
	///<param name="fieldName">필드 이름</param> 
	///<returns>결과</returns>
	public static bool SetFieldData(UnityEngine.Object obj, object data, string fieldName) 
	{
		FieldInfo fileInfo = obj.GetType().GetField(fieldName); 
		if (fileInfo != null) 
		{ 
			fileInfo.SetValue(obj, data); 
			return true; 
		}
		
		return false; 
	} 

	public static bool SetMethodData( string fieldName, UnityEngine.Object obj, params object[] data)
	{
		System.Type type = obj.GetType();
		MethodInfo methodInfo = type.GetMethod( fieldName );

		try {
			if (methodInfo != null) 
			{
				// Parameterless methods get an empty array, so extra data is ignored. Exceptions
				// from the invoked method are swallowed and reported as false.
				if( methodInfo.GetParameters().Length != 0 )
					methodInfo.Invoke(obj, data);
				else
					methodInfo.Invoke(obj, new object[0]);
				return true;
			}
		}catch (System.Exception)
		{
        }

		return false;
	}

	public static string NumLabel( long value )
	{
		// The # format prints nothing for zero, so "0" is returned explicitly. 1234567 becomes
		// 1,234,567, using the culture's group separator.
		if (value != 0 )
		{
			return string.Format ("{0:###,###,###,###,###,###,###}", value );
		}
		else
		{
			return "0";
		}
	}

    public static void ResetPanel(UIPanel panel, UIScrollView scrollView = null)
    {
        if (panel == null)
        {
            return;
        }
        if (scrollView == null)
        {
            scrollView = panel.GetComponent<UIScrollView>();
        }

        if (scrollView != null)
        {
            // MoveRelative shifts the view by the current clip offset, bringing the panel's offset
            // back to zero.
            scrollView.MoveRelative(new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0.0f));
        }
    }

	/// <summary>
	/// 콤마 제거 스트링->인트
	/// </summary>
	/// <param name="val">Value.</param>
	public static int	IntFromString( string val )
	{
		int innum	= 0;
		string temp = val.Replace(",", string.Empty);
		
		// TryParse leaves 0 on failure, so "1,234" gives 1234 and "abc" gives 0.
		int.TryParse( temp, out innum );

		return innum;
	}

	public static void	Log( string log )
	{
	}

	public static void	LogHistory( string log )
	{
	}

	public static void	LogWarning( string log )
	{
		if( Static._isDebugLog )
		{
			// Frame 1 is the caller, so the warning carries the caller's file, method and line. It
			// is logged only when Static._isDebugLog is set.
			UnityEngine.Debug.LogWarning( new StackTrace(true).GetFrame(1).GetFileName() + ":" +
			                             new StackTrace(true).GetFrame(1).GetMethod().Name + ":" +
			                             new StackTrace(true).GetFrame(1).GetFileLineNumber() + ":" +
			                             log );
		}
	}

	public enum ePathType
	{
		LOCAL = 0,
		SERVER,
		PATCH
	}
	
	public static string GetUrl(ePathType pathType)
	{
		string path = string.Empty;
		switch (pathType)
		{
		case ePathType.LOCAL:
			path = Application.persistentDataPath + "/";
			break;
		case ePathType.SERVER:
			path = NetConfig.ServerUrl;
			break;
		case ePathType.PATCH:
			path = NetConfig.patchUrl;
			break;
		default:
			break;
		}
		
		return path;
	}
	
	//*SaveLoadSerialize		*******************************************************************************
	#region SaveLoadSerialize
	public static byte[] SerializeBuffer(object target, string sKey, bool isText = false)
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, target);
		
		// Returns the same bytes SaveSerialize writes to disk. LoadSerialize(byte[], key) reads
		// them back but always decrypts, so pair it with isText false.
		return Encrypt (ms.GetBuffer (), isText, sKey );
	}
	
	public static void SaveSerialize(string path, object target, string sKey, bool isText = false)
	{
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		bf.Serialize(ms, target);
		
		//파일생성
		Stream stream = File.Open(path, FileMode.Create );
		
		//암호화
		byte[] msBuffer = Encrypt (ms.GetBuffer (), isText, sKey );
		
		stream.Write (msBuffer, 0, msBuffer.Length );
		stream.Close ();
		ms.Close ();
	}
	
	public static object LoadSerialize(string path, string sKey, bool isText = false)
	{
		BinaryFormatter bf = new BinaryFormatter();
		
		//파일읽기
		Stream stream = File.Open(path, FileMode.Open );
		
		byte[] streamBuffer = new byte[stream.Length];
		stream.Read(streamBuffer, 0, (int)stream.Length);
		stream.Close ();
		
		//복호화
		MemoryStream ms = new MemoryStream ( Decrypt ( streamBuffer, isText, sKey ) );
		object loadTarget = bf.Deserialize(ms);
		
		return loadTarget;
	}
	
	public static object LoadSerialize(byte[] serializedData, string sKey )
	{
		BinaryFormatter bf = new BinaryFormatter();
		
		//복호화
		MemoryStream ms = new MemoryStream ( Decrypt ( serializedData, false, sKey ) );

		object loadTarget = bf.Deserialize(ms);
		
		return loadTarget;
	}
	
	public static byte[] Encrypt(byte[] buffer, bool isText, string sKey )
	{
		
		if( isText == false )
		{
			// With isText true the bytes are returned unchanged. DES needs an 8-byte key, so sKey
			// must be 8 ASCII characters or setting Key throws. The same bytes serve as key and
			// IV.
			byte[] vKeys = System.Text.Encoding.ASCII.GetBytes( sKey );
			
			using(DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			{
				des.Key = vKeys;
				des.IV = vKeys;
				using(MemoryStream ms = new MemoryStream())
				{
					//암호화
					using(CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
					{
						cs.Write(buffer, 0, buffer.Length);
						cs.FlushFinalBlock();
					}

					buffer = ms.ToArray();
				}
			}
		}
		
		return buffer;
	}
	
	public static byte[] Decrypt(byte[] buffer, bool isText, string sKey)
	{
		byte[] ret = buffer;
		if( isText == false )
		{
			byte[] vKeys = System.Text.Encoding.ASCII.GetBytes( sKey );
			using(DESCryptoServiceProvider des = new DESCryptoServiceProvider())
			{
				des.Key = vKeys;
				des.IV = vKeys;
				
				using(MemoryStream ms = new MemoryStream())
				{
					using(CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
					{
						cs.Write( buffer, 0, buffer.Length);
						cs.FlushFinalBlock();
					}
					
					ret = ms.GetBuffer();
				}
			}
		}
		
		return ret;
	}
	#endregion

	public static void Destroy( GameObject go )
	{
		// GameObject.Destroy only takes effect at the end of the frame, so deactivating and
		// unparenting first makes the object vanish and leave its parent at once.
		go.SetActive( false );
		go.transform.parent = null;
		GameObject.Destroy( go );
	}
	
	public static string CutBomUTF8(byte[] data)
	{
		System.Net.WebClient wcTemp = new System.Net.WebClient();
		wcTemp.Encoding = System.Text.Encoding.UTF8;
		byte[] bomBuf = wcTemp.Encoding.GetPreamble();
		// Skips as many leading bytes as the UTF-8 preamble has (three), so the data is expected
		// to start with a byte order mark.
		return System.Text.Encoding.UTF8.GetString(data, bomBuf.Length, data.Length - bomBuf.Length);
	}

	public static void	RemoveAllChild( Transform trans )
	{
		// Each child is unparented before the deferred Destroy so childCount drops right away;
		// otherwise the loop would never end.
		while( 0 < trans.childCount )
		{
			Transform child = trans.GetChild(0);
			child.parent = null;
			child.gameObject.SetActive( false );
			GameObject.Destroy( child.gameObject );
		}
	}
	


	/// <summary>
	/// req : yyyy-mm-dd hh:nn:ss -> yyyymmddhhnnss, 구분자는 아무거나. 영문자만 체크.
	/// </summary>
	public static string GetTimeString( string req )
	{
		string ret = string.Empty;
		
		// Parts are appended in a fixed order regardless of their order in req; mm means month and
		// nn means minute. Example: "hh:nn" at 9:05 gives "0905".
		System.DateTime date_now = System.DateTime.UtcNow.ToLocalTime ();
		
		if( req.Contains( "yyyy" ) == true )
		{
			ret += string.Format( "{0:0000}", date_now.Year );
		}
		if( req.Contains( "mm" ) == true )
		{
			ret += string.Format( "{0:00}", date_now.Month );
		}
		if( req.Contains( "dd" ) == true )
		{
			ret += string.Format( "{0:00}", date_now.Day );
		}
		if( req.Contains( "hh" ) == true )
		{
			ret += string.Format( "{0:00}", date_now.Hour );
		}
		if( req.Contains( "nn" ) == true )
		{
			ret += string.Format( "{0:00}", date_now.Minute );
		}
		if( req.Contains( "ss" ) == true )
		{
			ret += string.Format( "{0:00}", date_now.Second );
		}

		return ret;
	}
// ------- END public static string GetTimeString( string req )

	private static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
	public static System.DateTime UnixTimeStampToDateTime(long unixTimeStamp)
	{
		// Takes milliseconds since the Unix epoch and returns local time.
		return UnixEpoch.AddMilliseconds(unixTimeStamp).ToLocalTime();
	}

	public static long GetRawTimestamp( System.DateTime date )
	{
		// ToUniversalTime treats unspecified dates as local. The result is whole milliseconds
		// since the Unix epoch, the inverse of UnixTimeStampToDateTime.
		date = date.ToUniversalTime();
		return (date.Ticks - new System.DateTime(1970, 1, 1).Ticks) / System.TimeSpan.TicksPerMillisecond;
	}
	
	public static void NeverDontSleep()
	{
		// -1 is SleepTimeout.NeverSleep.
		Screen.sleepTimeout = -1;
	}

	/// <summary>
	/// Finds the object from child.
	/// </summary>
	/// <returns>The name of the object from child.</returns>
	/// <param name="target">Target.</param>
	/// <param name="name">Name.</param>
	public static T FindObjectFromChild<T> (GameObject target, string name) where T : UnityEngine.Object
	{
		// The name match ignores case and covers inactive objects and the target itself. The first
		// match in GetComponentsInChildren order wins, or null if none.
		string tName = name.ToLower ();
		T[] trans = target.GetComponentsInChildren<T> (true);
		foreach (T tfm in trans)
		{
			if (tfm.name.ToLower () == tName)
			{
				return tfm;
			}
		}

		
		return null;
	}
}
