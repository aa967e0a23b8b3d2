/*
 * Singleton holding public pickaxe, dirt coin and diamond coin counts; UpdateUI writes them into
 * their labels, skipping all three when the pickaxe label is unassigned.
 */
using UnityEngine;

public class UserHaveInfo : MonoSingleton<UserHaveInfo>
{
	public int _user_have_pickaxe = 0;
	public int _user_have_dirt_coin = 0;
	public int _user_have_diamond_coin = 0;
	public UILabel _label_have_pickaxe;
	public UILabel _label_have_dirt;
	public UILabel _label_have_dia;

	// Use this for initialization
	void Start () 
	{	}
	
	// Update is called once per frame
	void Update () 
	{	}

	public void UpdateUI()
	{
		if (null != _label_have_pickaxe)
		{
			_label_have_pickaxe.text = _user_have_pickaxe.ToString ();
			_label_have_dirt.text = _user_have_dirt_coin.ToString ();
			_label_have_dia.text = _user_have_diamond_coin.ToString ();
		}
	}
}
