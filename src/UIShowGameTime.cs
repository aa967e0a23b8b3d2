/*
 * Widget that shows either a remaining time or a remaining turn count. TimeType picks the sprite,
 * suffix text and colors from _timeUiInfos, and Time writes the formatted number.
 */
using UnityEngine;

/// <summary>
/// sprite object 가 Turn UI 로 변경됩니다.
/// </summary>
public class UIShowGameTime : MonoBehaviour {
	public UISprite _uiSprite;
	public UILabel _uiTime;
	public UILabel _uiComment;
	public string _turnString = "turn";
    public string _timeString = "sec";

	[System.Serializable]
	public class ShowGameTimeUIInfo
	{
		public string _spriteName = "ingame_turnBG";
		public Color _timeColor = Color.white;
		public Color _commentColor = Color.white;
	}

	/// <summary>
	/// Indexed by the integer value of eGameTimeType, so it needs entries at the TIME and TURN
	/// positions.
	/// </summary>
	public ShowGameTimeUIInfo[] _timeUiInfos = new ShowGameTimeUIInfo[2];
	
	public int Time{set { _uiTime.text = Help.NumLabel(value); }}
	public eGameTimeType TimeType{
		set{
			switch( value ){
			case eGameTimeType.TIME:
				_uiSprite.spriteName = _timeUiInfos[(int)value]._spriteName;
				_uiSprite.MakePixelPerfect();
                _uiSprite.SetDirty();
				_uiComment.text = _timeString;
				_uiTime.color = _timeUiInfos[(int)value]._timeColor;
				_uiComment.color = _timeUiInfos[(int)value]._commentColor;
				break;
			// Any value other than TIME is drawn with the TURN entry and the turn suffix.
			default:
				_uiSprite.spriteName = _timeUiInfos[(int)eGameTimeType.TURN]._spriteName;
				_uiSprite.MakePixelPerfect();
				_uiComment.text = _turnString;
				_uiTime.color = _timeUiInfos[(int)eGameTimeType.TURN]._timeColor;
				_uiComment.color = _timeUiInfos[(int)eGameTimeType.TURN]._commentColor;
				break;
			}
			// Each widget that has a panel is added to it again after the change.
			if( _uiSprite.panel != null){
				_uiSprite.panel.AddWidget(_uiSprite);
			}
			if( _uiTime.panel != null){
				_uiTime.panel.AddWidget(_uiTime);
			}
			if( _uiComment.panel != null){
				_uiComment.panel.AddWidget(_uiComment);
			}
		}
	}

	void Awake(){
		// Falls back to a UISprite on the same object when none is assigned.
		if( _uiSprite == null ){
			_uiSprite = GetComponent<UISprite>();
		}		
	}
}
