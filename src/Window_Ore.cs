using UnityEngine;

/// <summary>
/// The ore window: a research tab and a combine tab (one shown at a time; research first) and the
/// ore popup that UIOreCube opens through _oreSelect.
/// </summary>
public class Window_Ore : BaseWindow
{
	public Tab_OreResearch _tabOreResearch;
	public Tab_OreCombine _tabOreCombine;
	public UIOreSelect _oreSelect;

	public override void OnWindow()
	{
		base.OnWindow();

		ShowResearch();
	}

	public override void OnClose()
	{
		_tabOreCombine.OnClose();
		_tabOreResearch.OnClose();

		base.OnClose();
	}

	// tab buttons
	public void ShowResearch()
	{
		_tabOreCombine.OnClose();
		_tabOreResearch.OnWindow();
	}

	public void ShowCombine()
	{
		_tabOreResearch.OnClose();
		_tabOreCombine.OnWindow();
	}
}
