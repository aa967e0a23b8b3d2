/*
 * In-game item slot that sets its price and currency icon once from the Item XML. Each frame it
 * checks the owned count, and only when that count changes does it redo the lock state, count
 * label and a scale tween.
 */
using UnityEngine;

public class StageItemSlotUI : MonoBehaviour
{
    public int _itemIndex = 0;
    public UILabel _uiItemCount = null;
    public UILabel _uiItemPrice = null;
    public UISprite _uiItemPriceSprite = null;
    public UISprite _uiSpriteItemLock = null;

    public GameObject _hasCountObj = null;
    public GameObject _noCountObj = null;

    /// <summary>
    /// Starting at -1 makes the first Update refresh for any count that is zero or higher.
    /// </summary>
    protected int _changeCount = -1;

    public string _buyTypeDirt = "icon_dirt";
    public string _buyTypeDiamond = "icon_dia_01";

    void Start()
    {
        XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
        _uiItemPrice.text = Help.NumLabel(xml.GetInt(_itemIndex, "Cost"));
        string buyType = xml.GetString(_itemIndex, "BuyType").ToLower();

        // Any BuyType other than "dirt", in any letter case, shows the diamond icon.
        _uiItemPriceSprite.spriteName = ("dirt" == buyType) ? _buyTypeDirt : _buyTypeDiamond;
    }

    void Update()
    {
        int itemCount = InstanceAvatar.Get<ItemManager>().GetItemCount(_itemIndex);
        if (_changeCount == itemCount)
            return;

        StageXmlData stageXml = Singleton<GameInfo>.Instance.SD;
        // The item is locked when the stage's UseInGameItem list lacks its index, and the collider
        // is turned off so the slot can't be tapped; this is only checked again when the count
        // changes.
        bool isUse = stageXml.UseInGameItem.Contains(_itemIndex);
        
        _uiSpriteItemLock.gameObject.SetActive(!isUse);
        _hasCountObj.gameObject.SetActive(isUse);

        GetComponent<BoxCollider>().enabled = isUse;

        _uiItemCount.text = itemCount.ToString();

        _changeCount = itemCount;
        
        TweenScale tween = _uiItemCount.GetComponent<TweenScale>();
        tween.ResetToBeginning();
        tween.PlayForward();
    }
}
