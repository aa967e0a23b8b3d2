/*
 * Item-use popup. OnWindow shows the item's icon, count and description from the Item XML, readies
 * the item, sets the stage's next step to _nextStepName and remembers _prevStepName to restore.
 * Closing deactivates the item, restores that step unless the item was used, and shows the item
 * menu again.
 */
using UnityEngine;

public class UseItemUI : BasePopup
{
    public GameObject _objItemMenu = null;

    public UISprite _uiItemSprite = null;
    public UILabel _uiItemCount = null;
    public UILabel _uiItemDesc = null;

    protected int _itemIndex = 0;
    protected string _currStepName = string.Empty;

    public string _prevStepName = "USER_INPUT";
    public string _nextStepName = string.Empty;
    
    /// <summary>
    /// The property is write-only and must be set before OnWindow, which reads _itemIndex.
    /// </summary>
    public int Item
    {
        set { _itemIndex = value; }
    }

    public void Use()
    {
        if (InstanceAvatar.Get<ItemManager>().Use(_itemIndex))
        {
            // Clearing the remembered step before OnClose leaves the stage on the step set in
            // OnWindow, instead of returning to _prevStepName.
            _currStepName = string.Empty;
            OnClose();
        }
    }

    public override void OnWindow()
    {
        base.OnWindow();

        InstanceAvatar.Get<StageManager>().NextStepName = _nextStepName;
        _currStepName = _prevStepName;

        XmlBaseDoc xml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
        _uiItemSprite.spriteName = xml.GetString(_itemIndex, "SpriteName");
        _uiItemSprite.MakePixelPerfect();

        if (null != _uiItemCount)
        {
            _uiItemCount.text = InstanceAvatar.Get<ItemManager>().GetItemCount(_itemIndex).ToString();
        }

        if (null != _uiItemDesc)
        {
            int index = xml.GetInt(_itemIndex, "Comment");
            _uiItemDesc.text = SlXmlMgr.Instance.GetUIText(index);
        }

        InstanceAvatar.Get<ItemManager>().OnReadyItem(_itemIndex);
    }

    public override void OnClose()
    {
        InstanceAvatar.Get<ItemManager>().DeactiveItem(_itemIndex);

        // The previous step is restored only when the window closes without the item being used.
        if (false == string.IsNullOrEmpty(_currStepName))
        {
            InstanceAvatar.Get<StageManager>().NextStepName = _currStepName;
        }
        _objItemMenu.SetActive(true);
        gameObject.SetActive(false);

        base.OnClose();
    }

    /// <summary>
    /// Removal deactivates the item and shows the menu again, but does not touch the stage's next
    /// step.
    /// </summary>
    public override void OnRemove()
    {
        InstanceAvatar.Get<ItemManager>().DeactiveItem(_itemIndex);

        _objItemMenu.SetActive(true);
        gameObject.SetActive(false);

        base.OnRemove();
    }
}
