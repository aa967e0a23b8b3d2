/*
 * Research tab header showing free and total scientists plus the coin and diamond balances. Update
 * polls the managers every frame and rewrites a label only when its cached value differs; the -1
 * starting values force the first write. BuyScientist opens the purchase window unless the maximum
 * is reached.
 */
using UnityEngine;

public class Tab_OreResearch : TabWindow
{
    public UILabel _uiLabelCurrScientist;

    public UILabel _uiLabelDirtCoin;

    public UILabel _uiLabelDiaCoin;

    public UIBuyScientist _popBuyScientist;

    protected int _currScientistCount = -1;

    protected int _currResearchingCount = -1;

    protected int _dirtCoin = -1;

    protected int _diaCoin = -1;

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    public UIOreCube[] _oreCubes = new UIOreCube[0];

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    public override void OnWindow()
    {
        base.OnWindow();
        UpdateScientistCount();
    }

    protected override void Update()
    {
        UpdateScientistCount();

        // The coin labels may be unassigned and are skipped if so; the scientist label has no such
        // check.
        if( _uiLabelDirtCoin != null && _dirtCoin != Singleton<UserInfoManager>.Instance.Coin )
        {
            _dirtCoin = Singleton<UserInfoManager>.Instance.Coin;
            _uiLabelDirtCoin.text = Help.NumLabel(_dirtCoin);
        }

        if( _uiLabelDiaCoin != null && _diaCoin != Singleton<UserInfoManager>.Instance.Cash )
        {
            _diaCoin = Singleton<UserInfoManager>.Instance.Cash;
            _uiLabelDiaCoin.text = Help.NumLabel( _diaCoin);
        }
    }

    protected void UpdateScientistCount()
    {
        if (_currScientistCount != OreManager.Instance.ScientistCount || _currResearchingCount != OreManager.Instance.ResearchingCount)
        {
            _currScientistCount = OreManager.Instance.ScientistCount;
            _currResearchingCount = OreManager.Instance.ResearchingCount;
            // Free scientists over total: 5 scientists with 2 researching shows "3 / 5".
            _uiLabelCurrScientist.text = string.Format("{0} / {1}", _currScientistCount - _currResearchingCount, _currScientistCount);
        }
    }

    public void BuyScientist()
    {
        // At or above MaxScientistCount, text 12027 is shown and the purchase window stays closed.
        if (Singleton<StringData>.Instance.GetInt("MaxScientistCount") <= OreManager.Instance.ScientistCount)
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(12027), "UIErrorSnd", string.Empty,"Alram");
            return;
        }
        _popBuyScientist.OnWindow();
    }

    /*###### ScriptGenerator Write Source Start ######*/
    /*###### ScriptGenerator Write Source End ######*/
}
