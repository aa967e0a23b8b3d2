using UnityEngine;

/// <summary>
/// Plays "StageShake" on the next frame after OnActive; a repeated request restarts the clip from
/// the beginning.
/// </summary>
public class EarthQuake : MonoBehaviour {

	protected Animation _ani;

	public bool IsEarthQuake { get; set; }

	void Awake() {
		IsEarthQuake = false;
	}

	// Use this for initialization
	void Start () {
		_ani = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
		if(IsEarthQuake)
		{
			IsEarthQuake = false;
			
			_ani.enabled = true;
			_ani.Stop();
			_ani.Play("StageShake");
		}
	}

	public void OnActive() {
		IsEarthQuake = true;
	}
}
