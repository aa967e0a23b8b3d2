using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of the web clients: one kept object per client, each request a form POST to
/// NetConfig.ServerUrl + path, the reply text handed to the callback. A failed request asks to
/// retry (OK) or quit (cancel), so a caller always gets a reply it can parse.
/// </summary>
public class SlWebBase<T> : MonoBehaviour where T : SlWebBase<T>
{
	protected static T _inst;
	public static T Inst
	{
		get
		{
			if(_inst == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_inst = go.AddComponent<T>();
			}
			return _inst;
		}
	}

	public static string GetUrl(string path)
	{
		string url = NetConfig.ServerUrl;
		return url.EndsWith("/") ? url + path : url + "/" + path;
	}

	protected void Request(string path, WWWForm form, System.Action<string> callback)
	{
		StartCoroutine(Post(path, form, callback));
	}

	protected IEnumerator Post(string path, WWWForm form, System.Action<string> callback)
	{
		WWW www = new WWW(GetUrl(path), form);
		yield return www;

		if(!string.IsNullOrEmpty(www.error))
		{
			RenviliaLog.LogE(path + " : " + www.error);
			Popup_MessageBox pop = Popup_MessageBox.Create("ERROR - " + www.error, "UIErrorSnd", string.Empty, "Alram");
			pop.OnOK = () => Request(path, form, callback);
			pop.OnCancel = Application.Quit;
			yield break;
		}

		if(callback != null)
			callback(www.text);
	}

	/// <summary>JSON text of one value: strings quoted, numbers and bools as they are, objects by JsonUtility.</summary>
	public static string ToJsonValue(object o)
	{
		if(o == null)
			return "null";
		if(o is string)
			return Quote((string)o);
		if(o is bool)
			return (bool)o ? "true" : "false";
		if(o is System.Enum)
			return System.Convert.ToInt64(o).ToString(CultureInfo.InvariantCulture);
		if(o.GetType().IsPrimitive || o is decimal)
			return System.Convert.ToString(o, CultureInfo.InvariantCulture);
		return JsonUtility.ToJson(o);
	}

	public static string ToJsonArray<TItem>(TItem[] items)
	{
		StringBuilder sb = new StringBuilder("[");
		for(int i = 0; items != null && i < items.Length; ++i)
		{
			if(i > 0)
				sb.Append(',');
			sb.Append(ToJsonValue(items[i]));
		}
		return sb.Append(']').ToString();
	}

	protected static string Quote(string s)
	{
		StringBuilder sb = new StringBuilder("\"");
		foreach(char c in s)
		{
			switch(c)
			{
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if(c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
				break;
			}
		}
		return sb.Append('"').ToString();
	}
}
