/*
 * Loading screen that fills its slider in two halves: a timed wait drives the first half, then the
 * asynchronous load of SceneName drives the second. The static timers carry across instances.
 * LoadScene stamps the start time, OnDestroy stores the time elapsed until this screen is
 * destroyed, and the next screen's Start subtracts that from its own wait. Start also shows one
 * random tip, closes the process indicator and resets window-manager state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Popup_LoadingScene : MonoBehaviour
{
    public string SceneName { get; set; }

    /*###### ScriptGenerator Write VariableForEditor Start ######*/
    public SceneChanger _sceneChanger = null;

    /// <summary>
    /// Real time at which LoadScene started loading; shared by all loading screens.
    /// </summary>
    protected static float _startLoadTime = 0;

    /// <summary>
    /// Seconds from the last LoadScene call until that screen was destroyed, taken off the next
    /// screen's wait.
    /// </summary>
    protected static float _preLoadedTime = 0;

    protected static float _endLoadTime = 0;

    protected float _elapsedTime = 0;

    protected float _loadProgress = 0.5f;

    public UILabel _uiLabelTip = null;

    public UISlider _uiSlider = null;

    public float _waitTime = 3f;

    public GameObject[] _goTips = new GameObject[0];

    /*###### ScriptGenerator Write VariableForEditor End ######*/

    void Start()
    {
        _uiSlider.value = 0f;
        float defaultWaitTime = _waitTime + _preLoadedTime;

        // Example: a wait of 3 and a previous load of 1.2 leaves 1.8 seconds; a previous load of 3
        // or more leaves 0.01, so the division in Update never uses zero.
        if (_waitTime > _preLoadedTime)
        {
            _waitTime -= _preLoadedTime;
        }
        else
        {
            _waitTime = 0.01f;
        }
        
        if( 0 < _goTips.Length )
        {
            // Range with int bounds excludes the upper value, so the index always falls inside the
            // array.
            _goTips[ UnityEngine.Random.Range( 0, _goTips.Length ) ].SetActive( true );
        }
        Indicator.Close();
        MonoSingleton<WindowManager>.Instance.callbackPause = null;
        MonoSingleton<WindowManager>.Instance.OnFrontAds();
        MonoSingleton<WindowManager>.Instance.OffBanner();
        MonoSingleton<WindowManager>.Instance.OnBanner();

        MonoSingleton<WindowManager>.Instance.AllClear();
    }

    void Update()
    {
        // After the wait, load progress fills the upper part of the slider: progress 0.6 with a
        // share of 0.5 gives 0.8.
        if (_waitTime <= _elapsedTime)
        {
            _uiSlider.value = (1f - _loadProgress) + _sceneChanger.asyncOperation.progress * _loadProgress;
        }
        else
        {
            _elapsedTime += Time.deltaTime;
            if (_waitTime <= _elapsedTime)
            {
                _elapsedTime = _waitTime;
                // Runs once, on the frame the wait runs out; from then on the first branch is
                // taken, because _elapsedTime is pinned to _waitTime.
                LoadScene();
            }
            // First half: 0.9 of 1.8 seconds elapsed gives 0.25.
            _uiSlider.value = _elapsedTime / _waitTime * 0.5f;
        }
    }

    void OnDestroy()
    {
        if (MonoSingleton<WindowManager>.Instance != null)
        {
            MonoSingleton<WindowManager>.Instance.OffBanner();
        }

        // Stored for the next loading screen; measured in real time, so it includes any time the
        // game ran paused or slowed.
        _preLoadedTime = Time.realtimeSinceStartup - _startLoadTime;
        
    }

    protected void LoadScene()
    {
        _startLoadTime = Time.realtimeSinceStartup;
        _sceneChanger.asyncOperation = SceneManager.LoadSceneAsync(SceneName);
    }

    public static Popup_LoadingScene Create(string sceneName)
    {
        GameObject go = Singleton<ResourceLoader>.Instance.GetAsset<GameObject>("05. Prefabs/14. Loading/loading_panel_15", true);
        Help.SetParent(go.transform, InstanceAvatar.Get<PopupPosition>().transform, Help.eSetAttachType.INIT);

        Popup_LoadingScene popup = go.GetComponent<Popup_LoadingScene>();
        popup.SceneName = sceneName;
        return popup;        
    }
}
