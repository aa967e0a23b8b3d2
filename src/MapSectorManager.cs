/*
 * Loads the episode map prefabs around the episode in view and places the camera and the field
 * adventurers. Episode ids beyond the number of base maps reuse base prefabs through
 * GetEpisodeBaseID. Start loads the current episode and its neighbours synchronously. Update waits
 * at least two frames, and for every asynchronous load, before moving the camera to the pending
 * stage. ChangeCurrShowEpisode loads neighbours asynchronously whenever MapScroll reports a new
 * episode. Loaded sectors are kept in _episodes by episode id, and adventurer views in
 * _fieldAdventurerLIST by slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSectorManager : MonoBehaviour
{
	private static MapSectorManager _inst;

	/// <summary>
	/// Falls back to a scene search when Awake has not yet set the field.
	/// </summary>
	public static MapSectorManager Instance
	{
		get
		{
			if (_inst == null)
			{
				_inst = FindObjectOfType<MapSectorManager>();
			}
			return _inst;
		}
	}

	protected XmlBaseDoc _xml;

	public XmlBaseDoc Xml
	{
		get
		{
			return _xml;
		}
	}

	/// <summary>
	/// The base id is appended as four digits, so base id 3 loads ".../map 0003".
	/// </summary>
	protected string _path = "05. Prefabs/01. Map/Episode/map ";
	/// <summary>
	/// Episode ids whose asynchronous load is still in flight. Update does not position the camera
	/// until this list is empty.
	/// </summary>
	protected List<int> _loadTargetEpisode = new List<int>();
	protected SortedList<int, MapSector> _episodes = new SortedList<int, MapSector>();
	protected Dictionary<int, UIFieldAdventurer> _fieldAdventurerLIST = new Dictionary<int, UIFieldAdventurer>();

	public SortedList<int, MapSector> Episodes
	{
		get
		{
			return _episodes;
		}
	}

	public bool AllShowMap { get; set; }

	void Awake()
	{
		_inst = this;
		InstanceAvatar.Add(this);
	}

	void Start()
	{
		int episodeID = Singleton<UserInfoManager>.Instance.MyUser.Episode;
		long stageID = Singleton<UserInfoManager>.Instance.MyUser.LastStage;
		// A nonzero PlayStageID overrides the last stage, and the episode is then derived from
		// that stage.
		if (0 != Singleton<GameInfo>.Instance.PlayStageID)
		{
			stageID = Singleton<GameInfo>.Instance.PlayStageID;
			episodeID = GetEpisodeID(stageID);
		}

		InitLoadEpisode(episodeID, true);
		CreateComingSoonMap();

		_currShowEpisode = episodeID;
		// The camera is placed now and again in Update, at least two frames later, once the
		// sectors are ready.
		_setCameraPositionFrameCount = UnityEngine.Time.frameCount + 2;
		_setPositionStageID = stageID;
		AllShowMap = true;
		SetState();

		SetCameraPosition(_setPositionStageID);
		ChangeCurrShowEpisode();
	}

	void Update()
	{
		// A _setPositionStageID of 0 means nothing is pending. It is cleared after a successful
		// placement, so this runs once per request.
		if (0 != _setPositionStageID && 0 == _loadTargetEpisode.Count && _setCameraPositionFrameCount <= UnityEngine.Time.frameCount)
		{
			int episodeID = GetEpisodeID(_setPositionStageID);
			if (0 != episodeID)
			{
				if (true == _episodes.ContainsKey(episodeID))
				{
					SetCameraPosition(_setPositionStageID);
					SetFieldAdventurer(episodeID);
					_setPositionStageID = 0;
					AllShowMap = false;
				}
			}
		}

		ChangeCurrShowEpisode();
	}

	void OnDestroy()
	{
		_inst = null;
		InstanceAvatar.Remove<MapSectorManager>();
	}

	protected void CreateComingSoonMap()
	{
		GameObject go = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/01. Map/Episode/map Coming Soon");
		MapScroll.Instance.SetChildEpisode(Singleton<StringData>.Instance.GetInt("MaxEpisode") + 1, go);
	}

	protected void InitLoadEpisode(int episodeID, bool instant)
	{
		if (_xml == null)
		{
			_xml = new XmlBaseDoc();
			_xml.LoadXml("06. Xml/scripts/xml_mapsectormanager");
		}
		int maxEpisode = Singleton<StringData>.Instance.GetInt("MaxEpisode");
		float totalLength = _xml.GetFloat("TotalLength", "Data");
		int totalCount = _xml.GetInt("TotalBaseEpisodeCount", "Data");

		int baseID = GetEpisodeBaseID(episodeID);

		// Loads the current episode, the two after it and the two before it, skipping ids below 1
		// or above MaxEpisode. Example: episode 1 with MaxEpisode 10 loads 1, 2 and 3.
		int[] loads = { episodeID, episodeID + 1, episodeID + 2, episodeID - 1, episodeID - 2 };
		foreach (int id in loads)
		{
			if (0 >= id)
				continue;
			if (maxEpisode < id)
				continue;

			if (false == _episodes.ContainsKey(id))
			{
				MapSector loadedSector = AddLoadTargetEpisode(id, instant);
				// Asynchronous requests return null here; their sectors are added in
				// LoadCompleteEpisode instead.
				if (null != loadedSector)
				{
					_episodes.Add(id, loadedSector);
					loadedSector.ShowEpisode(true);
					loadedSector.ChangeID(id);
					MapScroll.Instance.SetChildEpisode(loadedSector);
				}
			}
		}
	}

	public MapSector AddLoadTargetEpisode(int episodeID, bool instant)
	{
		if (true == _episodes.ContainsKey(episodeID))
		{
			return _episodes[episodeID];
		}

		int baseID = GetEpisodeBaseID(episodeID);
		if (instant == true)
		{
			// The synchronous path returns the sector without adding it to _episodes;
			// InitLoadEpisode adds it.
			GameObject go = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(_path + string.Format("{0:0000}", baseID));
			go.SetActive(true);
			return go.GetComponent<MapSector>();
		}
		else
		{
			// Also returns null for a request already in flight, so each episode is requested only
			// once.
			if (true == _loadTargetEpisode.Contains(episodeID))
			{
				return null;
			}
			_loadTargetEpisode.Add(episodeID);
			Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(_path + string.Format("{0:0000}", baseID), LoadCompleteEpisode);
			return null;
		}
	}

	public void LoadCompleteEpisode(object o)
	{
		GameObject go = o as GameObject;
		go.SetActive(true);

		MapSector ms = go.GetComponent<MapSector>();
		ms.ShowEpisode(true);

		int totalCount = _xml.GetInt("TotalBaseEpisodeCount", "Data");

		int[] loadTasget = _loadTargetEpisode.ToArray();
		// The loaded prefab goes to the first pending episode whose base id equals its _sectorID.
		// Two pending episodes that share a base id are filled by separate completions.
		foreach (int i in loadTasget)
		{
			int epiID = GetEpisodeBaseID(i);
			if (ms._sectorID == epiID)
			{
				_episodes.Add(i, ms);

				ms.ChangeID(i);
				MapScroll.Instance.SetChildEpisode(ms);
				_loadTargetEpisode.Remove(i);
				break;
			}
		}

		if (0 == _loadTargetEpisode.Count && 0 != _setPositionStageID)
		{
			SetAllShowMap(true);
		}
	}

	public void RemoveEpisode(MapSector episode)
	{

	}

	/// <summary>
	/// Example with TotalBaseEpisodeCount 8: episode 19 becomes 11, then 3. Ids up to the count are
	/// returned unchanged.
	/// </summary>
	public int GetEpisodeBaseID(int episodeID)
	{
		int totalCount = _xml.GetInt("TotalBaseEpisodeCount", "Data");
		int id = episodeID;
		while (totalCount < id)
		{
			id = id - totalCount;
		}

		return id;
	}

	public void SetAllShowMap(bool show)
	{
		foreach (MapSector ms in _episodes.Values)
		{
			ms.ShowEpisode(true);
		}
	}

	/// <summary>
	/// Requests the neighbours asynchronously and defers the camera move to Update until they have
	/// loaded.
	/// </summary>
	public void SelectEpisodePosition(int episodeID, long stageID)
	{
		InitLoadEpisode(episodeID, false);
		_setCameraPositionFrameCount = UnityEngine.Time.frameCount + 2;
		_setPositionStageID = stageID;
		AllShowMap = true;
		SetAllShowMap(true);
	}

	protected long _setPositionStageID;

	public void SetCameraPosition(long stageID)
	{
		StageObject stageObj = GetStageObject(stageID);
		if (null == stageObj)
		{
			RenviliaLog.LogE("SetCameraPosition : Do can not find stage " + stageID);
			return;
		}

		int episodeID = GetEpisodeID(stageID);
		if (0 != episodeID)
		{
			MapScroll.Instance.SelectEpisodePosition(episodeID, stageID);
			MapSector ms = GetMapSector(episodeID);
			if (null != ms)
			{
				ms.ShowEpisode(true);
			}
		}
		else
		{
			RenviliaLog.LogE("SetCameraPosition : Do can not find episode by stage id " + stageID);
		}
	}

	public StagePlayerPoint _stagePlayerPoint;

	/// <summary>
	/// Returns the episode whose range from StartStageID up to but not including
	/// StartStageID+StageCount holds stageID, taking the first match in key order, or 0 if none.
	/// Example: start 101 and count 20 covers stages 101 to 120. int.Parse throws on a key that is
	/// not a number.
	/// </summary>
	public int GetEpisodeID(long stageID)
	{
		int episodeID = 0;

		string keyStartStage = "StartStageID";
		string keyStageCount = "StageCount";
		XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Episode");
		string[] keys = xml.GetIDString();
		foreach (string key in keys)
		{
			int startStageID = xml.GetInt(key, keyStartStage);
			if (startStageID > stageID)
				continue;
			if (startStageID + xml.GetInt(key, keyStageCount) <= stageID)
				continue;

			episodeID = int.Parse(key);
			break;
		}

		return episodeID;
	}

	public void SetState()
	{
		if (!Singleton<GameInfo>.Instance.hasMsg(eMainSceneMsg.UpdateStagePos))
		{
			_stagePlayerPoint.SetPosition();
			_stagePlayerPoint.SetAni("idle");
		}

		// Each non-null gone adventurer is placed in the slot equal to its index in the list.
		for (int i = 0; i < AdventurerManager.Instance.GoneAdventurers.Count; ++i)
		{
			if (null != AdventurerManager.Instance.GoneAdventurers[i])
				SetFieldAdventurer(i, AdventurerManager.Instance.GoneAdventurers[i].ID);
		}
	}

	public StageObject GetStageObject(long id)
	{
		StageObject stageObj = null;
		foreach (MapSector ms in _episodes.Values)
		{
			stageObj = ms.GetStageObjects(id);
			if (null != stageObj)
				break;
		}
		return stageObj;
	}

	public MapSector GetMapSector(int sectorID)
	{
		return (_episodes.ContainsKey(sectorID)) ? _episodes[sectorID] : null;
	}

	public void OnUpdateStagePos()
	{
		_stagePlayerPoint.OnUpdateStagePos();
	}

	public void SetFieldAdventurer(int pos, int idAdventurer)
	{
		// 0 means no episode has been shown yet, so there is no sector to attach to.
		if (_currShowEpisode == 0)
		{
			return;
		}

		GameObject adventurerPrefab = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/02. Adventurer/FieldAdventurer");

		UIFieldAdventurer fieldAdventurer = adventurerPrefab.GetComponent<UIFieldAdventurer>();
		fieldAdventurer.LoadAdventurer(idAdventurer);

		// The new view replaces any earlier one in slot pos, and the earlier one is destroyed.
		if (!_fieldAdventurerLIST.ContainsKey(pos))
		{
			_fieldAdventurerLIST.Add(pos, null);
		}
		if (null != _fieldAdventurerLIST[pos])
		{
			Destroy(_fieldAdventurerLIST[pos].gameObject);
		}

		_fieldAdventurerLIST[pos] = fieldAdventurer;

		MapSector mapsector = GetMapSector(_currShowEpisode);
		if (null != mapsector)
		{
			mapsector.SetFieldAdventurer(pos, fieldAdventurer);
		}
	}

	protected int _currShowEpisode = 1;

	public void ChangeCurrShowEpisode()
	{
		int newCurrEpisode = MapScroll.Instance.CurrShowEpisode();

		// MapScroll returns 0 when no episode is in view; that case is ignored.
		if (newCurrEpisode == _currShowEpisode
			|| newCurrEpisode == 0)
		{
			return;
		}

		InitLoadEpisode(newCurrEpisode, false);
		SetFieldAdventurer(newCurrEpisode);
	}

	protected int _setCameraPositionFrameCount;

	public void SetFieldAdventurer(int showEpisode)
	{
		MapSector mapsector2 = GetMapSector(showEpisode);
		if (null != mapsector2)
		{
			// _currShowEpisode changes only once the sector is loaded. Until then,
			// ChangeCurrShowEpisode keeps retrying each frame because the new episode still
			// differs from the current one.
			_currShowEpisode = showEpisode;
			foreach (int i in _fieldAdventurerLIST.Keys)
			{
				if (null != _fieldAdventurerLIST[i])
				{
					mapsector2.SetFieldAdventurer(i, _fieldAdventurerLIST[i]);
				}
			}
		}
	}
}
