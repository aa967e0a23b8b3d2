/*
 * Opens and closes the game's windows and popups from one scene instance reached through
 * InstanceAvatar. Some targets are scene objects assigned in the inspector and are activated,
 * deactivated or told to OnWindow. Others are prefabs loaded by path through ResourceLoader and
 * parented under _popParent or _noticeParent; some are cached in a field so later calls reuse
 * them. Loading methods pass their own entry point as the loader callback and open nothing when no
 * object comes back. Friend and map-editor screens first check a text flag from StringData, then
 * Facebook login, before opening.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMgr : MonoBehaviour
{
    //층구조
    public Transform _popParent;
    /// <summary>
    /// _popParent is the default parent for every loaded window; OnNotice and OnDaily are the only
    /// callers that pass this one instead.
    /// </summary>
    public Transform _noticeParent;

    //모험가,
    public BaseWindow _main_adventurer_win;
    /// <summary>
    /// Stays null until GetAdventurerUI loads the prefab, unless set in the inspector; once filled,
    /// all four adventurer entry points share it.
    /// </summary>
    public AdventurerUI _main_adventurerUI;

    //맵 에디터
    public MapEditorUI _main_mapEditorUI;

    //광물도감
    public Window_Ore _main_window_ore_win;

    //친구목록
    public BaseWindow _main_friend_win;
    /// <summary>
    /// Both friend windows, like the option, pickaxe and power-up popups, are opened with no null
    /// check, so they must be assigned in the scene.
    /// </summary>
    public BaseWindow _main_episode_friend_win;

    //옵션
    public BaseWindow _main_Option_win;

    //미션 리스트(에피소드 클리어후)
    public BaseWindow _main_popup_episodeList;

    //광물강화 팝업
    public GameObject _main_oreUpgrade_pop;

    //맵 에디터 팝업
    public GameObject _main_stageEditor_pop;



    public BasePopup _main_stageStart_pop;

    public BasePopup _main_userStageStart_pop;

    /// <summary>
    /// Filled by OnShop on its first successful load and reused afterwards.
    /// </summary>
    public Popup_Shop _main_shop_pop;
    public BasePopup _main_pickaxe_need_pop;
    public BasePopup _main_powerup_item_buy_pop;
    public BasePopup _main_powerup_itemHelp_popup;
    //우편 수령
    protected BasePopup _main_popup_Post;



    //팝업 one, two btn 
    public GameObject _public_one_btn_pop;
    public GameObject _public_two_btn_pop;
    public UILabel _label_one_btn_ment;
    public UILabel _label_two_btn_ment;
    //미니팝, dirt, 다이아 부족
    public GameObject _minipop_dirt_less;
    public GameObject _minipop_diamond_less;

    //모험가 정보 팝업
    public GameObject _adventurer_info_pop;

    //그레이드 설명팝업
    public GameObject _help_grade_pop;
    //레어도 설명 팝업
    public GameObject _help_reward_pop;

    //dirt  곡괭이 밭
    public GameObject _obj_dirt_pick;
    //dia  곡괭이 밭
    public GameObject _obj_dia_pick;

    //광석업그레이드 메인메뉴
    public GameObject _ore_in_menu_upgrade;
    //광석조합 메인 메뉴
    public GameObject _ore_in_menu_combine;

    //광석업그레이드 확률팝업
    public GameObject _ore_upgrade_info_pop;
    //과학자 고용 팝업
    public GameObject _ore_upgrade_scientist_pop;


    /// <summary>
    /// Resolves through InstanceAvatar on every access instead of caching a reference, so it
    /// follows the registration made in Awake and the removal in OnDestroy.
    /// </summary>
    static public UIMgr Instance
    {
        get
        {
            return InstanceAvatar.Get<UIMgr>();
        }
    }

    void Awake()
    {
        InstanceAvatar.Add(this);
    }

    void OnDestroy()
    {
        InstanceAvatar.Remove<UIMgr>();
    }



    /// <summary>
    /// Loads the adventurer prefab only while the field is null; a null load leaves it null, so the
    /// next call, from any entry point, tries again with that caller's callback.
    /// </summary>
    public AdventurerUI GetAdventurerUI(Static.function callback)
    {

        if (_main_adventurerUI == null)
        {
            _main_adventurerUI = GetWindow<AdventurerUI>("05. Prefabs/02. Adventurer/AdventurerUI", callback );
        }

        return _main_adventurerUI;
    }

    /// <summary>
    /// Each adventurer entry point passes itself as the callback and opens only its own child
    /// window of the shared AdventurerUI; while the UI is not available it does nothing.
    /// </summary>
    public void OnAdventurerMain()
    {
        AdventurerUI ui = GetAdventurerUI( new Static.function( OnAdventurerMain ) );

        if (ui != null)
            ui._adventurerMain.OnWindow();

    }

    public void OnAdventurerCombine()
    {
        AdventurerUI ui = GetAdventurerUI( new Static.function( OnAdventurerCombine ) );

        if (ui != null)
            ui._adventurerCombine.OnWindow();

    }

	public void OnAdventurerSelect()
	{
		AdventurerUI ui = GetAdventurerUI (new Static.function (OnAdventurerSelect));
						
		if (ui != null)
			ui._adventurerSelect.OnWindow ();		
	}
	public void OnAdventurerShop()
	{
        AdventurerUI ui = GetAdventurerUI(new Static.function(OnAdventurerShop));


		if (ui != null)
			ui._adventurerShop.OnWindow ();
	}
    /// <summary>
    /// Unlike the getters around it, this keeps no reference, so each call asks the loader again;
    /// the result may be null.
    /// </summary>
    public UIAdventurerSelect OnShowSelectAdventurer(Static.function callback)
    {
        return GetWindow<UIAdventurerSelect>( "05. Prefabs/02. Adventurer/Mini_Pop_Slt_Adventure", callback );

    }

    /// <summary>
    /// Same lazy pattern as GetAdventurerUI for the ore window: it is loaded once, kept in
    /// _main_window_ore_win and retried while null.
    /// </summary>
    public Window_Ore GetOreUI(Static.function callback)
    {
        if (_main_window_ore_win == null)
        {
            _main_window_ore_win = GetWindow<Window_Ore>("05. Prefabs/13. OreStudy/OreStudy", callback);

        }
        return _main_window_ore_win;
    }


    public void OnMenuOreUpgrade()
    {

        Window_Ore ui = GetOreUI(new Static.function(OnMenuOreUpgrade));


        if (ui != null)
            ui.OnWindow();

    }


    public void OnFriend()
    {
        // The flag is compared as text, so only the exact string "false" blocks the screen and any
        // other value lets it through.
        if (Singleton<StringData>.Instance.GetData("IsOpenContentsFacebook") == "false")
        {
            Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(10037), string.Empty, string.Empty, "Alram" );
            return;
        }

        if (!MonoSingleton<MCFacebook>.Instance.IsAuthentication)
        {
            // Not logged in: shows a message, stores OnFriend in MCFacebook's reserveCallBack and
            // makes the box's OK run FacebookLoginStep.Login; the window itself is not opened on
            // this call.
            var ui = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(13032), string.Empty, string.Empty, "Alram");
            MonoSingleton<MCFacebook>.Instance.reserveCallBack = new Static.function(OnFriend);
            ui.OnOK = FacebookLoginStep.Login;
            return;
        }


        _main_friend_win.OnWindow();
    }


    /// <summary>
    /// Same flag and login gate as OnFriend; it stores itself as the reserved callback and opens
    /// the episode friend window only when both checks pass.
    /// </summary>
    public void OnEpisodeFriend()
    {
        if (Singleton<StringData>.Instance.GetData("IsOpenContentsFacebook") == "false")
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10037), string.Empty, string.Empty, "Alram" );
            return;
        }

        if (!MonoSingleton<MCFacebook>.Instance.IsAuthentication)
        {
            var ui = Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(13032), string.Empty, string.Empty, "Alram" );
            MonoSingleton<MCFacebook>.Instance.reserveCallBack = new Static.function( OnEpisodeFriend );
            ui.OnOK = FacebookLoginStep.Login;
            return;
        }


        _main_episode_friend_win.OnWindow();
    }

    public void OpenEpisodeList()
    {
        if (null == _main_popup_episodeList)
        {
            // The first load opens the popup straight away; if it comes back null the field stays
            // null, so the next call loads again.
            _main_popup_episodeList = GetWindow<Popup_EpisodeList>("05. Prefabs/11. Popup/Popup_EpisodeList", new Static.function(OpenEpisodeList));
            if (null != _main_popup_episodeList)
                _main_popup_episodeList.OnWindow();
        }
        else
            _main_popup_episodeList.OnWindow();
    }


    public MapEditorUI GetMapEditorUI(Static.function callback)
    {
        if (_main_mapEditorUI == null )
        {
            _main_mapEditorUI = GetWindow<MapEditorUI>("05. Prefabs/01. Map/MapEditor", callback );
        }

        return _main_mapEditorUI;
    }

    /// <summary>
    /// Gated like OnFriend but on IsOpenContentsMapEditor with its own message texts; the map
    /// editor prefab is loaded only after both the flag and login checks pass.
    /// </summary>
    public void OnMyMapEditor()
    {
        if (Singleton<StringData>.Instance.GetData("IsOpenContentsMapEditor") == "false")
        {
            Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10016), string.Empty, string.Empty, "Alram" );
            return;
        }

        if (!MonoSingleton<MCFacebook>.Instance.IsAuthentication)
        {
            var ui = Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(13031), string.Empty, string.Empty, "Alram" );
            MonoSingleton<MCFacebook>.Instance.reserveCallBack = new Static.function( OnMyMapEditor );
            ui.OnOK = FacebookLoginStep.Login;
            return;
        }


        MapEditorUI ui2 = GetMapEditorUI( new Static.function( OnMyMapEditor ) );

        if (ui2 != null)
            ui2._popupMyMapEditor.OnWindow();
    }

    /// <summary>
    /// Follows OnMyMapEditor step for step with a different login message, opening the friend map
    /// list from the same cached MapEditorUI.
    /// </summary>
    public void OnFriendMapList()
    {
        if (Singleton<StringData>.Instance.GetData("IsOpenContentsMapEditor") == "false")
        {
            Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(10016), string.Empty, string.Empty, "Alram" );
            return;
        }

        if (!MonoSingleton<MCFacebook>.Instance.IsAuthentication)
        {
            var ui = Popup_MessageBox.Create( SlXmlMgr.Instance.GetUIText(13030), string.Empty, string.Empty, "Alram" );
            MonoSingleton<MCFacebook>.Instance.reserveCallBack = new Static.function( OnFriendMapList );
            ui.OnOK = FacebookLoginStep.Login;
            return;
        }


        MapEditorUI ui2 = GetMapEditorUI( new Static.function( OnFriendMapList ) );

        if (ui2 != null)
            ui2._popupFriendMapList.OnWindow();
    }

    public void OnMenuStageEditor()
    {
        _main_stageEditor_pop.gameObject.SetActive(true);
    }

    public void OffMenuStageEditor()
    {
        _main_stageEditor_pop.gameObject.SetActive(false);
    }


    public void OnOption()
    {
        _main_Option_win.OnWindow();
    }
    
    public void OnShop()
    {
        // Cached after the first successful load; while it is null, each call retries the load
        // with OnShop as the callback.
        if (_main_shop_pop == null)
        {
            _main_shop_pop = GetWindow<Popup_Shop>("05. Prefabs/05. shop/ShopUI", new Static.function(OnShop));

        }

        if (_main_shop_pop != null)
            _main_shop_pop.OnWindow();

    }

    public void OnPickAxeNeed()
    {
        _main_pickaxe_need_pop.OnWindow();
    }

    public void OnPowerUpItemBuy()
    {
        _main_powerup_item_buy_pop.OnWindow();
    }


    //powerup
    public void OnPowerUpItemHelpBuy()
    {
        _main_powerup_itemHelp_popup.OnWindow();
    }

    //mini game slotmachine
    public void OnSlotMechine()
    {
        // Keeps no reference to the slot machine, so every call goes back to the loader with
        // itself as callback.
        Popup_SlotMechine ui2 = GetWindow<Popup_SlotMechine>("05. Prefabs/16. LuckySlot/DailyLuckySlot", new Static.function(OnSlotMechine));

        if (ui2 != null)
            ui2.OnWindow();
    }

    //에피소드 해금
    public void OnOpenEpisode()
    {
        Popup_OpenEpisode ui2 = GetWindow<Popup_OpenEpisode>("05. Prefabs/01. Map/PopUp_Epidode_Open", new Static.function(OnOpenEpisode));

        if (ui2 != null)
            ui2.OnWindow();
    }

    //업적
    public void OnAchievement()
    {
        // Fetched as BasePopup, so only the base OnWindow is used for the achievement screen.
        BasePopup ui2 = GetWindow<BasePopup>("05. Prefabs/03. Achieve/AchieveUI", new Static.function(OnAchievement));

        if (ui2 != null)
            ui2.OnWindow();
    }
    
    //우편 
    public void OnPost()
    {
        // The post popup is cached in a protected field typed as BasePopup, although it is loaded
        // as Popup_Post.
        if (_main_popup_Post == null)
        {
            _main_popup_Post = GetWindow<Popup_Post>("05. Prefabs/17. Post/PostUI", new Static.function(OnPost));
        }

        if (_main_popup_Post != null)
            _main_popup_Post.OnWindow();
    }

    //MAIN
    public UIItemReward OnGetItem()
    {
        // Uses the overload without a callback, which passes true to the loader and returns the
        // component unopened for the caller to drive.
        return GetWindow<UIItemReward>("05. Prefabs/11. Popup/Get Item direction");
    }

    public void OnNotice()
    {
        // Parented under _noticeParent instead of _popParent; it is not cached, so each call loads
        // again.
        Popup_Notice ui = GetWindow<Popup_Notice>("05. Prefabs/11. Popup/10. Notice pop", new Static.function(OnNotice), _noticeParent);

        if (ui != null)
            ui.OnWindow();
    }

    //일일
    public void OnDaily()
    {
        Popup_DailyReward ui = GetWindow<Popup_DailyReward>("05. Prefabs/11. Popup/07. Daily Reward", new Static.function(OnDaily), _noticeParent);

        if (ui != null)
            ui.OnWindow();
    }

    //one btn
    public void OnOneBtnPop()
    {
        // From here on, inspector-assigned popups are shown and hidden by activating their
        // GameObject; each must be assigned or the call fails.
        _public_one_btn_pop.gameObject.SetActive(true);
    }
    
    public void OffOneBtnPop()
    {
        _public_one_btn_pop.gameObject.SetActive(false);
    }

    //two btn
    public void OnTwoBtnPop()
    {
        _public_two_btn_pop.gameObject.SetActive(true);
    }

    public void OffTwoBtnPop()
    {
        _public_two_btn_pop.gameObject.SetActive(false);
    }

    //dirt 부족
    public void OnDirtLess()
    {
        _minipop_dirt_less.gameObject.SetActive(true);
    }
    public void OffDirtLess()
    {
        _minipop_dirt_less.gameObject.SetActive(false);
    }

    //diamond 부족
    public void OnDiamondLess()
    {
        _minipop_diamond_less.gameObject.SetActive(true);
    }
    public void OffDiamondLess()
    {
        _minipop_diamond_less.gameObject.SetActive(false);
    }


    //모험가 info 
    public void OnAdventurerPop()
    {
        _adventurer_info_pop.gameObject.SetActive(true);
    }

    public void OffAdventurerPop()
    {
        _adventurer_info_pop.gameObject.SetActive(false);
    }

    //그레이드 설명 
    public void OnHelpGradePop()
    {
        _help_grade_pop.gameObject.SetActive(true);
        // Invoke finds OffHelpGradePop by name on this component, so renaming that method silently
        // breaks the auto-hide. The popup hides 2.5 seconds after opening, and repeat calls each
        // schedule their own hide.
        Invoke( "OffHelpGradePop", 2.5f );
    }
    public void OffHelpGradePop()
    {
        _help_grade_pop.gameObject.SetActive(false);
    }

    //레어도 설명 팝업
    public void OnHelpRewardPop()
    {
        _help_reward_pop.gameObject.SetActive(true);
        // Same 2.5-second timed hide, referenced by the name string OffHelpRewardPop.
        Invoke( "OffHelpRewardPop", 2.5f );
    }
    public void OffHelpRewardPop()
    {
        _help_reward_pop.gameObject.SetActive(false);
    }

    //dirt pickaxe
    public void OnDirtPickPop()
    {
        _obj_dirt_pick.gameObject.SetActive(true);
    }
    public void OffDirtPickPop()
    {
        _obj_dirt_pick.gameObject.SetActive(false);
    }


    //dia pickaxe
    public void OnDiaPickPop()
    {
        _obj_dia_pick.gameObject.SetActive(true);
    }
    public void OffDiaPickPop()
    {
        _obj_dia_pick.gameObject.SetActive(false);
    }


    //광석강화 메인메뉴
    public void OnInMenuOreUpgrade()
    {
        // The ore upgrade and combine menus are separate scene objects; turning one on does not
        // turn the other off.
        _ore_in_menu_upgrade.gameObject.SetActive(true);
    }

    public void OffInMenuOreUpgrade()
    {
        _ore_in_menu_upgrade.gameObject.SetActive(false);
    }

    //광석조합 메인 메뉴
    public void OnInMenuOreCombine()
    {
        _ore_in_menu_combine.gameObject.SetActive(true);
    }

    public void OffInMenuOreCombine()
    {
        _ore_in_menu_combine.gameObject.SetActive(false);
    }

    //광석업그레이드 확률 팝업
    public void OnInMenuOreInfo()
    {
        _ore_upgrade_info_pop.gameObject.SetActive(true);
    }

    public void OffInMenuOreInfo()
    {
        _ore_upgrade_info_pop.gameObject.SetActive(false);
    }
    
    //과학자 고용 팝업
    public void OnInMenuScientist()
    {
        _ore_upgrade_scientist_pop.gameObject.SetActive(true);
    }

    public void OffInMenuScientist()
    {
        _ore_upgrade_scientist_pop.gameObject.SetActive(false);
    }

    /// <summary>
    /// Synchronous overload: it asks ResourceLoader with the flag true, attaches the object under
    /// Parent or _popParent with INIT, and returns its T component, or null if the root has none.
    /// </summary>
    protected T GetWindow<T>(string path, Transform Parent = null)
    {
        // No null check follows, so this path needs the asset to come back at once.
        UnityEngine.GameObject obj = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(path, true);

        Help.SetParent(obj.transform, Parent == null ? _popParent : Parent, Help.eSetAttachType.INIT);

        return obj.GetComponent<T>();
    }

    /// <summary>
    /// Callback overload: the loader receives the caller's entry point. When no object is returned,
    /// this yields default(T), and callers such as OnShop then open nothing.
    /// </summary>
    protected T GetWindow<T>(string path, Static.function callback, Transform Parent = null)
    {
        UnityEngine.GameObject obj = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>(path, callback);

        if (null != obj)
        {
            Help.SetParent(obj.transform, Parent == null ? _popParent : Parent, Help.eSetAttachType.INIT);

            return obj.GetComponent<T>();
        }

        return default(T);
    }
}
