/*
 * Tutorial popup that, when opened, activates the child matching its tutorial number. On close it
 * passes that number to a one-shot callback and destroys itself. The static helpers read a
 * tutorial number from XML and return it only if the user has not reached it yet.
 */
using UnityEngine;

public class Popup_Tutorial : BasePopup
{
    [System.Serializable] 
    public class TutorialIndex
    {
        public int _index;
        public GameObject _go;
    }

    protected int _tutorial = 0;
	public TutorialIndex[] _tutorialIndexes = new TutorialIndex[0];
    
    public Static.functionParam1 callBack { get; set; }

    public int Tutorial
    {
        // Setting the number opens the window right away; the property has no getter.
        set
        {
            _tutorial = value;
            OnWindow();
        }
    }

    public override void OnWindow()
    {
        base.OnWindow();

		// Only the first entry whose index matches is activated; the others are left as they are.
		foreach (TutorialIndex tutorialIndex in _tutorialIndexes)
		{
			if(_tutorial == tutorialIndex._index)
			{
				tutorialIndex._go.SetActive(true);
				break;
			}
		}
    }

    public override void OnClose()
    {
        if (null != callBack)
        {
            // The callback is cleared before it is invoked, so a call to OnClose from inside it
            // does not run it twice.
            Static.functionParam1 temp = callBack;
            callBack = null;

            temp(_tutorial);
        }

        base.OnClose();

        Destroy(gameObject);
    }

    /// <summary>
    /// Returns 0 for stage 0, for a stage with no tutorial in the XML, or when user.tutorial is
    /// already at or past it; for example tutorial 3 returns 0 if user.tutorial is 3 and returns 3
    /// if it is 2.
    /// </summary>
    public static int GetTutorial(long stageID)
    {
        if (0 == stageID)
            return 0;

        XmlBaseDoc xml = new XmlBaseDoc();
        // The XML is loaded again on every call, not cached.
        xml.LoadXml("06. Xml/Tutorial", true);
        int tutorial = xml.GetInt(stageID, "Tutorial");

        if (0 == tutorial)
            return 0;

        User user = Singleton<UserInfoManager>.Instance.MyUser;

        if (tutorial <= user.tutorial)
            return 0;

		return tutorial;
    }

	/// <summary>
	/// Same rule as GetTutorial, but it uses the TutorialSystem XML and is compared with
	/// user.mainTutorial.
	/// </summary>
	public static int GetMainTutorial(int index)
	{
		if (0 == index)
			return 0;

        XmlBaseDoc xml = new XmlBaseDoc();
        xml.LoadXml("06. Xml/TutorialSystem", true);
        int tutorial = xml.GetInt(index, "Tutorial");

		if (0 == tutorial)
            return 0;

		User user = Singleton<UserInfoManager>.Instance.MyUser;

		if (tutorial <= user.mainTutorial)
            return 0;

        return tutorial;
	}
}
