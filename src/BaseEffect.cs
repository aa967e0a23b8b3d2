/*
 * A UI effect that removes itself when its time runs out. On Start it raises its renderers above
 * everything already drawn in its parent NGUI panel and, if it is an event object, registers a
 * lock with EventCountManager. Update counts _lifeTime down each frame. When _lifeTime reaches
 * zero, EndAni fires the completion callbacks, releases the lock through Reset and destroys the
 * GameObject. Completion can be delivered by reflective method name on targetObject, by the
 * callBack delegate, or both, and each receives fieldData.
 */
using UnityEngine;

public class BaseEffect : MonoBehaviour
{
    //이펙트 종료 후에 송신하는 메서드
    public MonoBehaviour targetObject { get; set; }
    public string functionName { get; set; }
    public object fieldData { get; set; }
    public Static.functionParam1 callBack { get; set; }

    //RenderQueue자동 조절
    protected string _objectName;//Key로 추가
    //추가 RanderQueue 값
    public int _addRenderQueue = 0;

    //부모의 Position 참조(고정)
    public bool _refParentPos = true;

    //이펙트 시간
    public float _lifeTime = 1f;
    //------------------------------------------------------------------------------------------------//
    //이벤트 발생 오브젝트인지 구분한다
    public bool _isEventObject = true;
	//------------------------------------------------------------------------------------------------//
	private void Start()
	{
        _objectName = this.name;

        //RenderQueue 자동 셋팅
        //해당 오브젝트가 소속된 Panel을 구한다.
        UIPanel rootPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        //소속된 Panel의 renderQueue 의 시작값을 참조한다.
        int currRenderQueue = rootPanel.startingRenderQueue;
        //해당 패널의 현재 Renderqueue를 구한다
        foreach (UIDrawCall dc in rootPanel.drawCalls)
        {            
            // The queue ends one above the highest final render queue among the panel's draw
            // calls, or stays at startingRenderQueue if none reach it; e.g. a start of 3000 with
            // draw calls at 3000 and 3004 gives 3005.
            if (dc.finalRenderQueue >= currRenderQueue) { currRenderQueue = dc.finalRenderQueue + 1; }
        }                
        //자신의 Renderer의 renderQueue를 설정한다
        Renderer[] rendererList = GetComponentsInChildren<Renderer>();
        foreach(Renderer entry in rendererList)
        {
            //Material에 renderQueue를 시트한 후 재할당 시킨다.
            entry.sharedMaterial = Instantiate(entry.sharedMaterial) as Material;
            entry.sharedMaterial.renderQueue = currRenderQueue + _addRenderQueue;
        }
        //자신의 Sprite depth를 설정한다.
        UISprite[] spriteList = this.gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in spriteList)
        {
            sprite.depth += _addRenderQueue;
        }
        //----------------------------------------------------
        //이벤트 처리
        if (_isEventObject)
        {
            if (EventCountManager.Instance != null)
            {
                //이벤트 처리 표시
                EventCountManager.Instance.Lock(this);
            }
        }
        
    }
    //------------------------------------------------------------------------------------------------//
    private void Update()
    {
        // Once _lifeTime is below zero nothing more happens; setting it negative in advance turns
        // off the automatic ending.
        if (0 > _lifeTime) { return; }

        _lifeTime -= Time.deltaTime;

        if (0 >= _lifeTime)
        {
            EndAni();
        }
    }
    //------------------------------------------------------------------------------------------------//
    public virtual void Init() { }
    //------------------------------------------------------------------------------------------------//
    public void Reset()
    {
        //Unlock
        if (EventCountManager.Instance != null)
        {
            EventCountManager.Instance.RemoveLock(this);
        }              
    }
    //------------------------------------------------------------------------------------------------//
    //에니메이션 종료
    public void EndAni()
    {
        //Result 콜백
        CallMethod();
        Reset();

        //자신 제거
        GameObject.Destroy(gameObject);
    }
    protected void CallMethod()
    {
        if (null != targetObject && !string.IsNullOrEmpty(functionName))
        {
            Help.SetMethodData(functionName, targetObject, new object[1] { fieldData });
        }
        // Target and name are cleared after the call, so a second CallMethod does not repeat the
        // reflective call.
        targetObject = null;
        functionName = string.Empty;

        //static 함수 connect
        if (null != callBack)
        {
            // The delegate is copied and the field cleared before invoking, so it fires at most
            // once even if the callback leads to another CallMethod.
            Static.functionParam1 callback = callBack;
            callBack = null;

            callback(fieldData);
        }
    }
    //------------------------------------------------------------------------------------------------//
}
