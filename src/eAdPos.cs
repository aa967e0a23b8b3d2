// Where AdsMgr shows the banner.
public enum eAdPos
{
	Top,
	Bottom,
}
