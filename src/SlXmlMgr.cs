using System.Collections.Generic;

/// <summary>
/// The text tables (XmlBaseDoc format) that SlLoadXml adds by name. UI texts are rows of the "UIText"
/// table by text id, one column per language: "msg" + Langshort + "_string" (e.g. msgEn_string), the
/// same columns as the "ErrorMessage" table. A missing text reads as its id.
/// </summary>
public class SlXmlMgr : Singleton<SlXmlMgr>
{
	public const string UITextTable = "UIText";

	protected Dictionary<string, XmlBaseDoc> _tables = new Dictionary<string, XmlBaseDoc>();

	/// <summary>Language code of the text columns.</summary>
	public string Langshort = "En";

	public void AddTable(string name, string text)
	{
		XmlBaseDoc doc = new XmlBaseDoc();
		doc.LoadXmlFromText(text);
		_tables[name] = doc;
	}

	public string GetString(string table, string column, int id)
	{
		XmlBaseDoc doc;
		return _tables.TryGetValue(table, out doc) ? doc.GetString(id, column) : string.Empty;
	}

	public string GetUIText(int id)
	{
		string text = GetString(UITextTable, "msg" + Langshort + "_string", id);
		return text.Length == 0 ? id.ToString() : text;
	}
}
