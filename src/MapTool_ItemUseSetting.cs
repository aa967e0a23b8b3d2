/// <summary>
/// Popup for choosing which out-game and in-game items a stage allows, each item being a UIToggle
/// tied to an eItemName. On open, SetToggles copies the stage's UseOutGameItem and UseInGameItem
/// lists into the toggles. OnItem flags a change, and the next Update recounts the checked toggles.
/// The labels show each maximum minus its checked count. Save writes the toggle states back into
/// the two stage lists.
/// </summary>
public class MapTool_ItemUseSetting : BasePopup
{
	[System.Serializable()]
	public class ItemToggle
	{
		public eItemName _name;
		public UIToggle _uiToggle;
	}


	public UILabel _uiLabelPowerupInstallCount;
	public UILabel _uiLabelIngameInstallCount;
	/// <summary>
	/// Each label shows this value minus the checked count: 5 with 2 checked shows 3.
	/// </summary>
	public int _maxPowerupInstallCount = 5;
	public int _maxIngameInstallCount = 5;
	public ItemToggle[] _useOutGameItems = new ItemToggle[0];
	public ItemToggle[] _useInGameItems = new ItemToggle[0];

	/// <summary>
	/// OnItem sets this and OnToggles clears it, so counts are rebuilt once per change rather than
	/// every frame.
	/// </summary>
	protected bool _isToggleChanged;
	protected int _currPowerupInstallCount;
	protected int _currIngameInstallCount;

	public override void OnWindow()
	{
		base.OnWindow();

		SetToggles();
	}

	protected override void Update()
	{
		OnToggles();
	}

	public override void OnClose()
	{
		InstanceAvatar.Get<MapTool_Info>().ShowBody();

		base.OnClose();
	}

	public void Save()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		foreach(var item in _useOutGameItems)
		{
			if(item._uiToggle.value == true)
			{
				// The Contains checks keep each item at most once in the stage list; values with
				// no toggle here are left untouched.
				if(stage.UseOutGameItem.Contains((int)item._name) == false)
				{
					stage.UseOutGameItem.Add((int)item._name);
				}
			}
			else
			{
				if(stage.UseOutGameItem.Contains((int)item._name) == true)
				{
					stage.UseOutGameItem.Remove((int)item._name);
				}
			}
		}

		foreach(var item in _useInGameItems)
		{
			if(item._uiToggle.value == true)
			{
				if(stage.UseInGameItem.Contains((int)item._name) == false)
				{
					stage.UseInGameItem.Add((int)item._name);
				}
			}
			else
			{
				if(stage.UseInGameItem.Contains((int)item._name) == true)
				{
					stage.UseInGameItem.Remove((int)item._name);
				}
			}
		}

		// 수정 완료
		Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(16301), string.Empty, string.Empty, "Alram");
	}

	protected void SetToggles()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		int useTogCount = 0;

		// 아웃게임 아이템
		{
			foreach(var item in _useOutGameItems)
			{
				bool isToggle = false;

				// An item counts once even if the stage list holds its value more than once.
				for(int i = 0; i < stage.UseOutGameItem.Count; ++i)
				{
					if((int)item._name == stage.UseOutGameItem[i])
					{
						isToggle = true;
						++useTogCount;
						break;
					}
				}

				// Only toggles whose value differs are written.
				if(item._uiToggle.value != isToggle)
				{
					item._uiToggle.value = isToggle;
				}
			}

			SetPowerupItemCount(_maxPowerupInstallCount - useTogCount);
		}


		useTogCount = 0;
		
		// 인게임 아이템
		{
			foreach(var item in _useInGameItems)
			{
				bool isToggle = false;

				for(int i = 0; i < stage.UseInGameItem.Count; ++i)
				{
					if((int)item._name == stage.UseInGameItem[i])
					{
						isToggle = true;
						++useTogCount;
						break;
					}
				}

				if(item._uiToggle.value != isToggle)
				{
					item._uiToggle.value = isToggle;
				}
			}

			SetIngameItemCount(_maxIngameInstallCount - useTogCount);
		}
	}

	protected void OnToggles()
	{
		if(_isToggleChanged == false)
		{
			return;
		}

		// 파워업 아이템들
		{
			int useTogCount = 0;

			foreach(var item in _useOutGameItems)
			{
				if(item._uiToggle.value == true)
				{
					++useTogCount;
				}
			}

			SetPowerupItemCount(_maxPowerupInstallCount - useTogCount);
		}

		// 인게임 아이템들
		{
			int useTogCount = 0;

			foreach(var item in _useInGameItems)
			{
				if(item._uiToggle.value == true)
				{
					++useTogCount;
				}
			}

			SetIngameItemCount(_maxIngameInstallCount - useTogCount);
		}
		
		_isToggleChanged = false;
	}

	public void OnItem(UIData uiData)
	{
		_isToggleChanged = true;
	}

	public void ResetOutGameItem()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		stage.UseOutGameItem.Clear();

		// SetToggles then recomputes both labels from the emptied list and unchecks every out-game
		// toggle.
		SetPowerupItemCount(_maxPowerupInstallCount);
		SetToggles();
	}

	public void ResetInGameItem()
	{
		var stage = InstanceAvatar.Get<MapTool_Info>().GetStage();

		stage.UseInGameItem.Clear();

		SetIngameItemCount(_maxIngameInstallCount);
		SetToggles();
	}

	protected void SetPowerupItemCount(int count)
	{
		_uiLabelPowerupInstallCount.text = count.ToString();
	}

	protected void SetIngameItemCount(int count)
	{
		_uiLabelIngameInstallCount.text = count.ToString();
	}
}
