/*
 * Pages through the _goTutorials objects one at a time, clamped to the array bounds, and shows the
 * next button only while a later page exists; OnClose forwards to the enclosing Popup_Tutorial.
 */
using UnityEngine;

// 스텝 튜토리얼을 관리.
public class TutorialStep : MonoBehaviour {

	protected int _page = 0;
	public GameObject _goNext;
	public GameObject[] _goTutorials = new GameObject[0];

	void OnEnable()
	{
		ShowNextButton();
	}

	public void OnClose()
	{
		// If no Popup_Tutorial ancestor exists, the lookup yields null and this call throws.
		NGUITools.FindInParents<Popup_Tutorial>(gameObject).OnClose();
	}

	public void Prev()
	{
		if(0 < _page)
		{
			--_page;
		}

		Show();
	}

	public void Next()
	{
		if(_goTutorials.Length > _page + 1)
		{
			++_page;
		}

		Show();
	}

	void Show()
	{
		for(int i = 0; i < _goTutorials.Length; i++)
		{
			// Example: with 3 pages and _page 1, only element 1 stays active.
			_goTutorials[i].SetActive(i == _page);
		}

		ShowNextButton();
	}

	void ShowNextButton()
	{
		_goNext.SetActive(2 <= _goTutorials.Length);
		
		// Example: with 3 pages the button shows on pages 0 and 1 and hides on page 2; with 0 or 1
		// pages it is always hidden.
		_goNext.SetActive( _page < (_goTutorials.Length - 1) );
	}
}
