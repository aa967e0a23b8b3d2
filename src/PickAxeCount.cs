/*
 * Each frame, the pickaxe HUD shows one of two states. While a free-pickaxe period runs, the main
 * label shows its remaining time and the recharge timer label is hidden. Otherwise it shows the
 * pickaxe count, or _maxPickAxeString once the count is above the over-limit read in Start, along
 * with the recharge timer.
 */
using UnityEngine;

public class PickAxeCount : MonoBehaviour
{
    protected int _maxPickAxe = 0;
    
    public UILabel _uiLabel = null;
    public UILabel _uiTime = null;

    protected int _count = -1;

    public string _maxPickAxeString = "MAX";

    void Start()
    {
        _maxPickAxe = Singleton<UserInfoManager>.Instance.OverPickAxe;
    }

    void Update()
    {
        if (0 < FreePickaxeTimer.Instance.GetRemainTime())
        {
            if (_uiTime.enabled)
            {
                _uiTime.enabled = false;
            }

            string freeTimeString = FreePickaxeTimer.Instance.GetRemainTimeStringA();
            // Labels are written only when their text changes, which avoids needless widget
            // updates.
            if (_uiLabel.text != freeTimeString)
            {
                _uiLabel.text = freeTimeString;
            }

            // A value of -1 differs from any non-negative count, so the count label is rewritten
            // as soon as the free period ends.
            _count = -1;
        }
        else
        {
            if (!_uiTime.enabled)
            {
                _uiTime.enabled = true;
            }

            if (Singleton<UserInfoManager>.Instance.PickAxe != _count)
            {
                _count = Singleton<UserInfoManager>.Instance.PickAxe;
                // With an over-limit of 5, a count of 6 shows the max string, and a count of 5
                // shows the number.
                _uiLabel.text = _maxPickAxe < _count ? _maxPickAxeString : Help.NumLabel(_count);
            }

            string strPickaxeTime = PickAxeTimer.Instance.GetRemainTimeStringA();
            if (_uiTime.text != strPickaxeTime)
            {
                _uiTime.text = strPickaxeTime;
            }
        }
    }
    
    public void OnShop()
    {
        // The tab is reserved before the windows close so that the shop opens on the pickaxe
        // goods.
        Singleton<GameInfo>.Instance.ReserveOpenShopTabIndex = eShopGoods.Pickaxe;
        MonoSingleton<WindowManager>.Instance.AllClose();
        UIMgr.Instance.OnShop();
    }
}
