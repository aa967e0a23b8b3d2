/*
 * Keeps the map tool's stages in memory and runs the window that edits the selected one. Stages
 * sit in a dictionary keyed by string, usually a full file path, and SelectedStage names the entry
 * that GetStage, title editing and TestStage work on. File paths come from GetFileUrl, which picks
 * the folder and the extension by GameInfo.MapWork, so a change of MapWork redirects every later
 * path. Awake registers the instance with InstanceAvatar, which the other map tool classes use to
 * reach it, and makes sure the stage folder exists. TestStage either asks to save pending changes,
 * opens the error popup, or switches to the test scene.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

using Fm;
using MEC;

public class MapTool_Info : BaseWindow
{
	#region member
	protected string                    _selectedStage;                 // 편집중인 스테이지
    public UIInput                      _uiInputStageTitle;             // 스테이지 제목

    public UILabel                      _uiLabelEditMent;               // My Stage 인지 표시하기 위해

    /// <summary>
    /// Loaded into MTI in Start when it is assigned.
    /// </summary>
    public TextAsset                    _targetListXml;
    public MapTool_BlockClicks          _mtBlockClicks;                 // 블록 클릭 기능

    public GameObject                   _goBody;

    protected MapTool_MissionTargetInfo _mti = new MapTool_MissionTargetInfo();


    /// <summary>
    /// Keys are file paths from NewStage, ReloadStage and the new-stage popup, or the fixed key
    /// "Curr" for a new stage that the load popup creates.
    /// </summary>
    protected Dictionary<string, StageXmlData>  _stageInfoLIST = new Dictionary<string, StageXmlData>();


    /// <summary>
    /// Extension used in Editor mode; every other mode uses _toolExtName.
    /// </summary>
    protected string                            _editorExtName = ".xml";
    protected string                            _toolExtName = ".usr";

    /// <summary>
    /// Written into GameInfo.MapWork in Awake, but only while that is still User.
    /// </summary>
    protected eMapWork                          _mapWork = eMapWork.User;
    protected string                            _toolStagePath = "/MyStage/";
    public string                               _editorStagePath = "/11. StageXml/";

	#endregion

    #region property
    /// <summary>
    /// Set once in Awake from GetFileUrl.
    /// </summary>
    public string CurrDir
    {
        set;
        get;
    }
	public string SelectedStage
	{
		get
		{
			return _selectedStage;
		}
		set
		{
			_selectedStage = value;
		}
	}
    public bool IsLoadedStage
    {
        get
        {
            // True for any non-empty key, even one with no entry in the list, so GetStage can
            // still return null.
            return !string.IsNullOrEmpty(_selectedStage);
        }
    }
    public StageXmlData GetStage()
    {
        return GetStage(_selectedStage);
    }

    public MapTool_MissionTargetInfo MTI
    {
        get
        {
            return _mti;
        }
    }

    public  Dictionary<string, StageXmlData>    StageInfoLIST
    {
        get
        {
            return _stageInfoLIST;
        }
    }
    #endregion

    #region Unity
    private void Awake()
    {
        InstanceAvatar.Add(this);

        // Only a User setting is replaced, so a mode chosen before this scene is kept. The mode
        // has to be final before GetFileUrl runs below.
        if(Singleton<GameInfo>.Instance.MapWork == eMapWork.User)
        {
            Singleton<GameInfo>.Instance.MapWork = _mapWork;
        }

        CurrDir = GetFileUrl();
        if(!Directory.Exists(CurrDir))
            Directory.CreateDirectory(CurrDir);

    }

	// Use this for initialization
	void Start ()
    {
        if(null != _targetListXml)
            MTI.LoadInfo(_targetListXml);

        // A non-zero slot ID is formatted into UI text 16238; otherwise the label is hidden.
        if(0 != Singleton<GameInfo>.Instance.EditUserStageSlotID)
        {
            _uiLabelEditMent.text = string.Format(SlXmlMgr.Instance.GetUIText(16238), Singleton<GameInfo>.Instance.EditUserStageSlotID);
        }
        else
        {
            _uiLabelEditMent.enabled = false;
        }
	}
	
	void OnEnable ()
    {
        // Refreshes the title input from the selected stage each time the window becomes active.
        ChangedStage();
	}

    protected override void OnDestroy()
    {
        _stageInfoLIST.Clear();
        InstanceAvatar.Remove<MapTool_Info>();
    }
    #endregion

    #region Map init & pool setting
    public void Clear()
    {
        // Replaces the dictionary instead of clearing it, so a caller still holding the old
        // StageInfoLIST keeps the old entries.
        _stageInfoLIST = new Dictionary<string, StageXmlData>();
    }

    public StageXmlData GetStage(string key)
    {
        if(string.IsNullOrEmpty(key)) return null;

        return _stageInfoLIST.ContainsKey(key) ? _stageInfoLIST[key] : null;
    }

    public StageXmlData NewStage(string fileName)
    {
        // The new stage is registered under its full path and replaces any entry with that path.
        // Example: the name "A" becomes GetFileUrl() + "A.xml" in Editor mode and GetFileUrl() +
        // "A.usr" otherwise.
        StageXmlData                    result = new StageXmlData(string.Empty);

        result.fileName = GetFileUrl() + fileName + ((Singleton<GameInfo>.Instance.MapWork == eMapWork.Editor) ? _editorExtName : _toolExtName);

        Help.Log("NewStage : " + result.fileName);

        if(false == AddStage(result.fileName, result))
        {
            result = null;
        }

        return result;
    }

    /// <summary>
    /// Uses the same path rule as NewStage but creates and registers nothing.
    /// </summary>
    public string GetCreateStageName(string fileName)
    {
        return (GetFileUrl() + fileName + ((Singleton<GameInfo>.Instance.MapWork == eMapWork.Editor) ? _editorExtName : _toolExtName));
    }

    public void ChangedStage()
    {
        StageXmlData                    stage = GetStage();
        if(null != stage)
        {
            _uiInputStageTitle.value = stage.Title;
        }
    }

    /// <summary>
    /// Builds new StageXmlData from filePath and overwrites any entry under that key, so the
    /// earlier object for the key drops out of the list.
    /// </summary>
    public StageXmlData ReloadStage(string filePath)
    {
        StageXmlData                    result = new StageXmlData(filePath);
        result.fileName = filePath;
        AddStage(filePath, result);
        return result;
    }

    /// <summary>
    /// Inserts a new key or replaces the existing one; either way it returns true.
    /// </summary>
    public bool AddStage(string key, StageXmlData stage)
    {
        if(false == _stageInfoLIST.ContainsKey(key))
        {
            _stageInfoLIST.Add(key, stage);
        }
        else
        {
            _stageInfoLIST[key] = stage;
        }

        return true;
    }

    public void DeleteStage(string key)
    {
        if(_stageInfoLIST.ContainsKey(key))
        {
            _stageInfoLIST.Remove(key);
        }
    }

    public string[] GetAllStagePath(bool includeDir)
    {
        return GetFolderStagePath(GetFileUrl(), includeDir);
    }

    /// <summary>
    /// Returns subfolder names relative to path (when includeDir is set), followed by full file
    /// paths, and skips every file whose lowercased path contains ".meta". A missing folder is
    /// created and gives an empty array. Example: a folder holding subfolder "Old" and file "a.usr"
    /// gives "Old" and then the full path of a.usr.
    /// </summary>
    public string[] GetFolderStagePath(string path, bool includeDir)
    {
        List<string>                    result = new List<string>();

        if(Directory.Exists(path))
        {
            if(includeDir)
            {
                string[]                    directories = Directory.GetDirectories(path);

                foreach(string p in directories)
                {
                    result.Add(p.Remove(0, path.Length));
                }
            }

            string[]                    files = Directory.GetFiles(path);

            foreach(string file in files)
            {
                // Folders are added first, so the load popup lists them ahead of files.
                if(file.ToLower().Contains(".meta")) continue;
                result.Add(file);
            }
        }
        else
        {
            Directory.CreateDirectory(path);
        }

        return result.ToArray();
    }

    public string GetFileUrl()
    {
        return Singleton<NetConfig>.Instance.GetAppPath() + "/" + ((Singleton<GameInfo>.Instance.MapWork == eMapWork.Editor) ? _editorStagePath : _toolStagePath);
    }


    #endregion

    #region UI
    public void OnDof(Static.function callBack)
    {
        // The callback runs before the depth-of-field effect is turned on.
        if(null != callBack) callBack();
        InstanceAvatar.Get<RenviliaDof>().OnDof();
    }

    public void OffDof()
    {
        InstanceAvatar.Get<RenviliaDof>().OffDof();
    }

    public void OnChangeTitle()
    {
        StageXmlData                    stage = GetStage();

        if(null != stage)
        {
            // With no selected stage, the edited title is dropped.
            stage.Title = _uiInputStageTitle.value;
        }
    }
    #endregion

    #region Body process
    public void ShowBody()
    {
        _goBody.SetActive(true);

        InstanceAvatar.Get<RenviliaDof>().OnDof();
    }

    public void CloseBody()
    {
        _goBody.SetActive(false);
    }
    #endregion

    #region Override
    public override void OnWindow()
    {
        base.OnWindow();
        ShowBody();
    }
    public override void OnClose()
    {
        // Closing through this override runs the editor's quit flow first; Close below only hides
        // the body and closes the base window.
        InstanceAvatar.Get<MapTool_StageEditor>().ShowQuitTool();

        base.OnClose();
    }
    #endregion

    #region UI Event
    public void Close()
    {
        CloseBody();
        InstanceAvatar.Get<RenviliaDof>().OffDof();
        base.OnClose();
    }

    public void TestStage()
    {
        StageXmlData                    sd = GetStage();
        if(null == sd) return;

        if(sd.IsChangedData())
        {
            Popup_MessageBox            popup = Popup_MessageBox.Create(
                    SlXmlMgr.Instance.GetUIText(16170),
                    string.Empty, string.Empty, "Alram"
                );

            // Both run (the setter adds): Cancel marks the stage unchanged and reruns TestStage, which plays it unsaved.
            popup.OnCancel = sd.ChangeComplete;
            popup.OnCancel = TestStage;
            popup.OnOK = InstanceAvatar.Get<MapTool_StageEditor>().SaveAndQuit;
        }
        else
        {
            // errorCount comes from the last report run and is not recomputed here. A non-zero
            // count opens the error popup, whose OnWindow runs the report again.
            if(0 != sd.errorCount)
            {
                InstanceAvatar.Get<MapTool_StageEditor>()._popupErrorCheck.OnWindow();
            }
            else
            {
                Close();
                MonoSingleton<WindowManager>.Instance.AllClose();

                // QuitTool loads ReturnScene, and clears it, when it is set.
                Singleton<GameInfo>.Instance.ReturnScene = "MapTool";
                Singleton<GameInfo>.Instance.StageType = eStageType.MY;
                Singleton<GameInfo>.Instance.PlayUserStageID = Singleton<GameInfo>.Instance.EditUserStageID;
                Singleton<GameInfo>.Instance.PlayStagePath = string.Empty;
                SceneChanger.Scene("StageTest", true);
            }
        }
    }
    #endregion
}
