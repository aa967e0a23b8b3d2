/*
 * Sets a 30 fps target frame rate on Awake, and ManagerAwake switches on the three assigned
 * manager objects by activating their GameObjects.
 */
using UnityEngine;

public class AwakeControlManager : MonoBehaviour {

	public GameObject _BM_GoogleAdmob;
    public GameObject _BM_UnityAds;
    public GameObject _BM_GhInApp;
	
	void Awake(){
		Application.targetFrameRate = 30;
	}
    void Start ()
    {



    }

    // Update is called once per frame
    void Update()
    {
    }


    //애드몹예약
    public void On_GoogleAdmobManager()
    {
        _BM_GoogleAdmob.gameObject.SetActive(true);
    }

    //언니에드
    public void On_UnityAds()
    {
        _BM_UnityAds.gameObject.SetActive(true);
    }


    //인앱
    public void On_InApp()
    {
        _BM_GhInApp.gameObject.SetActive(true);
    }

	/// <summary>
	/// Activates them in a fixed order, Admob first; each of the three fields must be assigned in
	/// the inspector.
	/// </summary>
	public void ManagerAwake(){
        On_GoogleAdmobManager();
        On_UnityAds();
        On_InApp();
	}
}
