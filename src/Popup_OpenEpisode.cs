/*
 * Popup for unlocking the next episode through friend help, collected stars or paid diamonds. On
 * the first Update, UpdateOnce checks friend help, then stars, and shows the diamond option only
 * when neither is met; the delegate then becomes Empty. The open buttons call SendOpenEpisode.
 * RecvOpenEpisode scrolls the map to the unlocked sector, updates the user and clears the help
 * requests.
 */
using UnityEngine;
using System;

public class Popup_OpenEpisode : BasePopup
{
	/// <summary>
	/// Per-frame delegate run by Update: UpdateOnce after OnWindow, and Empty afterwards.
	/// </summary>
	protected Static.function		func;
	protected MapSector				_episode;
	
	protected bool					_conditionComplete = false;
	
	public UISprite[]				_uiSpriteFriendHelps;
	public UIToggle					_uiToggleFriendHelpComplete;
	public UIButton					_uiButtonOpenEpisode;
	
	public UILabel					_uiLabelStarCount;
	public UIToggle					_uiToggleStarComplete;
	
	public UILabel					_uiLabelOpenNeedDia;
	
	public GameObject				_goFriendHelp;
	public GameObject				_goStarDust;
	public GameObject				_goOpenDIa;
	
	protected int					_currStar;
	protected int					_needStar;
	protected int					_needDia;
	
	protected int					_needHelp = 3;
	
	public override void OnWindow()
	{	
		base.OnWindow();
		_needHelp = StringData.Instance.GetInt("NeedHelpEpisodeOpen");
		
		InstanceAvatar.Get<SoundManager>().PlayEffectSound("EpisodeOpen", 1.0f);
		int episode = UserInfoManager.Instance.MyUser.Episode;
		_episode = InstanceAvatar.Get<MapSectorManager>().GetMapSector(episode);
		
		func = UpdateOnce;
	}
	
	public override void OnClose()
	{
		base.OnClose();
		GameObject.Destroy(this.gameObject);
	}
	
	protected override void Update()
	{
		func();
	}
	
	protected void Empty()
	{
		
	}
	
	protected void UpdateOnce()
	{
		// The assignment keeps whichever condition passed; SetStarDust runs only when friend help
		// falls short.
		if(_conditionComplete = SetFriendHelp())
		{
			_goFriendHelp.SetActive(true);
			_goStarDust.SetActive(false);
			_goOpenDIa.SetActive(false);
			
			_uiButtonOpenEpisode.isEnabled = true;
		}
		else if(_conditionComplete = SetStarDust())
		{
			_goFriendHelp.SetActive(false);
			_goStarDust.SetActive(true);
			_goOpenDIa.SetActive(false);
			
			_uiButtonOpenEpisode.isEnabled = true;
		}
		else
		{
			_goFriendHelp.SetActive(true);
			_goStarDust.SetActive(true);
			_goOpenDIa.SetActive(true);
			
			SetOpenDia();
			
			_uiButtonOpenEpisode.isEnabled = false;
		}

		func = Empty;
	}
	
	public void OpenEpisode()
	{
		if(_conditionComplete == false) {
			return;
		}
		
		MCSendPacket.Instance.SendOpenEpisode(_episode._sectorID, 0, RecvOpenEpisode);
	}
	
