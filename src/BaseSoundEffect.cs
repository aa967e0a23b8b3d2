using UnityEngine;

public class BaseSoundEffect : MonoBehaviour
{
    //연속 재생용 변수
    protected float _elapsedTime = 0f;
    //딜레이 된 후에 실행 할 경우(0일 경우 바로 실행한다)
	public float _delay = 0f;

    //재생할 경로를 입력 받음
    public string _soundPath = string.Empty;
    //볼륨
    public float _volume = 1f;    
	//------------------------------------------------------------------------------------------------//
	private void Update()
	{
        //재생할 Path가 없을 경우 처리하지 않음
        if (string.IsNullOrEmpty(_soundPath)) { return; }
        //딜레이 알고리즘
        if (_delay < _elapsedTime) { return; }

        // After playing, elapsed is pushed past _delay so the early return in Update keeps it from
        // playing again until Init resets it.
        _elapsedTime += Time.deltaTime;
        if (_delay <= _elapsedTime) { _elapsedTime = _delay + 1f; Play(); }
	}
	//------------------------------------------------------------------------------------------------//
    public void Init()
    {
        _elapsedTime = 0f;
        // A zero or negative delay plays immediately here; elapsed is then pushed past _delay so
        // Update does not play it again on the first frame.
        if (_delay <= 0f) { _elapsedTime = _delay + 1f; Play(); }
    }
    //---------------------------------------------------------------------------------//
    //경로의 사운드를 효과음으로 재생한다.
    public void PlaySound(string soundPath)
    {
        if (string.IsNullOrEmpty(soundPath)) { return; }
        InstanceAvatar.Get<SoundManager>().PlayEffectSound(soundPath, _volume);
    }
    //---------------------------------------------------------------------------------//
    protected void Play()
    {
        if (string.IsNullOrEmpty(_soundPath)) { return; }
        PlaySound(_soundPath);
    }   
    //---------------------------------------------------------------------------------//
}
