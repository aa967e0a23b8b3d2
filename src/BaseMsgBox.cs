using UnityEngine;

/// <summary>
/// A message box: kept in WindowManager's message-box list while open, so the back key closes it first.
/// </summary>
public class BaseMsgBox : BaseWindow
{
	protected override eWindowType WindowType { get { return eWindowType.MsgBox; } }
}
