using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The daily lucky slot over SlotMechine. A spin uses one of the player's plays (refilled by
/// SlotMechineTimer), or the "06. Xml/SlotMechine" row 1 DiaCost in gems when none is left. The
/// reward row is drawn from the SlotMechineReward table by its Rate weights and sent; the server
/// answers the items (none for a miss), granted when every line has stopped.
/// </summary>
public class Popup_SlotMechine : BasePopup
{
	public SlotMechine _slotMechine;
	public UILabel _uiLabelCount;
	public UILabel _uiLabelTime;
	public UILabel _uiLabelCost;

	protected bool _isPlaying = false;
	protected int _stopLineCount = 0;
	protected int[] _rewardItemIndexes = new int[0];
	protected int[] _rewardItemCounts = new int[0];

	protected int DiaCost
	{
		get
		{
			XmlBaseDoc slotXML = new XmlBaseDoc();
			slotXML.LoadXml("06. Xml/SlotMechine", true);
			return slotXML.GetInt(1, "DiaCost");
		}
	}

	public override void OnWindow()
	{
		base.OnWindow();

		_isPlaying = false;
		_slotMechine.callBack = EndLine;
		_slotMechine.Init();

		if (_uiLabelCost != null)
		{
			_uiLabelCost.text = Help.NumLabel(DiaCost);
		}
	}

	public override void OnClose()
	{
		// The spin is paid for, so the popup stays until it has stopped.
		if (_isPlaying) return;

		base.OnClose();
		Destroy(gameObject);
	}

	protected override void Update()
	{
		if (_uiLabelCount != null)
		{
			_uiLabelCount.text = Singleton<UserInfoManager>.Instance.SlotMechine.ToString();
		}
		if (_uiLabelTime != null)
		{
			_uiLabelTime.text = SlotMechineTimer.Instance.GetRemainTimeStringA();
		}
	}

	// start button
	public void StartSlot()
	{
		if (_isPlaying) return;

		int cost = 0 < Singleton<UserInfoManager>.Instance.SlotMechine ? 0 : DiaCost;
		if (cost > Singleton<UserInfoManager>.Instance.Cash)
		{
			Popup_GoShop minipop = UIMgr.Instance._minipop_diamond_less.GetComponent<Popup_GoShop>();
			minipop.SelectGoods = eShopGoods.Dia;
			minipop.callBack = new Static.function(MonoSingleton<WindowManager>.Instance.AllClose);
			minipop.OnWindow();
			return;
		}

		_isPlaying = true;
		MCSendPacket.Instance.SendStartSlotMechine(DrawReward(), cost, RecvStartSlot);
	}

	/// <summary>Applies the server's answer: the play or gems spent, and the reward the reels land on.</summary>
	protected void RecvStartSlot(object o)
	{
		Recv_StartSlotMechine recv = o as Recv_StartSlotMechine;
		if (recv == null || recv.error != 0)
		{
			_isPlaying = false;
			return;
		}

		if (0 == recv.diaCost)
		{
			Singleton<UserInfoManager>.Instance.SlotMechine -= 1;
		}
		else
		{
			Singleton<UserInfoManager>.Instance.Cash -= recv.diaCost;
		}

		// Item ids of 10000000 or more are no win.
		List<int> indexes = new List<int>();
		List<int> counts = new List<int>();
		for (int i = 0; recv.itemIndexes != null && i < recv.itemIndexes.Length; ++i)
		{
			if (10000000 > recv.itemIndexes[i] && 0 < recv.itemCounts[i])
			{
				indexes.Add(recv.itemIndexes[i]);
				counts.Add(recv.itemCounts[i]);
			}
		}
		_rewardItemIndexes = indexes.ToArray();
		_rewardItemCounts = counts.ToArray();
		_stopLineCount = 0;
		// A miss (no item) lands the reels on mixed icons.
		_slotMechine.StartSlot(0 < _rewardItemIndexes.Length ? _rewardItemIndexes[0] : 10000000);

		if (Singleton<GameInfo>.Instance.IsGameSave)
		{
			Singleton<UserInfoManager>.Instance.MyUser.SaveToLocal();
		}
	}

	/// <summary>A SlotMechineReward id drawn by the Rate weights.</summary>
	public static int DrawReward()
	{
		XmlBaseDoc rewardXml = Singleton<XmlManager>.Instance.GetXml("SlotMechineReward", string.Empty);
		int[] ids = rewardXml.GetIDInt();

		int total = 0;
		foreach (int id in ids)
		{
			total += rewardXml.GetInt(id, "Rate");
		}

		int pick = Random.Range(0, total);
		foreach (int id in ids)
		{
			pick -= rewardXml.GetInt(id, "Rate");
			if (0 > pick) return id;
		}
		return ids[ids.Length - 1];
	}

	/// <summary>Called by each line as it stops; the last one ends the spin.</summary>
	protected void EndLine()
	{
		if (++_stopLineCount < _slotMechine.lineCount) return;

		_isPlaying = false;
		if (0 == _rewardItemIndexes.Length) return;

		int[] itemIndexes = _rewardItemIndexes;
		int[] itemCounts = _rewardItemCounts;
		MCSendPacket.Instance.SendItemUpdate(itemIndexes, itemCounts, (recvData) =>
		{
			UIItemReward popup = UIMgr.Instance.OnGetItem();
			popup.Reward(eLog.Item_DailyReward, itemIndexes, itemCounts);
			popup.OnWindow();
		});
	}
}
