using UnityEngine;

public class ReactSpringPanel : MonoBehaviour {
	protected SpringPanel _springPanel;
	protected UIPanel _panel;
	
	/// <summary>
	/// Makes sure a SpringPanel exists on this panel, adding one when missing.
	/// </summary>
	void Awake () {
		_panel = this.GetComponent<UIPanel>();
		_springPanel = this.GetComponent<SpringPanel>();
		if( _springPanel == null )_springPanel = this.gameObject.AddComponent<SpringPanel>();
	}
	void Update () {
	}
}
