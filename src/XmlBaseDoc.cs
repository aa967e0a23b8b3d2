using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// A data table read from XML: rows by id, each with named columns.
///
/// Format (every game table, xml_IntroSetup, the SlXmlMgr text tables and StringData):
///   &lt;Table&gt;
///     &lt;Row ID="1000003" SpriteName="pickaxe" Max="5"/&gt;
///     &lt;Row ID="playwork" Data="stage"/&gt;
///     &lt;Row ID="10573"&gt;&lt;msgEn_string&gt;Quit the game?&lt;/msgEn_string&gt;&lt;/Row&gt;
///   &lt;/Table&gt;
/// Each element under the root is a row; its ID attribute is the row id, every other attribute and every
/// child element (its inner text) is a column. The root and row element names are free. Rows keep file order.
/// A missing row or column reads as "" (GetString) or 0 (GetInt, GetFloat).
/// </summary>
public class XmlBaseDoc
{
	protected List<string> _ids = new List<string>();
	protected Dictionary<string, Dictionary<string, string>> _rows = new Dictionary<string, Dictionary<string, string>>();

	public int Count { get { return _ids.Count; } }

	/// <summary>Loads the table asset at path (e.g. "06. Xml/Item") through the ResourceLoader.</summary>
	public void LoadXml(string path, bool showMsg = false)
	{
		TextAsset asset = Singleton<ResourceLoader>.Instance.GetAsset<TextAsset>(path, showMsg);
		if (asset == null)
		{
			Debug.LogWarning("XmlBaseDoc: no table " + path);
			return;
		}
		LoadXmlFromText(asset.text);
	}

	public void LoadXmlFromText(string text)
	{
		_ids.Clear();
		_rows.Clear();

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			XmlElement row = node as XmlElement;
			if (row == null || !row.HasAttribute("ID"))
				continue;

			Dictionary<string, string> columns = new Dictionary<string, string>();
			foreach (XmlAttribute attr in row.Attributes)
				columns[attr.Name] = attr.Value;
			foreach (XmlNode child in row.ChildNodes)
			{
				if (child is XmlElement)
					columns[child.Name] = child.InnerText;
			}

			string id = row.GetAttribute("ID");
			if (!_rows.ContainsKey(id))
				_ids.Add(id);
			_rows[id] = columns;
		}
	}

	public virtual string GetString(object id, string column)
	{
		Dictionary<string, string> columns;
		string value;
		if (_rows.TryGetValue(id.ToString(), out columns) && columns.TryGetValue(column, out value))
			return value;
		return string.Empty;
	}

	public int GetInt(object id, string column)
	{
		string s = GetString(id, column).Trim();
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			return (int)d;
		return 0;
	}

	public float GetFloat(object id, string column)
	{
		float f;
		float.TryParse(GetString(id, column).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f);
		return f;
	}

	/// <summary>Row ids in file order.</summary>
	public string[] GetIDString()
	{
		return _ids.ToArray();
	}

	/// <summary>The numeric row ids in file order.</summary>
	public int[] GetIDInt()
	{
		List<int> ids = new List<int>();
		foreach (string id in _ids)
		{
			int i;
			if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				ids.Add(i);
		}
		return ids.ToArray();
	}
}
