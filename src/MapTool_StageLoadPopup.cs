/*
 * Browses the stage files under MapTool_Info's stage folder and loads the one that is clicked.
 * Each listing shows a ".." entry when inside a subfolder, then the folders and stage files from
 * GetFolderStagePath. Each entry is a button whose GameObject name is a "[0]" folder tag or a
 * "[1]" file tag followed by the path. OnClickStage handles the clicks: folders change _currDir
 * and rebuild the list, while files are reloaded into MapTool_Info, selected and built by
 * StageManager, and then the popup closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Fm;
using MEC;
using TwitterWebPost;

public class MapTool_StageLoadPopup : BasePopup
{
    #region member
    public  UIPanel                     _panel;
    public  UIGrid                      _uiStageGrid;

    public  GameObject                  _prefFolderObj;
    public  GameObject                  _prefStageObj;

    /// <summary>
    /// Path below the stage folder, made of folder names that each end in "/".
    /// </summary>
    protected string                    _currDir = string.Empty;

    /// <summary>
    /// Folders entered, newest at index 0, so ".." undoes the most recent one.
    /// </summary>
    protected  List<string>             dirLIST = new List<string>();
    #endregion

    #region BaseCallBack
    public override void OnWindow()
    {
        base.OnWindow();

        LoadStage();
    }

    public override void OnClose()
    {
        Clear();

        base.OnClose();
    }
    #endregion

    #region Stage Control
    public  void    LoadStage()
    {
        if(0 < dirLIST.Count)
            CreateStageObject("..");

        // Lists the current subfolder with folders included; folder entries are names relative to
        // it, file entries are full paths.
        foreach(string file in InstanceAvatar.Get<MapTool_Info>().GetFolderStagePath(InstanceAvatar.Get<MapTool_Info>().GetFileUrl() + _currDir, true))
        {
            CreateStageObject(file);
        }

        _uiStageGrid.Reposition();
    }

    public void Clear()
    {
        // Detaching each child before Destroy drops it from childCount at once; Destroy only takes
        // effect at the end of the frame, so without this the loop would never end.
        while(0 < _uiStageGrid.transform.childCount)
        {
            Transform                   child = _uiStageGrid.transform.GetChild(0);
            child.parent = null;
            GameObject.Destroy(child.gameObject);
        }
    }

    #endregion

    #region event callback
    /// <summary>
    /// cgm = 0 폴더
    /// cgm = 1 스테이지 파일
    /// </summary>
    public void OnClickStage(GameObject obj)
    {
        string                          name = obj.name;

        if(name.Contains("[0]"))
        {
            // 폴더 인 경우
            name = name.Replace("[0]", string.Empty);
            SelectFolder(name);
        }
        else if(name.Contains("[1]"))
        {
            // 스테이지 파일 인 경우
            name = name.Replace("[1]", string.Empty);
            SelectStage(name);
            OnClose();
        }
    }
    #endregion

    #region GameObject
    protected GameObject CreateStageObject(string filePath)
    {
        int                             code = 0;
        // The label is the text after the last "/". Files ending in .xml or .usr get code 1 and
        // the stage prefab, and anything else, folders and ".." included, gets code 0. Example: a
        // path ending "/a.usr" shows "a" on a stage button named "[1]" plus that path.
        string                          name = filePath.Remove(0, filePath.LastIndexOf("/") + 1);

        if(name.Contains(".xml"))
        {
            name = name.Replace(".xml", string.Empty);
            code = 1;
        }
        if(name.Contains(".usr"))
        {
            name = name.Replace(".usr", string.Empty);
            code = 1;
        }

        GameObject                      copy = GameObject.Instantiate((0 == code) ? _prefFolderObj : _prefStageObj) as GameObject;

        copy.name = "[" + code.ToString() + "]" + filePath;
        copy.GetComponentInChildren<UILabel>().text = name;
        UIButton                        btn = copy.GetComponent<UIButton>();

        // The delegate calls OnClickStage by name and passes the button's GameObject as its one
        // parameter, so the handler can read the tagged name.
        EventDelegate                   ev = new EventDelegate(this, "OnClickStage");
        ev.parameters[0].obj = btn.gameObject;
        btn.onClick.Add(ev);

        Help.SetParent(copy.transform, _uiStageGrid.transform, Help.eSetAttachType.INIT);

        return copy;
    }

    protected void  SelectFolder(string folderName)
    {
        if(folderName.Contains(".."))
        {
            if(0 < dirLIST.Count)
            {
                // Cuts _currDir from the last place that folder name appears. Example: "A/B/" with
                // dirLIST ["B/", "A/"] becomes "A/".
                string                  removeDir = dirLIST[0];
                dirLIST.RemoveAt(0);
                _currDir = _currDir.Remove(_currDir.LastIndexOf(removeDir));
            }
        }
        else
        {
            string                      addDir = folderName + "/";
            dirLIST.Insert(0, addDir);

            _currDir += addDir;
        }

        // The scroll panel is reset before the list is cleared and rebuilt.
        Help.ResetPanel(_panel);
        Clear();
        LoadStage();
    }

    protected void  SelectStage(string keyName)
    {
        // The clicked path becomes both the list key and the selected stage, replacing any data
        // cached under it. ChangeComplete runs last, after the stage has been built and the info
        // window opened.
        StageXmlData                    selected = InstanceAvatar.Get<MapTool_Info>().ReloadStage(keyName);

        InstanceAvatar.Get<MapTool_Info>().SelectedStage = keyName;
        InstanceAvatar.Get<StageManager>().CreateStageFromData(selected);
        InstanceAvatar.Get<StageManager>().RemoveIntergration();
        InstanceAvatar.Get<StageManager>().ChangeMission();

        InstanceAvatar.Get<MapTool_Info>().OnWindow();
        selected.ChangeComplete();
    }

    /// <summary>
    /// New Stage Call
    /// </summary>
    public void NewStage()
    {
        // A stage started here lives under the fixed key "Curr", so each call replaces the
        // previous one that was never saved.
        StageXmlData                    stage = new StageXmlData(string.Empty);
        InstanceAvatar.Get<MapTool_Info>().AddStage("Curr", stage);
        InstanceAvatar.Get<MapTool_Info>().SelectedStage = "Curr";
        InstanceAvatar.Get<StageManager>().CreateStageFromData(stage);
        InstanceAvatar.Get<StageManager>().RemoveIntergration();
        InstanceAvatar.Get<StageManager>().ChangeMission();

        InstanceAvatar.Get<MapTool_Info>().OnWindow();
        OnClose();
    }
    #endregion
}
