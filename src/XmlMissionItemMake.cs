/// <summary>
/// The mission item-make table ("06. Xml/MissionItemMake": rows by item index with LineSprite and
/// ItemSprite), loaded when made.
/// </summary>
public class XmlMissionItemMake : XmlBaseDoc
{
	public const string Path = "06. Xml/MissionItemMake";

	public XmlMissionItemMake()
	{
		LoadXml(Path);
	}
}
