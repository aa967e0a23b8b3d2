/*
 * Shows a friend's profile picture on a child UITexture, and falls back to a child UISprite until
 * the picture exists. Download looks the ID up in UserInfoManager and, if the user is known, asks
 * UserIconDownloader for the texture. While no texture is returned, a coroutine retries every
 * three seconds until Set succeeds. Set returns false only when a UITexture exists and the texture
 * is still missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookPhotoDownload : MonoBehaviour
{
    protected string _facebookID;

    public void Download(string facebookID)
    {
        if (string.IsNullOrEmpty(facebookID)) { return; }
        _facebookID = facebookID;

        //유저 정보에서 사진이 있는지 유무 확인 후 없을 경우 최초 우너 이미지를 표시
        FBUser fbUser = Singleton<UserInfoManager>.Instance.GetFBUser(_facebookID);
        // Unknown Facebook users keep the placeholder sprite and no download is tried.
        if (fbUser == null)
        {            
            Init();
            return;
        }        
        //사진이 없으면 로딩 UI표시
        if (!Set(UserIconDownloader.Instance.Download(facebookID)))
        {       
            try
            {
                StartCoroutine(DownloadCheck());
            }
            catch (System.Exception)
            {

            }            
        }
    }
    //-------------------------------------------------------------------------//
    protected IEnumerator DownloadCheck()
    {
        while (true)
        {
            // Polls every three seconds with no limit; the loop ends when a texture arrives, or
            // when the coroutine stops along with its object.
            yield return new WaitForSeconds(3f);
            if (Set(UserIconDownloader.Instance.Download(_facebookID)))
            {
                break;
            }
        }
    }
    
    protected bool Set(Texture2D tex)
    {
        Init();

        UISprite uiSprite = GetUISprite();
        UITexture uiTexture = GetUITexture();
        if (uiTexture != null)
        {
            if (tex == null)
            {
                uiTexture.enabled = false;
                if (uiSprite != null)
                {
                    uiSprite.enabled = true;
                }
                return false;
            }
            UIPanel targetPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);

            if (tex != null)
            {
                // With a texture, the UITexture is shown with it and the sprite is hidden.
                uiTexture.enabled = true;
                uiTexture.mainTexture = tex;
                if (uiSprite != null) 
                {
                    uiSprite.enabled = false;
                }
                uiTexture.CreatePanel();
            }
            else
            {
                uiTexture.enabled = false;
                if (uiSprite != null)
                {
                    uiSprite.enabled = true;
                    uiSprite.CreatePanel();
                }                
            }            
        }
        else if(uiSprite !=null)
        {
            uiSprite.enabled = true;
        }
        return true;
    }
    //-------------------------------------------------------------------------//
    protected void Init()
    {
        GetUISprite().enabled = true;
        GetUITexture().enabled = false;
    }
    protected UITexture GetUITexture()
    {
        return GetComponentInChildren<UITexture>();
    }
    protected UISprite GetUISprite()
    {
        return GetComponentInChildren<UISprite>();
    }
    //-------------------------------------------------------------------------//    
}