	public void OpenDiaEpisode()
	{
		// _needDia is set only by SetOpenDia, so it stays 0 unless the diamond branch was shown.
		if(UserInfoManager.Instance.Cash < _needDia) {
			Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16608), "UIErrorSnd", "", "Alram");
			return;
		}
		
		MCSendPacket.Instance.SendOpenEpisode(_episode._sectorID, _needDia, RecvOpenEpisode);
	}

	/// <summary>
	/// 에피소드 초대 관련
	/// </summary>
	public void EpisodeInvite1()
	{
		// Each invite button stands for one help slot and does nothing once that slot is filled:
		// button 1 proceeds only with no helps yet, and button 3 with at most two.
		if(0 < UserInfoManager.Instance.MyUser._episodeHelps.Count) {
			return;
		}
		EpisodeInvite();
	}
	public void EpisodeInvite2()
	{
		if(1 < UserInfoManager.Instance.MyUser._episodeHelps.Count) {
			return;
		}
		EpisodeInvite();
	}
	public void EpisodeInvite3()
	{
		if(2 < UserInfoManager.Instance.MyUser._episodeHelps.Count) {
			return;
		}
		EpisodeInvite();
	}
	protected void EpisodeInvite()
	{
		UIMgr.Instance.OnEpisodeFriend();
		OnClose();
	}
	
	protected void RecvOpenEpisode(object o)
	{
		Recv_OpenEpisode recvData = o as Recv_OpenEpisode;
		
		User user = UserInfoManager.Instance.MyUser;
		
		// Looked up before user.Episode is overwritten, so this is the sector being unlocked, and
		// its lock is scrolled into view.
		MapSector mapSector = MapSectorManager.Instance.GetMapSector(user.Episode);
		MapScroll.Instance.SetPosition(mapSector._goLock.transform.position);
		
		user.Episode = recvData.nextEpisode;
		user.LastStage = recvData.stageID;
		UserInfoManager.Instance.Cash -= recvData.dia;
		
		mapSector.CloseLock();
		
		MapSector nextMapSector = MapSectorManager.Instance.GetMapSector(recvData.nextEpisode);
		if(nextMapSector != null) {
			nextMapSector.OpenEpisode();
		}
		
		OnClose();
		GameObject.Destroy(this.gameObject);
		
		// Help and request records are cleared for the next episode, and then the user is saved
		// locally.
		user._sendedEpisodeReqUserLIST.Clear();
		user._currSendedEpisodeReqUserLIST.Clear();
		user._nextReqEpisodeTime = 0;
		user._episodeHelps.Clear();
		
		UserInfoManager.Instance.MyUser.SaveToLocal();
	}
	
	protected bool SetFriendHelp()
	{
		_uiToggleFriendHelpComplete.value = _needHelp <= UserInfoManager.Instance.MyUser._episodeHelps.Count;
		// helpCount is the lesser of _needHelp and the helps received: needing 3 with 2 helps
		// enables sprites 0 and 1 and leaves the toggle off.
		int helpCount = _needHelp <= UserInfoManager.Instance.MyUser._episodeHelps.Count ? _needHelp : UserInfoManager.Instance.MyUser._episodeHelps.Count;
		for(int i = 0 ; i < _uiSpriteFriendHelps.Length ; ++i) {
			_uiSpriteFriendHelps[i].enabled = i < helpCount;
			if(i < helpCount) {
				string userID = UserInfoManager.Instance.MyUser._episodeHelps[i];
				User user = UserInfoManager.Instance.GetUser(userID);
				// Helpers missing from the user cache keep their sprite enabled but get no photo
				// download.
				if(user != null)
				{
					FBUser fbUser = UserInfoManager.Instance.GetFBUser(user.BaseData.facebookId);

					FacebookPhotoDownload photo = NGUITools.FindInParents<FacebookPhotoDownload>(_uiSpriteFriendHelps[i].gameObject);
					photo.Download(user.BaseData.facebookId);
				}
			}
		}
		
		return _uiToggleFriendHelpComplete.value;
	}
	
	protected bool SetStarDust()
	{
		_currStar = UserInfoManager.Instance.TotalHaveStar();
		_needStar = _episode.GetNextEpisodeStar();
		
		_uiLabelStarCount.text = string.Format("{0}/{1}", _currStar, _needStar);
		// Example: 45 stars against 60 needed shows 45/60 and returns false.
		_uiToggleStarComplete.value = _needStar <= _currStar;
		
		return _uiToggleStarComplete.value;
	}
	
	protected void SetOpenDia()
	{
		_needDia = StringData.Instance.GetInt("OpenEpisodeNeedDia");
		_uiLabelOpenNeedDia.text = string.Format("X {0}", _needDia);
	}
}
