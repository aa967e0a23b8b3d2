/*
 * Lets the editor assign block images to up to _maxMissionBlockCount ordered slots of an
 * image-match mission. _selectedObjects holds, for each slot index, the toggle object that shows
 * an image, or null, and OnWindow sizes it to that many entries. ShowBlockImageSelect remembers
 * the clicked slot and opens the image picker. The picker's callback, SelectImage, either clears
 * the slot (index 0) or places the chosen block's prefab over the toggle's active sprite. After
 * each pick, SetMissionCount rebuilds the mission's ordered targets from the slots, reading the
 * block index that is stored as text in each slot's UIData.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTool_MS_ImageMatch : MapTool_BaseLocalMission
{
    protected GameObject _selectObj = null;
    protected int _selectIndex = 0;
    public MapTool_BlockImageSelect _blockImageSelect;
    public UIGrid _uiGrid;
    protected List<GameObject> _selectedObjects = new List<GameObject>();
    public int _maxMissionBlockCount = 8;

    public override void Init()
    {
        base.Init();
        Clear();
    }
    protected override void Clear()
    {
        // Clearing an image also nulls its entry, so the slot list keeps its length but empties.
        for (int i = 0; i < _selectedObjects.Count; ++i)
            RemoveImage(_selectedObjects[i]);
        _selectObj = null;
    }
    protected override void SetInfo()
    {
        base.SetInfo();
        List<Transform> uiChildList = _uiGrid.GetChildList();
        List<int> missionTargetList = _mission.GetOrderedTargetList();
        // Restores the images of targets already in the mission: target i is drawn in the toggle
        // under the grid's i-th child.
        for(int i = 0; i < missionTargetList.Count; ++i)
            AddImage(i, missionTargetList[i], uiChildList[i].GetComponentInChildren<UIToggle>().gameObject);
    }
    public override void OnWindow()
    {
        // The list is filled with nulls only while it is empty, so reopening the window keeps one
        // entry per slot, which AddImage and RemoveImage index directly.
        if(0 >= _selectedObjects.Count)
        {
            for(int i = 0; i < _maxMissionBlockCount; ++i)
                _selectedObjects.Add(null);
        }
        base.OnWindow();
    }
    public override void OnClose()
    {
        Clear();
        base.OnClose();
    }

    public void ShowBlockImageSelect(GameObject go, int index)
    {
        _selectObj = go;
        _selectIndex = index;
        _blockImageSelect.OnWindow();
        _blockImageSelect.callBack = new MapTool_BlockImageSelect.CallBack(SelectImage);
    }
    public void SelectImage(int index)
    {
        if (0 == index)
            RemoveImage(_selectObj);
        else
            AddImage(_selectIndex, index, _selectObj);
        _selectObj = null;
        SetMissionCount();
    }
    protected void AddImage(int index, int blockIndex, GameObject selectedObject)
    {
        // A block index with no image-match condition leaves the slot unchanged.
        FindEvenManager.EvenCondition condition = InstanceAvatar.Get<FindEvenManager>().GetImageMatch(blockIndex);
        if (condition == null)
            return;

        UIToggle uiToggle = selectedObject.GetComponent<UIToggle>();
        if (uiToggle.activeSprite != null)
        {
            // The default sprite is hidden and any earlier image prefab under it is destroyed, so
            // the slot shows just one image. The new prefab's sprites are then drawn one depth
            // above the active sprite.
            uiToggle.activeSprite.GetComponent<UISprite>().enabled = false;
            if(uiToggle.activeSprite.transform.childCount != 0)
                Destroy(uiToggle.activeSprite.transform.GetChild(0).gameObject);
            int activeSpriteDepth = uiToggle.activeSprite.depth;
            GameObject sprite = Singleton<ResourceLoader>.Instance.GetPrefab(condition._prefabPath);
            foreach(UISprite spriteData in sprite.GetComponentsInChildren<UISprite>())
                spriteData.depth = activeSpriteDepth + 1;
            Help.SetParent(sprite.transform, uiToggle.activeSprite.transform, Help.eSetAttachType.RESTORE);
            UIData uiData = selectedObject.GetComponent<UIData>();
            if (uiData == null)
                uiData = selectedObject.AddComponent<UIData>();
            uiData._str_data = blockIndex.ToString();
            // A toggle that already sits in some slot keeps its old index.
            if(!_selectedObjects.Contains(selectedObject))
                _selectedObjects[index] = selectedObject;
        }
    }
    protected void RemoveImage(GameObject selectedObject)
    {
        if (selectedObject == null)
            return;

        UIToggle uiToggle = selectedObject.GetComponent<UIToggle>();
        if (uiToggle.activeSprite.transform.childCount != 0)
            Destroy(uiToggle.activeSprite.transform.GetChild(0).gameObject);
        uiToggle.activeSprite.GetComponent<UISprite>().enabled = true;

        UIData uiData = selectedObject.GetComponent<UIData>();
        if (uiData != null)
            uiData._str_data = "0";
        for(int i = 0;i < _maxMissionBlockCount; ++i)
        {
            if(_selectedObjects[i] == selectedObject)
            {
                _selectedObjects[i] = null;
                break;
            }
        }
    }
    protected void SetMissionCount()
    {
        // The mission is initialised first, and the slots are then replayed in index order. For
        // example, slots holding blocks 5, null and 7 give the ordered targets 5 and then 7.
        _mission.Init();
        foreach (GameObject selectedObject in _selectedObjects)
        {
            if(selectedObject == null)
                continue;

            UIData uiData = selectedObject.GetComponent<UIData>();
            if (uiData != null && uiData._str_data != "0")
            {
                int imageMatchNum = int.Parse(uiData._str_data);
                int blockCount = _mission.GetMissionTargetCount(imageMatchNum);
                _mission.SetOrderedTarget(imageMatchNum);
            }
        }
    }
}
