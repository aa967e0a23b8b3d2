/*
 * Inventory slot for one ore item. Set records the item's instance ID, copies it into the UIData
 * string, and then draws the sprite and the count. Update polls the item's count every frame and
 * rewrites the label only when the count differs from the last one shown.
 */
using UnityEngine;

public class UIOreInventorySlot : MonoBehaviour
{

    public UISprite _uiSpriteOre;
    public UILabel _uiLabelcount;
    public UIData _uidata;

    public string _strCountFormat = "X {0}";

    public long OreInstanceID { get; set; }
    public int Count { get; set; }

    private void Awake()
    {
        OreInstanceID = 0;
        // -1 makes the first SetCount write the label for any real count other than -1.
        Count = -1;
    }

    void Update()
    {
        SetCount();
    }

    public void Set(long oreID)
    {
        OreInstanceID = oreID;
        // Stored as a string on UIData for whatever reads this slot's data.
        _uidata._str_data = oreID.ToString();
        SetSprite();
        SetCount();
    }

    protected void SetSprite()
    {
        OreItem item = OreManager.Instance.GetOreItem(OreInstanceID);
        _uiSpriteOre.spriteName = Singleton<XmlManager>.Instance.GetXml("Item").GetString(item.oreID, "SpriteName");

    }

    protected void SetCount()
    {
        OreItem item = OreManager.Instance.GetOreItem(OreInstanceID);

        // Caching the count avoids rebuilding the label text every frame. A count of 7 formats as
        // "X 7" with the default format.
        if (Count != item.count)
        {
             Count = item.count;
             _uiLabelcount.text = string.Format(_strCountFormat, Count);
        }
    }

}
