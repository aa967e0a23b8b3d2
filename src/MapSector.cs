/*
 * Drives one episode section of the stage map. Init or ChangeID fills a stage-ID-to-StageObject
 * table from the child stages and tracks the highest ID in _lastStageID. Start and Update then
 * show or hide the section's objects depending on whether its widget overlaps the parent scroll
 * panel, and report each change to MapScroll. The user's episode sets the cloud and lock overlays.
 * The unlock sequence runs ShowPopupOpenEpisode, then OpenEpisode and CloseLock, then
 * EndOpenEpisode, and each step depends on the unlock state shown by the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MapSectorIdChanger))]
public class MapSector : MonoBehaviour
{
    protected UIPanel _uiPanelParent = null;
    public UIWidget _widget = null;
    public UILabel _uilabelEpisode = null;
    public GameObject _objects = null;

    public GameObject _goClouds = null;

    public GameObject _goLock = null;

    protected Dictionary<long, StageObject> _stageObjects = new Dictionary<long, StageObject>();

    protected int _lastStageID = 0;
    protected int _needEpisodeStar = 0;

    public string _strEpisodeFormat = "EP.{0}";

    public int _sectorID = 0;

    public enum ePos
    {
        DOWN = 0,
        UP,
    }

    public GameObject[] _goAdventurerPositions = new GameObject[0];
    public StageObject[] _stages = new StageObject[0];

    void Start()
    {
        // The parent panel is cached once here; Update skips its visibility checks while this is
        // null, and FromCenter looks it up again if needed.
        _uiPanelParent = NGUITools.FindInParents<UIPanel>(gameObject);

        if( null != _goClouds )
        {
            // Clouds cover sections strictly beyond the user's episode; the lock also covers the
            // user's current episode (episode 3 with sector 3: clouds off, lock on).
            _goClouds.SetActive(Singleton<UserInfoManager>.Instance.MyUser.Episode < _sectorID);
        }

        if( null != _goLock )
        {
            _goLock.SetActive(Singleton<UserInfoManager>.Instance.MyUser.Episode <= _sectorID);
        }

        ShowEpisode(true);
    }

    void Update()
    {
        // While the whole map is shown, visibility is left exactly as it was.
        if(MapSectorManager.Instance.AllShowMap)
        {
            return;
        }

        if( null != _uiPanelParent )
        {
            // Only the y values of widget corners 0 and 1 are compared with the panel's. An
            // unrotated widget is shown if it spans the panel vertically or if either of its y
            // edges lies between the panel's two corner ys; otherwise its objects are hidden.
            if( 0 == _widget.transform.localEulerAngles.z )
            {
                if( _uiPanelParent.worldCorners[0].y >= _widget.worldCorners[0].y &&
                    _uiPanelParent.worldCorners[1].y <= _widget.worldCorners[1].y )
                {
                    ShowEpisode(true);
                }
                else if(  _uiPanelParent.worldCorners[0].y <= _widget.worldCorners[1].y &&
                        _uiPanelParent.worldCorners[1].y >= _widget.worldCorners[1].y )
                {
                    ShowEpisode(true);
                }
                else if(  _uiPanelParent.worldCorners[0].y <= _widget.worldCorners[0].y &&
                        _uiPanelParent.worldCorners[1].y >= _widget.worldCorners[0].y )
                {
                    ShowEpisode(true);
                }
                else
                {
                    ShowEpisode(false);
                }
            }
            else
            {
                // For a rotated widget the same three tests are made with the inequalities
                // mirrored, so a corner order flipped by the rotation is still handled.
                if( _uiPanelParent.worldCorners[0].y <= _widget.worldCorners[0].y &&
                    _uiPanelParent.worldCorners[1].y >= _widget.worldCorners[1].y)
                {
                    ShowEpisode(true);
                }
                else if(  _uiPanelParent.worldCorners[0].y >= _widget.worldCorners[1].y &&
                        _uiPanelParent.worldCorners[1].y <= _widget.worldCorners[1].y)
                {
                    ShowEpisode(true);
                }
                else if(  _uiPanelParent.worldCorners[0].y >= _widget.worldCorners[0].y &&
                        _uiPanelParent.worldCorners[1].y <= _widget.worldCorners[0].y)
                {
                    ShowEpisode(true);
                }
                else
                {
                    ShowEpisode(false);
                }
            }
        }
    }

    public void ShowEpisode(bool show)
    {
        // Work happens only on a real change, so MapScroll hears once per transition and not every
        // frame.
        if( show != _objects.activeSelf )
        {
            _objects.SetActive(show);
            MapScroll.Instance.SetCurrShowEpisode(_sectorID, show);

            if(show)
            {
                // Friend slots are refreshed each time the section becomes visible.
                ShowFriend();
            }
        }
    }

    public void Init()
    {
        foreach( StageObject stageObject in GetComponentsInChildren<StageObject>() )
        {
            // Dictionary.Add throws if two child stages share an ID.
            _stageObjects.Add( stageObject._stageID, stageObject );
            stageObject.Init();

            // _lastStageID ends as the highest child stage ID, which the unlock and clear checks
            // use.
            if( _lastStageID < stageObject._stageID )
            {
                _lastStageID = stageObject._stageID;
            }
        }
    }
    
    public void ShowFriend()
    {
        foreach( StageObject stageObject in GetComponentsInChildren<StageObject>() )
        {
            stageObject.ShowFriend();
        }
    }

    public void ObjectOnOff(bool on)
    {
        _objects.SetActive(on);
    }

    public StageObject GetStageObjects(long id)
    {
        // Returns null for IDs not registered through Init or ChangeID.
        return _stageObjects.ContainsKey(id) ? _stageObjects[id] : null;
    }

    public void SetFieldAdventurer(int pos, UIFieldAdventurer fieldAdventurer)
    {
        // pos indexes _goAdventurerPositions directly; ePos gives DOWN = 0 and UP = 1.
        Help.SetParent(fieldAdventurer.transform, _goAdventurerPositions[pos].transform, Help.eSetAttachType.INIT);
    }

    public bool IsClearLastStage()
    {
        return null != Singleton<UserInfoManager>.Instance.GetStageClearInfo(_lastStageID);
    }

    /// <summary>
    /// 에피소드 해금 표시
    /// </summary>
    public void ShowPopupOpenEpisode()
    {
        // Three guards in turn: the last stage must be reached, the user must be below the
        // configured maximum episode, and the last stage must have clear info. Only then is the
        // unlock shown.
        if( _lastStageID > Singleton<UserInfoManager>.Instance.StageIndex )
        {
            return;
        }

        int maxEpisode = Singleton<StringData>.Instance.GetInt("MaxEpisode");
        if(maxEpisode <= Singleton<UserInfoManager>.Instance.MyUser.Episode)
        {
            return;
        }

        StageClearInfo stageClearInfo = Singleton<UserInfoManager>.Instance.GetStageClearInfo(_lastStageID);
        if(null == stageClearInfo )
        {
            return;
        }

        UIMgr.Instance.OnOpenEpisode();
    }

    public void OpenEpisode()
    {
        // Plays every position tween under the clouds so they move away.
        TweenPosition[] tweenPositions = _goClouds.GetComponentsInChildren<TweenPosition>();
        foreach( TweenPosition tweenPosition in tweenPositions )
        {
            tweenPosition.Play();
        }
    }

    public void CloseLock()
    {
        _goLock.SetActive(false);
    }

    public void EndOpenEpisode()
    {
        // OK and cancel both lead to CompleteOpenEpisode, so closing the message always re-centres
        // the map.
        Popup_MessageBox popup = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16605), string.Empty, string.Empty, "Alram");
        popup.OnOK = CompleteOpenEpisode;
        popup.OnCancel = CompleteOpenEpisode;
    }

    protected void CompleteOpenEpisode()
    {
        MapScroll.Instance.SetAutoPosition();
    }

    /// <summary>
    /// 클리어한 별의 수 구하기
    /// </summary>
    public int GetClearStar()
    {
        int clearStar = 0;
        // Only stages registered in _stageObjects count; uncleared ones add nothing.
        foreach( int key in _stageObjects.Keys )
        {
            StageClearInfo clearInfo = Singleton<UserInfoManager>.Instance.GetStageClearInfo(key);
            if(null != clearInfo)
            {
                clearStar += clearInfo.Star;
            }
        }
        return clearStar;
    }

    /// <summary>
    /// 다음 에피소드 해금에 필요한 별 수 구하기
    /// </summary>
    public int GetNextEpisodeStar()
    {
        // Zero means not yet loaded, so an episode whose data gives 0 stars re-reads the XML on
        // every call.
        if( 0 == _needEpisodeStar )
        {
            XmlBaseDoc xmlEpisode = Singleton<XmlManager>.Instance.GetXml("Episode");
            _needEpisodeStar = xmlEpisode.GetInt( _sectorID, "Star" );
        }

        return _needEpisodeStar;
    }

    /// <summary>
    /// 중앙으로부터 얼마나 떨어져 있는가를 계산
    /// </summary>
    public float FromCenter()
    {
        if (null == _uiPanelParent) _uiPanelParent = NGUITools.FindInParents<UIPanel>(gameObject);
        // Distance between the vertical midpoints of the panel and the widget: panel ys 0 and 10
        // give a centre of 5, widget ys 7 and 11 give 9, so the result is 4.
        float centerSectorY = (_uiPanelParent.worldCorners[0].y + _uiPanelParent.worldCorners[1].y) * 0.5f;
        float diffY = (_widget.worldCorners[0].y + _widget.worldCorners[1].y) * 0.5f;

        return Mathf.Abs(centerSectorY - diffY);
    }

    // 에피소드 정보로 스테이지 아이디 바꾸기
    public void ChangeID(int episodeID)
    {
        XmlBaseDoc xmlEpisode = Singleton<XmlManager>.Instance.GetXml("Episode");
        int currStageID = xmlEpisode.GetInt(episodeID, "StartStageID");
        // A StartStageID of 0 means no data for this episode, and the sector is left unchanged.
        if( 0 == currStageID )
        {
            return;
        }

        _sectorID = episodeID;

        // Episode 7 gives the object name "map 0007".
        gameObject.name = string.Format("map {0:0000}", _sectorID);

        int stageCount = xmlEpisode.GetInt(episodeID, "StageCount");

        // Stages are numbered in consecutive order following the order of the child search. With a
        // start ID of 101 and three stages, the IDs are 101, 102 and 103. Each name is set to the
        // bare number first, so SetNumber parses back that same ID.
        foreach( StageObject stage in GetComponentsInChildren<StageObject>() )
        {
            stage.gameObject.name = currStageID.ToString();
            stage._stageID = currStageID;
            stage.SetNumber();

            if( _lastStageID < stage._stageID )
            {
                _lastStageID = stage._stageID;
            }

            // Stages already keyed under their new ID are not re-added; entries stored under
            // earlier IDs stay in the table.
            if( false == _stageObjects.ContainsKey(stage._stageID) )
            {
                _stageObjects.Add( stage._stageID, stage );
                stage.Init();
            }

            ++currStageID;
        }

        if( null != _uilabelEpisode )
        {
            _uilabelEpisode.text = string.Format(_strEpisodeFormat, episodeID);
        }

        if(Singleton<StringData>.Instance.GetInt("MaxEpisode") == episodeID)
        {
            // The final episode never shows a lock, and dropping the reference makes later null
            // checks on _goLock skip it.
            _goLock.SetActive(false);
            _goLock = null;
        }
    }

    public static int TotalStar(int sectorID)
    {
        // Each stage is worth up to three stars, so 15 stages give 45.
        return TotalStageCount(sectorID) * 3;
    }

    public static int TotalStageCount(int sectorID)
    {
        XmlBaseDoc xmlEpisode = Singleton<XmlManager>.Instance.GetXml("Episode");
        return xmlEpisode.GetInt(sectorID, "StageCount");
    }
}
