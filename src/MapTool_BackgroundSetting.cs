/// <summary>
/// Popup that previews and picks a stage background from `_backgroundPaths`. OnWindow finds the
/// stage's current background in that list and previews it; an empty background is first set to the
/// first entry. Prev and Next move `_index` with wraparound, and LoadBackground replaces the
/// preview child under `_objPreview`. Complete writes the chosen path to the stage and has
/// StageManager load it. OnClose removes the preview and shows the map tool body again.
/// </summary>
public class MapTool_BackgroundSetting : BasePopup
{
	public UnityEngine.GameObject _objPreview;
	public string[] _backgroundPaths = new string[0];

	protected int _index;

	public override void OnWindow()
	{
		base.OnWindow();

		// Stays 0 when the stage's background is not in the list, so an unknown path previews the
		// first entry.
		_index = 0;

		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		// 초기화
		if(string.IsNullOrEmpty(stage.Background) == true)
		{
			// Needs at least one entry in `_backgroundPaths`.
			stage.Background = _backgroundPaths[0];
		}

		for(int i=0; i < _backgroundPaths.Length; ++i)
		{
			if(_backgroundPaths[i] == stage.Background)
			{
				_index = i;
				break;
			}
		}

		LoadBackground(_index);
	}

	public override void OnClose()
	{
		Clear();

		InstanceAvatar.Get<RenviliaDof>().OnDof();

		var mtInfo = InstanceAvatar.Get<MapTool_Info>();
		mtInfo.ShowBody();

		base.OnClose();
	}

	/// <summary>
	/// Shows the body and closes through the base class without clearing the preview or turning
	/// depth of field back on, unlike OnClose.
	/// </summary>
	protected void Hide()
	{
		var mtInfo = InstanceAvatar.Get<MapTool_Info>();
		mtInfo.ShowBody();

		base.OnClose();
	}

	public void Complete()
	{
		SelectBackground();

		// 저장 완료
		Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16301), string.Empty, string.Empty, "Alram");

		InstanceAvatar.Get<RenviliaDof>().OnDof();
	}

	public void Prev()
	{
		--_index;

		// 첫 인덱스
		if(0 > _index)
		{
			// 마지막 인덱스
			_index = _backgroundPaths.Length - 1;
		}

		LoadBackground(_index);
	}

	public void Next()
	{
		++_index;
		// The modulo wraps past the end: with 4 paths, index 3 becomes 4 % 4 = 0.
		_index %= _backgroundPaths.Length;

		LoadBackground(_index);
	}

	public void SelectBackground()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		stage.Background = _backgroundPaths[_index];
		Help.Log("SelectBackground : " + stage.Background + " " + _index);

		var stageMgr = InstanceAvatar.Get<StageManager>();
		stageMgr.LoadStageBackground(stage.Background);
	}

	protected void LoadBackground(int index)
	{
		// 클리어
		Clear();

		// 배경 Attach
		var bgPref = Singleton<ResourceLoader>.Instance.GetPrefab(_backgroundPaths[index]);
		Help.SetParent(bgPref.transform, _objPreview.transform, Help.eSetAttachType.RESTORE);
	}

	protected void Clear()
	{
		// Only the first child is destroyed, so the preview is expected to hold one background at
		// a time.
		if(0 < _objPreview.transform.childCount)
		{
			UnityEngine.Object.Destroy(_objPreview.transform.GetChild(0).gameObject);
		}
	}
}
