using UnityEngine;

/// <summary>
/// The clear popup's stars as the text screen shows them (a stand-in for the star animation's art): while
/// the clip "stage_clear_starN" plays or has played, the first N star sprites under this object are shown.
/// </summary>
public class ClearStarsView : MonoBehaviour
{
	void Update()
	{
		Animation ani = GetComponent<Animation>();
		string clip = ani.playingClipName;
		if (string.IsNullOrEmpty(clip) || false == clip.StartsWith("stage_clear_star"))
			return;
		int stars = int.Parse(clip.Substring("stage_clear_star".Length));
		for (int i = 0; i < transform.childCount; ++i)
			transform.GetChild(i).gameObject.SetActive(i < stars);
	}
}
