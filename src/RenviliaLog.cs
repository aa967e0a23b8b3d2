/*
 * Tamper-evident action log. Each entry is a line of semicolon-separated fields starting with the
 * local time in ticks, appended to game.log under the persistent data path. The first 8 bytes of
 * the MD5 of that line are appended to game.hix. GetLog reads both files back, pairs line i with
 * hash i, and flags any line whose hash no longer matches. The static Log, LogW and LogE methods
 * are separate console wrappers gated by ShowLog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public class RenviliaLog : MonoSingleton<RenviliaLog> {
	protected readonly string logFileName = "game.log";
	protected readonly string hashFileName = "game.hix";

	protected readonly char div = ';';
	protected readonly char slash = '/';
	protected SortedDictionary<string, LogAction> _logHistory = new SortedDictionary<string, LogAction>();
	private static bool _showLog = true;

	public static bool ShowLog{
		get{return _showLog;}
		set{_showLog = value;}
	}

	void Awake () {
	}
	void Update () {
	}

	/// <summary>
	/// Each argument is converted with ToString and joined after the timestamp, so Log("buy", 3)
	/// writes ticks;buy;3.
	/// </summary>
	public void Log(params object[] objs){
		string log = DateTime.Now.Ticks.ToString();
		int len =  objs != null ? objs.Length : 0;
		for( int i=0 ; i<len ; i++ ){
			log = log + div + objs[i].ToString();
		}
		WriteLog( log );
	}

	public void LogCompare( string action , string id , string lValue , string rValue ){
		Log( action , id , lValue , rValue );
	}

	protected void AddHistoryLog( string action , string id , string lValue , string rValue ){
		// History is grouped per action, and adding an ID again overwrites its stored pair.
		if( !_logHistory.ContainsKey(action) ) _logHistory.Add( action , new LogAction() );
		_logHistory[action].Add( id , lValue , rValue  );
	}
	
	protected void WriteLog( string log ){
		MD5 md5 = MD5.Create();
		// The hash covers the line without its newline, matching how GetLog recomputes it after
		// splitting.
		long hash = BitConverter.ToInt64( md5.ComputeHash( Encoding.Unicode.GetBytes(log) ) , 0 );
		string file = GetPath(logFileName);
		File.AppendAllText( file , log + "\n" );
		SaveHash( hash );
	}
	
	public string GetPath( string fileName ){
		string path = string.Empty;
		
		path = Application.persistentDataPath + "/" + fileName;
		return path;
	}
	
	public stLog[] GetLog(){
		List<stLog> list = new List<stLog>();
		string prefsData = LoadLog();
		if( !string.IsNullOrEmpty( prefsData ) ){
			string[] sarr = prefsData.Split('\n');
			long[] harr = LoadHash();
			// The log file ends in a newline, so splitting leaves a trailing empty entry. A
			// consistent pair therefore has exactly one more line than hashes; otherwise no
			// entries are returned.
			if( sarr.Length == harr.Length+1 ){
				MD5 md5 = MD5.Create();
				prefsData = string.Empty;
				for( int i=0 ; i<sarr.Length ; i++ ){
					string s = sarr[i];
					if( !string.IsNullOrEmpty( s ) ){
						long hash = BitConverter.ToInt64( md5.ComputeHash( Encoding.Unicode.GetBytes(s) ) , 0 );
						// A mismatched line gets "/!" appended to its comment field.
						bool edited = hash != harr[i];
						string[] ss = s.Split(div);
						stLog l = new stLog();
						// Field 0 is the tick count, field 1 the action and field 2 the comment;
						// any further fields are ignored.
						l.logDt = Help.GetRawTimestamp( new DateTime(long.Parse(ss[0])) );
						l.action = ss[1];
						l.comment = ss[2] + ( edited ? slash + "!" : string.Empty );
						list.Add(l);
					}
				}
			}else{
				prefsData += "000,Invalid hash count";
			}
		}
		return list.ToArray();
	}
	
	public string LoadLog(){
		string path = GetPath(logFileName);
		if( File.Exists( path ) ) return File.ReadAllText( path );
		return string.Empty;
	}
	
	public long[] LoadHash()
	{
		List<long> list = new List<long>();
		int byteSize = sizeof(long);
		
		string path = GetPath(hashFileName);
		
		if( File.Exists( path ) )
		{
			byte[] data = File.ReadAllBytes( path );	
			int read = 0;
			// Every 8 bytes of the hash file form one Int64, read in the same byte order
			// BitConverter wrote it.
			while( read < data.Length )
			{
				long v = BitConverter.ToInt64( data , read );
				list.Add(v);
				read+=byteSize;
			}
		}
		return list.ToArray();
	}
	
	public void SaveHash( long hash )
	{
		byte[] data = BitConverter.GetBytes(hash);
		string path = GetPath(hashFileName);
		// FileMode.Append creates the file when it is missing and keeps the hashes in the same
		// order as the log lines.
		FileStream file = new FileStream( path , FileMode.Append );
		file.Write(data,0,data.Length);
		file.Close();
	}
	
	public void DeleteLog(){
		File.Delete( GetPath(logFileName) );
		File.Delete( GetPath(hashFileName) );
	}
	
#region Log
	public static void Log(object o){
		if( ShowLog ) Debug.Log(o.ToString());
	}
	public static void LogW(object o){
		if( ShowLog ) Debug.LogWarning(o.ToString());
	}
	public static void LogE(object o){
		if( ShowLog ) Debug.LogError(o.ToString());
	}
#endregion

	protected class LogData{
		protected string _lValue;
		protected string _rValue;
		public LogData(){}
		public void Set( string lValue , string rValue ){
			_lValue = lValue;
			_rValue = rValue;
		}
		public bool lValueCompare( string val ){
			return _lValue == val;
		}
		public bool rValueCompare( string val ){
			return _rValue == val;
		}
	}
	protected class LogAction{
		public string action;
		public Dictionary<string,LogData> _logDataIDLIST = new Dictionary<string,LogData>();
		public LogAction(){}
		public void Clear(){
			_logDataIDLIST.Clear();
		}
		public void Add( string dataID , string lValue , string rValue ){
			if( !_logDataIDLIST.ContainsKey(dataID) ) _logDataIDLIST.Add( dataID , new LogData() );
			_logDataIDLIST[dataID].Set(lValue,rValue);
		}
		public bool lValueCompare( string dataID , string val ){
			if( _logDataIDLIST.ContainsKey(dataID) ){
				return _logDataIDLIST[dataID].lValueCompare(val);
			}
			// An ID that was never recorded counts as a match.
			return true;
		}
		public bool rValueCompare( string dataID , string val ){
			if( _logDataIDLIST.ContainsKey(dataID) ){
				return _logDataIDLIST[dataID].rValueCompare(val);
			}
			return true;
		}
	}
}
