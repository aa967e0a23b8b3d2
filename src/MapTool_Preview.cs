/// <summary>
/// Popup that hides `_goBody` and shows `_goPreview` while open. When `_onDof` is set, it turns
/// depth of field off on open and back on at close.
/// </summary>
public class MapTool_Preview : BasePopup
{
	public UnityEngine.GameObject _goBody;
	public UnityEngine.GameObject _goPreview;
	public bool _onDof = true;

	public override void OnWindow()
	{
		base.OnWindow();

		ShowPreview();
	}

	public override void OnClose()
	{
		ClosePreview();

		base.OnClose();
	}

	public void ShowPreview()
	{
		_goBody.SetActive(false);
		_goPreview.SetActive(true);

		if(_onDof == true)
		{
			InstanceAvatar.Get<RenviliaDof>().OffDof();
		}
	}

	public void ClosePreview()
	{
		if(_onDof == true)
		{
			InstanceAvatar.Get<RenviliaDof>().OnDof();
		}
		// HidePreview swaps the objects back without touching depth of field.
		HidePreview();
	}

	protected void HidePreview()
	{
		_goBody.SetActive(true);
		_goPreview.SetActive(false);
	}
}
