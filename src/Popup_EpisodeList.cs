/*
 * Lists one slot per episode the player has, numbered from 1. The list is rebuilt only on the
 * first opening or when the current episode has changed since the last build.
 */
using UnityEngine;


public class Popup_EpisodeList : BasePopup
{
	protected int		_currEpisode = 0;
	protected bool		_isInited = false;

	public UIPanel		_uiPanel = null;
	public GameObject	_goSlotEpisode = null;
	public UIGrid		_uiGrid = null;
	public override void OnWindow()
	{
		base.OnWindow();

		// _currEpisode records MyUser.Episode at build time, while the slot count comes from
		// PrivateData.episode.
		if(_isInited == false || _currEpisode != Singleton<UserInfoManager>.Instance.MyUser.Episode)
		{
			Clear();

			int maxEpisodeCount = Singleton<UserInfoManager>.Instance.MyUser.PrivateData.episode;
			for(int i = 0; i < maxEpisodeCount; ++i)
			{
				GameObject goSlot = Instantiate(_goSlotEpisode) as GameObject;
				goSlot.GetComponent<UIEpisodeSlot>().Set(i + 1);
				// Zero-padded index names; index 7 becomes "00007".
				goSlot.name = string.Format("{0:00000}", i);
				Help.SetParent(goSlot.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
			}
			_uiGrid.Reposition();
			
			_isInited = true;

			_currEpisode = Singleton<UserInfoManager>.Instance.MyUser.Episode;
		}
		Help.ResetPanel(_uiPanel);
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	// Clear
	protected void Clear()
	{
		Help.RemoveAllChild(this._uiGrid.transform);
	}
}
