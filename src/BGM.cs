using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music player registered by type in InstanceAvatar; Awake adds it and OnDestroy
/// removes it, so only one is expected at a time.
/// </summary>
public class BGM : MonoBehaviour
{
    //---------------------------------------------------------------------------------//
    public AudioClip _currBgm;

    public AudioSource _audioSource;

    public AudioClip _bgmClip;  

    public string _bgmPath;

    //볼륨 처리
    /*
    볼륨 업과 다운은 시작 볼륨값과 목표 도달 시간을 정해서 하여, 수시로 꺼도 처리 가능하게 했음
     */
    protected float _currVolume = 1f;
    /// <summary>
    /// With elapsed equal to the animation time, Update treats the fade as finished and leaves the
    /// volume alone.
    /// </summary>
    protected float _elapsedTime = 1f;
    protected float _startVolume = 1f;
    protected float _targetVolume = 1f;
    public float _animationTime = 1f;

    public float _maxVolume = 1f;//해당 설정값 이상으로는 못올린다
    //---------------------------------------------------------------------------------//
	private void Awake()
	{
        InstanceAvatar.Add(this);                   
	}
	/// <summary>
	/// An injected clip takes priority over _bgmPath; the path route loads asynchronously through
	/// SoundManager.
	/// </summary>
	private void Start()
    {
        //외부에서 주입받았을 경우
        if (_bgmClip != null)
        {
            _currBgm = _bgmClip;
            Play(Singleton<GamePrefManager>.Instance.OnOffBGM);
        }
        else
        {                       
            Play(_bgmPath);
        }
    }

    private void Update()
    {
        //fade in/out
        if (_animationTime <= _elapsedTime) { return; }
        _elapsedTime += Time.deltaTime;
        if (_animationTime < _elapsedTime) { _elapsedTime = _animationTime; }
        // _targetVolume holds the difference, not the goal: fading from 0.2 toward 1 stores 0.8,
        // so at half time the volume is 0.2 + 0.4 = 0.6.
        _audioSource.volume = _startVolume + (_targetVolume * (_elapsedTime / _animationTime));
        // Clamped so a fade can never exceed _maxVolume.
        if (_maxVolume < _audioSource.volume) { _audioSource.volume = _maxVolume; }
    }
    //---------------------------------------------------------------------------------//
    private void OnDestroy()
    {
        InstanceAvatar.Remove<BGM>();        
    }
    //---------------------------------------------------------------------------------//

   
    //---------------------------------------------------------------------------------//
    //현재 BGM 재생/정지
    //요청이 있는 경우만 처리
    public void Play(bool onPlay)
    {
        //현재 플레이 중인 BGM의 AudioClip과 변경할 것들이 다를 경우 변경               
        
            if (_audioSource.clip != _currBgm)
            {
                //기존의 뮤직 정지 편해야 바로 바뀌어짐
                _audioSource.Stop();
            // The clip is swapped even when playback will stay paused, so a later Play(true)
            // starts the new track.
            _audioSource.clip = _currBgm;
            }            

        // Both the request and the player's BGM setting must be on; otherwise the source is
        // paused, not stopped, so it resumes where it left off.
        if(onPlay && Singleton<GamePrefManager>.Instance.OnOffBGM)
        {            
            _audioSource.Play();
            Volume(_currVolume);
        }
        else
        {
            //일시정기 Pause
            _audioSource.Pause();
        }
        
    }
    //new AudioClip으로 재생/정지
    public void Play(AudioClip clip)
    {
        //null 체크
        if (clip == null){ return;}
        //현재 재생 중인 음악이 new AudioClip과 같은 음악인 경우
        if(_currBgm!=null&&_currBgm.name == clip.name){ return; }
        
        _currBgm = clip;

        Play(true);
    }
    //파일 Path로 재생/정지
    public void Play(string bgmPath)
    {
        if (string.IsNullOrEmpty(bgmPath)) { return; }

        //해당 Path에 있는 AudioClip을 구해서 재생한다.
        InstanceAvatar.Get<SoundManager>().GetClip(bgmPath, new Static.functionParam1(PlayBGM));
    }
    protected void GetBGM(object o)
    {
        AudioClip clip = (AudioClip)o;
        if (clip != null)
        {
            _currBgm = clip;
        }
    }
    protected void PlayBGM(object o)
    {        
        Play((AudioClip)o);
    }

    //---------------------------------------------------------------------------------//
    
    //---------------------------------------------------------------------------------//
    //볼륨 설정(animationTime 지정 시 Fade in/out처리함)
    public void Volume(float volume, float animationTime = 1f)
    {
        // Restarts the fade from the current source volume, so a new request mid-fade continues
        // smoothly from where the volume is.
        _currVolume = volume;
        if (_maxVolume < _currVolume) { _currVolume = _maxVolume; }

        _animationTime = animationTime;
        _startVolume = _audioSource.volume;
        _targetVolume = _currVolume - _startVolume;
        _elapsedTime = 0;
    }
}
