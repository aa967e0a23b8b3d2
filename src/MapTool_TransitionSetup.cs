/// <summary>
/// Popup that selects block 1044 in MapTool_BlockSetting when it opens. It collects the string data
/// of its checked toggles, and MapTool_BlockSetting copies Transition into each 1044 block it
/// installs.
/// </summary>
public class MapTool_TransitionSetup : BasePopup
{
	public int _blockIndex = 1044;
	public UIToggle[] _uiToggles = new UIToggle[0];

	protected System.Collections.Generic.List<string> _transitionLIST = new System.Collections.Generic.List<string>();

	public string[] Transition
	{
		get
		{
			return _transitionLIST.ToArray();
		}
	}

	public static MapTool_TransitionSetup Instance
	{
		get
		{
			return InstanceAvatar.Get<MapTool_TransitionSetup>();
		}
	}

	public override void OnWindow()
	{
		base.OnWindow();

		var blockSetting = InstanceAvatar.Get<MapTool_BlockSetting>();
		blockSetting.SelectBlock(_blockIndex);
	}

	public void SelectTransition()
	{
		// Rebuilt from scratch on each call, in toggle order; with no toggle checked, Transition
		// is empty.
		_transitionLIST.Clear();

		foreach(var toggle in _uiToggles)
		{
			if(toggle.value == false) { continue; }

			_transitionLIST.Add(toggle.GetComponent<UIData>()._str_data);
		}
	}

	protected override void OnDestroy()
	{
		// Skips the window bookkeeping while the application is quitting.
		if(MonoInstanceObject.ApplicationIsQuitting == true)
		{
			return;
		}

		// remove popup from array
		RemoveWindow();
	}
}
