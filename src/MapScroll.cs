/*
 * Scrolls the map view to episodes and stages and tracks which episode sectors are visible.
 * SelectEpisodePosition shows a sector found through MapSectorManager, scrolls to the stage and
 * shows friends for the tracked episodes. Sectors report visibility through SetCurrShowEpisode.
 * SetChildEpisode places a sector using coordinates from the XML.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class MapScroll : MonoBehaviour {
	
	private static MapScroll _inst = null;

	//-- 임시
	public static MapScroll Instance{ 
		// Refetched on each access: InstanceAvatar first, then a scene search; returns null if
		// neither finds one.
		get{
			_inst = InstanceAvatar.Get<MapScroll>();
			if(_inst == null)
				_inst = FindObjectOfType<MapScroll>();
			return _inst;
		}
	}
	
	protected Static.function func;
	
	public UIPanel _uiPanel;
	public UIScrollView _uiScrollView;
	public GameObject _goUserSlot;

	protected List<int> _currShowEpisodes = new List<int>();
	
	void Awake()
	{
		_inst = this;
		InstanceAvatar.Add(this);
		func = EmptyFunc;
	}
	
	void OnDestroy()
	{
		_inst = null;
		InstanceAvatar.Remove<MapScroll>();
	}
	
	void Update()
	{
		if(func != null)
		{
			func();
		}
	}
	
	protected void EmptyFunc()
	{
	}
	
	public void SetAutoPosition()
	{
		SelectEpisodePosition(Singleton<UserInfoManager>.Instance.MyUser.Episode, Singleton<UserInfoManager>.Instance.MyUser.LastStage);
	}
	
	public void SelectEpisodePosition(int episode, long stage)
	{
		MapSector mateSector = InstanceAvatar.Get<MapSectorManager>().GetMapSector(episode);
		if(mateSector == null)
			return;

		StageObject mateSO = mateSector.GetStageObjects(stage);
		
		if(mateSO != null)
		{
			mateSector.ShowEpisode(true);
			MapSectorManager.Instance.SetState();
			SetPosition(mateSO.transform.position);
			ShowFriend();
		}
	}
	
	protected float _moveElapsedTime = 0.0f;
	public float _moveScrollSpeed = 1.0f;
	protected Vector3 _startPos;
	protected Vector3 _endPos;
	
	/// <summary>
	/// _moveScrollSpeed acts as a duration in seconds: with 1.0, the view is a quarter of the way
	/// after 0.25 s. Once the elapsed time reaches it, the time is clamped so the last frame lands
	/// on _endPos, sector state is refreshed once and func returns to EmptyFunc.
	/// </summary>
	protected void MoveScroll()
	{
		_moveElapsedTime += Time.deltaTime;
		
		if(_moveScrollSpeed <= _moveElapsedTime)
		{
			_moveElapsedTime = _moveScrollSpeed;
			
			// 여기서 한번 보낸다.
			
			MapSectorManager.Instance.SetState();
			
			func = EmptyFunc;
		}
		
		SetPosition(Vector3.Lerp(_startPos, _endPos, _moveElapsedTime / _moveScrollSpeed));
	}
	
	/// <summary>
	/// Only the negated world y is used: a stage at y = 120 moves the view to (0, -120, 0), which
	/// is then clamped inside the bounds.
	/// </summary>
	public void SetPosition(Vector3 wPos)  // world Position 
	{
		wPos.x = 0f;  // 20151202
		wPos.y = -wPos.y;
		wPos.z = 0;
		_uiScrollView.MoveAbsolute(wPos);
		_uiScrollView.RestrictWithinBounds(true);
	}

	public void ShowFriend()
	{
		foreach(int episodeID in _currShowEpisodes)
		{
			MapSector ms = MapSectorManager.Instance.GetMapSector(episodeID);
			if(ms != null)
				ms.ShowFriend();
		}
	}

	/// <summary>
	/// Keeps the list free of duplicates; hiding an untracked episode does nothing.
	/// </summary>
	public void SetCurrShowEpisode(int episodeID, bool show)
	{
		if(show)
		{
			if(!HasShowEpisode(episodeID))
				_currShowEpisodes.Add(episodeID);
		}
		else
		{
			_currShowEpisodes.Remove(episodeID);
		}
	}

	public bool HasShowEpisode(int episodeID)
	{
		return _currShowEpisodes.Contains(episodeID);
	}

	/// <summary>
	/// Returns the tracked episode whose sector has the smallest FromCenter, with ties keeping the
	/// earlier one. Returns 0 if no tracked episode resolves to a sector.
	/// </summary>
	public int CurrShowEpisode()
	{
		int re = 0;
		float fromcenter = float.MaxValue;

		foreach(int episodeID in _currShowEpisodes)
		{
			MapSector ms = MapSectorManager.Instance.GetMapSector(episodeID);
			if(ms != null)
			{
				float fc = ms.FromCenter();
				if(fromcenter > fc)
				{
					fromcenter = fc;
					re = episodeID;
				}
			}
		}

		return re;
	}
	
	public GameObject _episodeParent;
	
	public float _moveBoundY = 30f;
	
	
	/// <summary>
	/// Episodes past TotalBaseEpisodeCount are shifted up by whole TotalLength units. With a total
	/// of 100, episodes 101 and 150 shift by 1; 200 also shifts by 1 because the -1 corrects exact
	/// multiples, and 201 shifts by 2. The "ep" entry must hold three comma-separated numbers.
	/// </summary>
	public void SetChildEpisode(MapSector episode)
	{
		XmlBaseDoc doc = MapSectorManager.Instance.Xml;
		Vector3 pos = episode.transform.localPosition;
		int episodeID = episode._sectorID;
		
		int total = doc.GetInt("TotalBaseEpisodeCount", "Data");
		float move = 0.0f;
		if(total < episodeID)
		{
			int isHundred = episodeID % total == 0 ? -1 : 0;
			move = (int)(episodeID / total + isHundred) * doc.GetFloat("TotalLength", "Data");
		}
		
		episodeID = MapSectorManager.Instance.GetEpisodeBaseID(episodeID);
		
		string[] cn = doc.GetString("ep" + episodeID, "Data").Split(new char[]{','});
		
		pos.x = float.Parse(cn[0], CultureInfo.InvariantCulture);
		pos.y = float.Parse(cn[1], CultureInfo.InvariantCulture) + move;
		pos.z = float.Parse(cn[2], CultureInfo.InvariantCulture);
		
		episode.transform.localPosition = pos;
		Help.SetParent(episode.transform, _episodeParent.transform, Help.eSetAttachType.RESTORE_ALL);
	}
	
	/// <summary>
	/// Same placement as the MapSector overload, for a plain GameObject whose episode ID is passed
	/// in.
	/// </summary>
	public void SetChildEpisode(int episodeID, GameObject go)
	{
		XmlBaseDoc doc = MapSectorManager.Instance.Xml;
		Vector3 pos = go.transform.localPosition;
		
		int total = doc.GetInt("TotalBaseEpisodeCount", "Data");
		float move = 0.0f;
		if(total < episodeID)
		{
			int isHundred = episodeID % total == 0 ? -1 : 0;
			move = (int)(episodeID / total + isHundred) * doc.GetFloat("TotalLength", "Data");
		}
		
		episodeID = MapSectorManager.Instance.GetEpisodeBaseID(episodeID);
		
		string[] cn = doc.GetString("ep" + episodeID, "Data").Split(new char[]{','});
		
		pos.x = float.Parse(cn[0], CultureInfo.InvariantCulture);
		pos.y = float.Parse(cn[1], CultureInfo.InvariantCulture) + move;
		pos.z = float.Parse(cn[2], CultureInfo.InvariantCulture);
		
		go.transform.localPosition = pos;
		Help.SetParent(go.transform, _episodeParent.transform, Help.eSetAttachType.RESTORE_ALL);
	}
}
