using UnityEngine;

/// <summary>
/// 이 스크립트를 통해 하드 코딩되어있는 값을 데이터 테이블로 변경할 수 
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/SlLocal")]
[RequireComponent(typeof(UIWidget))]
public class SlLocalize : MonoBehaviour
{
    public int key;

	bool mStarted = false;

    public string value
	{
		// Null or empty text is ignored, so the widget keeps its current content.
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
                UIWidget widget = this.GetComponent<UIWidget>();
                UILabel lbl = widget as UILabel;
                UISprite sprite = widget as UISprite;

				// If we have a widget, we should change the value
				if (lbl != null)
				{
					// Check to see if this label is used by the UIInput
					UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

					// A label that belongs to a UIInput gets the input's default text instead, so
					// typed input is not overwritten.
					if (input != null && input.label == lbl)
					{
						input.defaultText = value;
					}
					else
					{
						lbl.text = value;
					}
				}
				else if (sprite != null)
				{
					// For a sprite, the looked-up text is used as the sprite name and then resized
					// to its native pixel size.
					sprite.spriteName = value;
					sprite.MakePixelPerfect();
				}
			}
		}
	}

    /// <summary>
    /// OnEnable runs before Start on the first enable, so this flag keeps the first lookup in
    /// Start.
    /// </summary>
    void OnEnable() { if (mStarted) OnLocalize(); }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    public void OnLocalize()
	{
        // A key of 0 means no lookup, and whatever the widget already shows stays.
        if (key != 0) {
            value = SlXmlMgr.Instance.GetUIText(key);
        }
		
	}
}
