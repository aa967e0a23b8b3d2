/*
 * Fills SlXmlMgr's tables when the component wakes, including in the editor. Each non-null
 * TextAsset in xmlList is added at once under its asset name. Each name in urlList starts a
 * coroutine that loads an asset bundle and, once the download finishes, adds its main asset's text
 * under that name. If the bundle or its text asset is missing, it adds nothing. Bundle tables
 * therefore arrive after the inline ones.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class SlLoadXml : MonoBehaviour {

    public bool _isLoadFromPatch = false;

    public string[] urlList;
    public TextAsset[] xmlList;

	void Awake () {
        foreach (string url in urlList)
        {
            StartCoroutine(waitLoadXml(url));
        }

        if( null != xmlList )
        {
            foreach (TextAsset asset in xmlList)
            {
                if( asset != null )
                {
                    ReadXml( asset );
                }
            }
        }
	}
    
	public void ReadXml( TextAsset asset ){
        SlXmlMgr.Instance.AddTable( asset.name, asset.text );
	}


    IEnumerator waitLoadXml(string url)
    {
        string fullUrl = "assetbundles/" + url + ".x";

        WWW download;
        if (fullUrl.IndexOf("file://") == 0 || fullUrl.IndexOf("http://") == 0)
        {
            download = new WWW(fullUrl);
        }
        if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            download = new WWW(fullUrl);
        }
        else
        {
            download = new WWW("file://" + Application.dataPath + "/../" + fullUrl);
        }

        yield return download;
        AssetBundle assetBundle = download.assetBundle;
        if(assetBundle != null)
        {
            TextAsset asset = assetBundle.mainAsset as TextAsset;
            if (asset != null)
            {
                SlXmlMgr.Instance.AddTable( url, asset.text );
            }
        }
    }

}
