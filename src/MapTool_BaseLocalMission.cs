using UnityEngine;

public class MapTool_BaseLocalMission : MonoBehaviour
{
    protected StageMission _mission = null;
    public MapTool_BaseLocalMission()
    {
    }

    public StageMission Mission
    {
        get { return _mission; }
        set { _mission = value; }
    }

    // 설명창을 열면
    //          SetInfo 로 정보를 셋팅하고 UpdateInfo 를 Invoke 시켜 갱신합니다.
    //          StageMission 을 하나만 받아두어서 정보를 그대로 옮겨 적는 식으로 초기화의 흐름을 만듭니다.
    public virtual void OnWindow()
    {
        gameObject.SetActive(true);
        // Clear runs before SetInfo so the previous mission's values are wiped first.
        Clear();

        SetInfo();
        // Invoke finds UpdateInfo by its name string, so renaming it silently stops the refresh
        // 0.2 seconds later.
        Invoke("UpdateInfo", 0.2f);
    }

    public virtual void OnClose() 
    {
        gameObject.SetActive(false);
    }

    public virtual void Init()
    {
        _mission = null;
    }

    protected virtual void Clear()
    { }

    protected virtual void UpdateInfo() // 갱신은 잘 쓰지는 않을 수 있지만 
                                        // Invoke 함수의 접근을 위해 virtual 로 만듭니다.
    { }

    protected virtual void SetInfo()
    { }
}
