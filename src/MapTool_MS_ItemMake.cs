/*
 * Extends the block-count picker with one chosen item, whose index is kept as text in the
 * mission's AddData. Init stores _baseItemIndex. A pick from the object selector replaces that
 * value and updates the item preview.
 */
using UnityEngine;

public class MapTool_MS_ItemMake : MapTool_MS_GetMaterial
{
    public MapTool_ObjectSelect _objectSelect;
    public UIShowItemMake _showItemMake;

    public int _baseItemIndex = 1;

    public override void Init()
    {
        base.Init();
        SetAddData(_baseItemIndex);
    }
    public void ShowSelectItem()
    {
        _objectSelect.OnWindow();
        _objectSelect.callBack = new MapTool_ObjectSelect.CallBack(SelectItem);
    }
    protected void SelectItem(int index)
    {
        SetAddData(index);
        _showItemMake.SetItem(index);
    }
    protected void SetAddData(int index)
    {
        if(_mission != null)
            _mission.AddData = index.ToString();
    }
}
