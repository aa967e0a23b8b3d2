/// <summary>
/// The Item table ("06. Xml/Item"). Item names have a column per language ("Name" + SlXmlMgr.Langshort,
/// e.g. NameEn); a language without its own column reads the plain "Name" column.
/// </summary>
public class XmlItem : XmlBaseDoc
{
	public override string GetString(object id, string column)
	{
		string value = base.GetString(id, column);
		if (value.Length == 0 && column != "Name" && column.StartsWith("Name"))
			return base.GetString(id, "Name");
		return value;
	}
}
