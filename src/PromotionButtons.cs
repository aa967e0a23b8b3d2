/*
 * Keeps a grid of promotion buttons in step with PromotionManager. Start asks for a promotion
 * check, and the response fetches the list over the web when online, stores it and builds one
 * button per active promotion. Each frame, Update removes buttons whose promotion has gone or is
 * inactive, and rebuilds the grid if an active promotion has no button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PromotionButtons : MonoBehaviour
{
    protected Dictionary<int, GameObject> _promotionObjects = new Dictionary<int, GameObject>();
    
    /// <summary>
    /// Holds keys to delete, because the dictionary cannot change while it is being enumerated.
    /// </summary>
    protected List<int> _endPromotionLIST = new List<int>();

    public UIGrid _uiGrid = null;
    public GameObject _goPromotionBtn = null;

    public Transform _popupParent = null;

	void Start ()
    {
        MonoSingleton<PromotionManager>.Instance.CheckPromotion(RespCheckPromotion);
    }

    void Update()
    {
        if(0 < _promotionObjects.Count)
        {
            // Only collects keys here; the removal happens in the next loop.
            foreach(int key in _promotionObjects.Keys)
            {
                stPromotion promotion = MonoSingleton<PromotionManager>.Instance.GetPromotion(key);

                if(null == promotion || false == MonoSingleton<PromotionManager>.Instance.IsActivePromotion(key))
                {
                    _endPromotionLIST.Add(key);
                }
            }
        }

        foreach(int id in _endPromotionLIST)
        {
            GameObject goPromotion = _promotionObjects[id];
            _promotionObjects.Remove(id);
            Help.Destroy(goPromotion);
        }

        // The grid is repositioned only when something was removed, and the list is cleared each
        // frame.
        if(0 < _endPromotionLIST.Count)
        {
            _uiGrid.Reposition();
        }
        _endPromotionLIST.Clear();

        foreach(stPromotion promotion in MonoSingleton<PromotionManager>.Instance.Promotions)
        {
            if(MonoSingleton<PromotionManager>.Instance.IsActivePromotion(promotion.promotionId))
            {
                if(false == _promotionObjects.ContainsKey(promotion.promotionId))
                {
                    // A single missing button rebuilds the whole grid, so the loop stops after the
                    // first.
                    CreatePromotion();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 프로모션 서버에서 정보 가져오기 완료
    /// </summary>
    protected void RespCheckPromotion(object o)
    {
        StartRecvPromotion();
    }

    protected void CreatePromotion()
    {
        // Old buttons and map entries are dropped before the rebuild, so no stale objects remain.
        _promotionObjects.Clear();
        Help.RemoveAllChild(_uiGrid.transform);

        foreach(stPromotion promotion in MonoSingleton<PromotionManager>.Instance.Promotions)
        {
            if(MonoSingleton<PromotionManager>.Instance.IsActivePromotion(promotion.promotionId))
            {
                CreatePromotion(promotion);
            }
        }

        _uiGrid.Reposition();
    }

    protected void CreatePromotion(stPromotion pro)
    {
        GameObject go = GameObject.Instantiate(_goPromotionBtn) as GameObject;
        // Names follow the child count at creation: "00", "01" and so on.
        go.name = string.Format("{0:00}", _uiGrid.transform.childCount);

        UIButton btn = go.GetComponentInChildren<UIButton>();
        // The button carries the promotion ID for its click handler.
        btn.gameObject.GetComponent<UIData>()._num_data = pro.promotionId;
        
        Help.SetParent(go.transform, _uiGrid.transform, Help.eSetAttachType.INIT);

        if(false == _promotionObjects.ContainsKey(pro.promotionId))
        {
            _promotionObjects.Add(pro.promotionId, null);
        }
        
        // A repeated promotion ID replaces the stored button, and the earlier object stays in the
        // grid.
        _promotionObjects[pro.promotionId] = go;
    }

    protected void Empty(object o)
    {
        
    }

    protected void StartRecvPromotion()
    {
        if(Singleton<NetConfig>.Instance.IsOnline)
        {
            // When offline, no request is made and no buttons are built.
            SlWebPromotion.Inst.RequestPromotionList(Singleton<GameInfo>.Instance.userId, RespPromotion);
        }
    }

    protected void RespPromotion(string json)
    {
        respPromotionList retPLAY = JsonUtility.FromJson<respPromotionList>(json);

        // A non-zero result leaves the manager's list and the buttons untouched.
        if (0 != retPLAY.result)
        {
            return;
        }

        MonoSingleton<PromotionManager>.Instance.SetPromotionList(retPLAY.listPromotion);

        CreatePromotion();

        // Re-checks after the list is stored, with a callback that does nothing.
        MonoSingleton<PromotionManager>.Instance.CheckPromotion(Empty);
    }

    public void SelectPromotion(int id)
    {
        Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/15. UI/07. Promotion", (o) =>
        {
            GameObject go = o as GameObject;
            Help.SetParent(go.transform, _popupParent, Help.eSetAttachType.RESTORE);
            // The ID is set after the popup is attached under _popupParent.
            go.GetComponent<Popup_Promotion>().promotionID = id;
        }, true);
    }
}
