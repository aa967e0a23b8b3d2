/// <summary>
/// The game's keyed constants (start items, costs, limits, timers, urls, content switches): rows of the
/// table "06. Xml/StringData" by key, value in the column "Data" (XmlBaseDoc format), read through
/// XmlManager under the name "StringData" (loaded on first use).
/// </summary>
public class StringData : Singleton<StringData>
{
	public const string Table = "StringData";
	public const string Path = "06. Xml/StringData";

	protected XmlBaseDoc Doc { get { return Singleton<XmlManager>.Instance.GetXml(Table, Path); } }

	public string GetData(string key)
	{
		XmlBaseDoc doc = Doc;
		return doc == null ? string.Empty : doc.GetString(key, "Data");
	}

	public int GetInt(string key)
	{
		XmlBaseDoc doc = Doc;
		return doc == null ? 0 : doc.GetInt(key, "Data");
	}
}
