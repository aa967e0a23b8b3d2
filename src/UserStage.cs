using UnityEngine;

/// <summary>
/// A stage a player made in the editor. The public fields are what JsonUtility keeps (stUserStage.stageData);
/// the stage itself is _stageText, read into stageXmlData when first needed.
/// </summary>
[System.Serializable]
public class UserStage
{
	public long _stageID;
	public string _userID;
	public int _stageSlot;
	public string _fileName;
	public string _stageText;
	public int _error;
	public bool _isPublic;
	public long _likeCount;
	public long _playCount;

	protected StageXmlData _stageXmlData;
	protected string _stageXmlText;

	public StageXmlData stageXmlData
	{
		get
		{
			CreateStageXmlData();
			return _stageXmlData;
		}
	}

	public string Title
	{
		get
		{
			CreateStageXmlData();
			return (null != _stageXmlData) ? _stageXmlData.Title : string.Empty;
		}
	}

	/// <summary>
	/// Reads _stageText into stageXmlData; called every frame, so it reads again only when the text changed.
	/// </summary>
	public void CreateStageXmlData()
	{
		if(!IsCreated())
		{
			_stageXmlData = null;
			_stageXmlText = null;
			return;
		}

		if(null == _stageXmlData || _stageXmlText != _stageText)
		{
			_stageXmlData = new StageXmlData(_stageText);
			_stageXmlText = _stageText;
		}
	}

	public bool IsCreated()
	{
		return !string.IsNullOrEmpty(_stageText);
	}

	/// <summary>
	/// A copy of the saved fields; the copy reads its own stageXmlData.
	/// </summary>
	public UserStage CopyTo()
	{
		UserStage copy = (UserStage)MemberwiseClone();
		copy._stageXmlData = null;
		copy._stageXmlText = null;
		return copy;
	}
}
