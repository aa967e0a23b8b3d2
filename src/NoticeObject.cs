/*
 * Holds a serializable array of notice entries, each pairing a texture with a link string.
 */
using UnityEngine;

public class NoticeObject : MonoBehaviour
{
    [System.Serializable]
    public class NoticeInfo
    {
        public Texture2D _texture;
        public string _link;
    }

    public NoticeInfo[] _notices = new NoticeInfo[] { };
}
