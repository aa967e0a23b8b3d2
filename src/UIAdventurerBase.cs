/*
 * Provides the common adventurer view. LoadAdventurer stores the ID and fills whichever of the
 * portrait, name, grade icons and grid are assigned, using AdventurerList; it dims the portrait
 * when the user does not own that adventurer. OnWindow and OnClose reach BasePopup only when
 * _isPopup is set, so embedded views do not act as popups.
 */
using UnityEngine;

public class UIAdventurerBase : BasePopup {

	protected int _id;
	public bool _isPopup = false;
	public UISprite _uiSpriteAdventurer;
	public UILabel _uiAdventurerName;
	public UIGrid _uiGridGrade;
	public GameObject[] _goGrades = new GameObject[0];
	
	public int ID
	{
		get{ return _id; }
		set{ _id = value;}
	}

	public Adventurer myAdventurer
	{
		get
		{
			// Null when the user does not own this adventurer.
			return AdventurerManager.Instance.GetAdventurer(_id);
		}
	}

	public override void OnWindow ()
	{
		if(_isPopup == true)
		{
			base.OnWindow();
		}
	}

	public override void OnClose()
	{
		if(_isPopup == true)
		{
			base.OnClose();
		}
	}

	public virtual void LoadAdventurer(int index)
	{
		_id = index;
		Adventurer adv = AdventurerManager.Instance.GetAdventurer(_id);

		if(_uiSpriteAdventurer != null)
		{
			// The sprite is set for unowned adventurers too; only the color below differs.
			_uiSpriteAdventurer.spriteName = Singleton<XmlManager>.Instance.GetXml("AdventurerList").GetString(_id.ToString(),"Sprite");

			if(adv == null)
			{
				Color col = Color.black;
				col.a = 0.5f;
				_uiSpriteAdventurer.color = col;
			}
			else
			{
				_uiSpriteAdventurer.color = Color.white;
			}
		}

		if(_uiAdventurerName != null)
		{
			_uiAdventurerName.text = SlXmlMgr.Instance.GetUIText(Singleton<XmlManager>.Instance.GetXml("AdventurerList").GetInt(_id,"String"));
		}

		// Example: Grade 3 with five grade objects activates the first three and hides the other
		// two.
		int grade = Singleton<XmlManager>.Instance.GetXml("AdventurerList").GetInt(_id.ToString(),"Grade");
		for(int i = 0; i< _goGrades.Length ; ++i)
		{
			_goGrades[i].SetActive(i < grade);
		}

		if(_uiGridGrade != null)
		{
			// Asks the grid to lay out again because the number of active grade objects may have
			// changed.
			_uiGridGrade.repositionNow = true;
		}
	}



}
