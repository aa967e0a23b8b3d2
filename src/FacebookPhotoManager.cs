/*
 * A lazily created cache of textures keyed by string, registered with InstanceAvatar on first
 * access to Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookPhotoManager 
{
    protected Dictionary<string/*facebookID*/, Texture2D> _photos = new Dictionary<string, Texture2D>();

    public static FacebookPhotoManager Instance
    {
        get
        {
            FacebookPhotoManager temp = InstanceAvatar.Get<FacebookPhotoManager>();
            if (temp == null)
            {
                temp = new FacebookPhotoManager();
                InstanceAvatar.Add(temp);
            }
            return temp;
        }
    }
    
    //키 값으로 등록 한다(페이스북은 고유 ID, Url 이미지 파일 명)
    public void Add(string key, Texture2D tex)
    {
        // Add overwrites any texture already stored under the same key.
        if (!_photos.ContainsKey(key))
        {
            _photos.Add(key, null);
        }
        _photos[key] = tex;
    }
    //키 값으로 가져온다
    public Texture2D Get(string key)
    {
        // Missing keys yield null instead of throwing.
        return _photos.ContainsKey(key)? _photos[key] : null;
    }
}
