/*
 * Purchase confirmation popup for one item, filled from the Item XML table when a caller assigns
 * Item. The setter picks dirt or diamond pricing from the row's BuyType. It then shows the
 * matching balance, the icons, the item name, and the single and five-pack prices, and keeps the
 * index. Buy hands the stored index and the chosen count to buyCallBack and then closes the popup.
 */
using UnityEngine;

public class Popup_BuyItem : BasePopup
{
    /// <summary>
    /// Row index in the Item table, kept by the Item setter so Buy can report it to the callback.
    /// </summary>
    protected int _itemIndex;
    protected int _itemCost;
    /// <summary>
    /// Lowercased BuyType column; a value containing "dirt" means coin pricing, anything else means
    /// diamond pricing.
    /// </summary>
    protected string _buyType;

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    public UILabel _uiGetCoinCount = null;

    public UISprite _uiGetCoinSprite = null;

    public UISprite _uiPriceSprite = null;

    public UISprite _uiPrice5EASprite = null;

    public UILabel _uiItemName = null;

    public UILabel _uiPrice = null;

    public UILabel _uiPrice5EA = null;

    public UISprite[] _uiItemSprites = new UISprite[0];

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    public string _dirtCoinSpriteName = "icon_dirt";
    public string _diaCoinSpriteName = "icon_dia_01";

 
    public int Item
    {
        set
        {
            // 구매할 아이템 인덱스 저장.
            _itemIndex = value;
            XmlBaseDoc itemXml = Singleton<XmlManager>.Instance.GetXml("Item", string.Empty);
            // 소지 코인 종류 출력 결정..
            _buyType = itemXml.GetString(_itemIndex, "BuyType"  ).ToLower();
            // A substring test on the lowercased text, so "Dirt" or "buy_dirt" both count as dirt;
            // every other value falls to diamonds.
            bool isBuyDirt = _buyType.Contains( "dirt" );
            _uiGetCoinSprite.spriteName = isBuyDirt ? _dirtCoinSpriteName : _diaCoinSpriteName;

            // Shows the balance in the currency the item costs: Coin for dirt, Cash for diamonds.
            _uiGetCoinCount.text = Help.NumLabel(isBuyDirt ? Singleton<UserInfoManager>.Instance.Coin : Singleton<UserInfoManager>.Instance.Cash);
            // 가격표시 코인 종류 결정.
            _uiPriceSprite.spriteName = isBuyDirt ? _dirtCoinSpriteName : _diaCoinSpriteName;
            // The five-pack icon copies the single-price icon instead of repeating the choice, so
            // this line must come after the one above.
            _uiPrice5EASprite.spriteName = _uiPriceSprite.spriteName;
            // 사이즈 변하므로. 새로 PixelPerfect.
            _uiPriceSprite.MakePixelPerfect();
            _uiPrice5EASprite.MakePixelPerfect();
            // 출력할 이미지 출력.
            ItemSprite = itemXml.GetString( _itemIndex, "SpriteName");

            // 이름 출력.
            _uiItemName.text = SlXmlMgr.Instance.GetUIText(itemXml.GetInt( _itemIndex, "StringID"));

            // 가격
            _itemCost = itemXml.GetInt( _itemIndex, "Cost" );
            _uiPrice.text = Help.NumLabel( _itemCost );
            // The five-pack price is five times the unit cost with no discount, e.g. a cost of 120
            // shows 600.
            _uiPrice5EA.text = Help.NumLabel( _itemCost * 5 );
        }
    }

    public string ItemSprite
    {
        set
        {
            // Writes only the first two entries of _uiItemSprites, so the array must hold at least
            // two sprites.
            _uiItemSprites[0].spriteName = value;
            _uiItemSprites[0].MakePixelPerfect();
            _uiItemSprites[1].spriteName = value;
            _uiItemSprites[1].MakePixelPerfect();
        }
    }

    /// <summary>
    /// Receives the Item table index and the number of items requested.
    /// </summary>
    public delegate void BuyCallBack( int index, int count );
    public BuyCallBack buyCallBack
    {
        get; set;
    }

    public override void OnWindow()
    {
        base.OnWindow();
    }

    public override void OnClose()
    {
        base.OnClose();
    }
    
    /// <summary>
    /// The callback runs before the popup closes; with no callback assigned the popup just closes.
    /// </summary>
    public void Buy( int count )
    {
        if( null != buyCallBack )
        {
            buyCallBack( _itemIndex, count );
        }

        OnClose();
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
}
