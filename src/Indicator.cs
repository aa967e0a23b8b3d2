/*
 * Static shortcuts that pass show and close requests on to the shared process-indicator popup
 * instance.
 */
using UnityEngine;

public class Indicator
{
    public static void Show( bool show, object o )
    {
        Popup_Process_Indicator.Instance.Show( show, o );
    }
    public static void Close()
    {
        Popup_Process_Indicator.Instance.Close();
    }
}
