/*
 * Scene-wide text log on a single UILabel. It is reached through a static instance that Awake
 * registers and OnDestroy clears. If Awake has not run yet, the instance is found lazily with
 * FindObjectOfType.
 */
using UnityEngine;

/// <summary>
/// 입력스트링을 차곡차곡 쌓는 방식 노드레이아웃 처럼 사용
/// _inst.Text = "Alpha";
/// _inst.Text = "Beta";
/// _inst.Text = "Charli";
/// _inst.Text = "Delta";
/// </summary>
public class UIStaticLabel : MonoBehaviour {
	private static UIStaticLabel _inst;

	public static UIStaticLabel Instance{
		get{ 
			if( _inst == null ){
				// Returns null when no UIStaticLabel exists in the scene, and the Text accessors
				// then do nothing.
				_inst = FindObjectOfType<UIStaticLabel>();
				if( _inst != null ){
					_inst.Init();
				}
			}
			return _inst;
		}
	}
	
	protected UILabel _uiLabel;

	void Awake(){
		_inst = this;
		Init();
	}

	void OnDestroy(){
		_inst = null;
	}

	protected void Init(){
		if( _uiLabel == null ){
			_uiLabel = GetComponent<UILabel>();
		}
	}
	
	public static string Text{
		get{ return Instance!=null?Instance._uiLabel.text:string.Empty; }
		set{ 
			if( Instance != null ){
				// A null or empty value clears the label. Any other value is appended with a
				// newline, so "A" followed by "B" gives "A\nB\n".
				if( string.IsNullOrEmpty(value) == true ){
					Instance._uiLabel.text = string.Empty;
				}else{
					Instance._uiLabel.text += value+"\n";
				}
			}
		}
	}
}
