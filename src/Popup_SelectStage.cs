/*
 * Builds a popup that lists stage buttons, either story stages from the "StageMapInfo" XML table
 * or user stage files from a folder under the app path. Each button carries its stage path, and
 * its click delegate passes that path to a select method. The select method stores the path and a
 * map mode in the GameInfo singleton, then loads _nextScene if one is set. The Show methods open
 * the window before filling the grid, and OnClose destroys the buttons so the next Show starts
 * from an empty grid.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

public class Popup_SelectStage : BasePopup
{
	public UIPanel   _panel;
	public UIGrid    _uiGrid;
	public GameObject _prefabStage;
	public string _nextScene;

	protected string _toolExtName = ".usr";
	protected string _toolStagePath = "/MyStage/";

	public void ShowStoryStage()
	{
		this.OnWindow();

		CreateStoryStageButtons();
	}

	public void ShowUserStage()
	{
		this.OnWindow();

		CreateUserStageButtons();
	}

	public override void OnClose()
	{
		Clear();

		base.OnClose();
	}

	protected void Clear()
	{
		// Each child is detached before Destroy, which is deferred to the end of the frame.
		// Detaching drops childCount at once; without it this loop would never end.
		while (0 < _uiGrid.transform.childCount)
		{
			Transform child = _uiGrid.transform.GetChild(0);
			child.parent = null;
			Destroy(child.gameObject);
		}
	}

	protected void CreateStoryStageButtons()
	{
		Help.ResetPanel(_panel, null);

		string strPath = "Path";
		string strFieldName = "Name";

		XmlBaseDoc xmlDoc = Singleton<XmlManager>.Instance.GetXml("StageMapInfo", string.Empty);

		int[] IDInt = xmlDoc.GetIDInt();

		for (int i = 0; i < IDInt.Length; ++i)
		{
			GameObject clone = Instantiate(_prefabStage);
			// The name is the zero-padded index, so i = 7 gives "0007".
			clone.name = string.Format("{0:0000}", i);

			UIData uiData = clone.AddComponent<UIData>();

			uiData._str_data = xmlDoc.GetString((object)IDInt[i], strPath);

			UIButton btn = clone.GetComponent<UIButton>();
			EventDelegate _ed = new EventDelegate(this, "SelectStoryStage");
			// The path is bound as the single argument that the named select method receives on
			// click.
			_ed.parameters[0] = new EventDelegate.Parameter(uiData._str_data);
			btn.onClick.Add(_ed);

			btn.GetComponentInChildren<UILabel>().text = xmlDoc.GetString((object)IDInt[i], strFieldName);

			Help.SetParent(clone.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
		}

		_uiGrid.Reposition();
	}

	protected void CreateUserStageButtons()
	{
		Help.ResetPanel(_panel, null);

		string[] stages = GetAllStagePath();

		for (int i = 0; i < stages.Length; ++i)
		{
			GameObject clone = Instantiate(_prefabStage);
			clone.name = string.Format("{0:0000}", i);

			UIData uiData = clone.AddComponent<UIData>();

			uiData._str_data = stages[i];

			UIButton btn = clone.GetComponent<UIButton>();
			EventDelegate _ed = new EventDelegate(this, "SelectUserStage");
			_ed.parameters[0] = new EventDelegate.Parameter(uiData._str_data);
			btn.onClick.Add(_ed);

			// For example, ".../MyStage/Level1.usr" becomes "Level1.usr" and then "Level1".
			string nameTxt = stages[i].Remove(0, stages[i].LastIndexOf("/") + 1);
			nameTxt = nameTxt.Replace(".usr", string.Empty);
			btn.GetComponentInChildren<UILabel>().text = nameTxt;

			Help.SetParent(clone.transform, _uiGrid.transform, Help.eSetAttachType.INIT);
		}

		_uiGrid.Reposition();
	}

	protected void SelectStoryStage(string path)
	{
		Singleton<GameInfo>.Instance.PlayStagePath = path;
		// Story stages open in Editor mode, while user stages open in User mode.
		Singleton<GameInfo>.Instance.MapWork = eMapWork.Editor;
		if(!string.IsNullOrEmpty(_nextScene))
			 SceneManager.LoadScene(_nextScene);
	}

	protected void SelectUserStage(string path)
	{
		Singleton<GameInfo>.Instance.PlayStagePath = path;
		Singleton<GameInfo>.Instance.MapWork = eMapWork.User;
		if(!string.IsNullOrEmpty(_nextScene))
			 SceneManager.LoadScene(_nextScene);
	}

	protected string[] GetAllStagePath()
	{
		List<string> stages = new List<string>();

		string url = GetUserStageFileUrl();
		Help.Log(url);
		// A missing folder is created and an empty list is returned. Otherwise every file in the
		// folder is listed, whatever its extension.
		if (Directory.Exists(url))
		{
			string[] files = Directory.GetFiles(url);

			foreach (string file in files)
			{
				stages.Add(file);
			}
		}
		else
		{
			Directory.CreateDirectory(url);
		}

		return stages.ToArray();
	}

	protected string GetUserStageFileUrl()
	{
		return Singleton<NetConfig>.Instance.GetAppPath() + _toolStagePath;
	}
}
