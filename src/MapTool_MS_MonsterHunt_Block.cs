/*
 * Extends the block-count picker with a chosen monster, whose index is kept as text in the
 * mission's AddData. Awake and Init both show _baseMonsterIndex in the preview, and Init also
 * stores that index. A pick from the object selector updates both the preview and AddData.
 */
using UnityEngine;

public class MapTool_MS_MonsterHunt_Block : MapTool_MS_GetMaterial
{
    public MapTool_ObjectSelect _objectSelect;
    public MapTool_ShowBlock _showMonsterBlock;

    public int _baseMonsterIndex = 3002;

    private void Awake()
    {
        _showMonsterBlock.LoadBlock(_baseMonsterIndex);
    }

    public override void Init()
    {
        base.Init();
        _showMonsterBlock.LoadBlock(_baseMonsterIndex);
        SetAddData(_baseMonsterIndex);
    }

    public void ShowSelectMonster()
    {
        if (_objectSelect != null)
        {
            _objectSelect.OnWindow();
            _objectSelect.callBack = new MapTool_ObjectSelect.CallBack(SelectMonsterByMonsterHunter);
        }
    }
    protected void SelectMonsterByMonsterHunter(int index)
    {
        _showMonsterBlock.LoadBlock(index);
        SetAddData(index);
    }

    protected void SetAddData(int index)
    {
        if (_mission != null)
            _mission.AddData = index.ToString();
    }
}
