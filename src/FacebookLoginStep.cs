/*
 * Static helpers that chain asynchronous Facebook steps through MCFacebook: login, profile fetch,
 * paged loading of app friends, and linking the Facebook ID to the game account on the server.
 * Each step reports through a Static.callBack. Its first element is a bool for login and link
 * results, or an int count for friend pages. The login flows wrap network calls in Indicator.Show
 * with a hash from Help.HashID and turn that hash off when the reply arrives. After a successful
 * login, friends are always fetched in pages of 50 starting at offset 0.
 */
using SimpleJSON;
using UnityEngine;

public class FacebookLoginStep
{
    //자동 로그인
    public static void AutoLogin(Static.callBack callback)
    {
        // Load facebook user id
        if (PlayerPrefs.HasKey(Static._prefKeyFBLogin))
        {
            //인증 유효성 확인
            if (MCFacebook.Instance.IsAuthentication)
            {
                // Both a saved key and valid authentication are required. The login is redone
                // silently with indicator hash 0, and callback(true) is sent only after the friend
                // list has been fully loaded.
                Login(0, delegate(object[] recv)
                {
                    if (!(bool)recv[0]) { callback(false); return; }
                    MCFacebook.Instance.LoginSuccess();

                    long indicatorhash = Help.HashID;
                    Indicator.Show(true, indicatorhash);
                    ReqAppFriendList2(0, 50, delegate(object[] result)
                    {
                        Indicator.Show(false, indicatorhash);
                        callback(true);
                    });

                });
            }
            else
            {
                callback(false);
            }            
        }
        else
        {
            callback(false);
        }
    }
    //----------------------------------------------------------------------//
    public static void Login()
    {
        //인디케이터(대기 상태로 조작 킴)
        long indicatorhash = Help.HashID;
        Indicator.Show(true, indicatorhash);

        Login(indicatorhash, delegate(object[] recv)
        {
            Indicator.Show(false, indicatorhash);
            bool result = (bool)recv[0];
            if (result == false)
            {
                // On failure the pending MCFacebook.reserveCallBack is dropped before LoginFail is
                // reported.
                MCFacebook.Instance.reserveCallBack = null;

                MCFacebook.Instance.LoginFail();
                return;
            }

            MCFacebook.Instance.LoginSuccess();

            // A fresh hash is used for the friend-list indicator; the captured variable is
            // reassigned so the inner closure turns off this second indicator.
            indicatorhash = Help.HashID;
            Indicator.Show(true, indicatorhash);
            ReqAppFriendList2(0, 50, delegate(object[] result2)
            {
                Indicator.Show(false, indicatorhash);
            });
        });        
    }
    /// <summary>
    /// Reports success only after both the login and the profile fetch succeed. If the profile
    /// fetch fails, the user is logged out and callback reports false.
    /// </summary>
    protected static void Login(long indicatorHash, Static.callBack callback)
    {                
        MCFacebook.Instance.Login(indicatorHash, delegate(object[] recv)
        {            
            if ((bool)recv[0])
            {
                MCFacebook.Instance.GetMyProfile(indicatorHash, delegate(object[] profile)
                {
                    bool result = (bool)profile[0];
                    if (result == false)
                    {
                        MCFacebook.Instance.LogOut();
                        callback(false);
                    }
                    else
                    {
                        callback(result);
                    }                                                                                
                });
            }
            else
            {
                callback(false);
            }
        });
    }
    //----------------------------------------------------------------------//
    public static void FacebookLink(Static.callBack callback)
    {
        // When offline, no server link is attempted and callback(true) is returned at once.
        if(Singleton<NetConfig>.Instance.IsOnline)
        {
            //인디케이터(대기 상태로 조작 킴)
            long indicatorhash = Help.HashID;
            Indicator.Show(true, indicatorhash);

            //량쪽의 계정을 연결한다. 
            SlWebAccount.Inst.RequestLinkFacebook(Singleton<UserInfoManager>.Instance.MyUser.UserID, MCFacebook.Instance.ReceivedFbID, delegate(string recvData)
            {
                //인디케이터(대기 상태로 조작 끔)
                Indicator.Show(false, indicatorhash);

                respLinkFacebook recvJson = JsonUtility.FromJson<respLinkFacebook>(recvData);
                // Any failure logs out of Facebook. SameFacebookId returns right after the
                // reversion warning without invoking callback, while other errors reach
                // callback(false) if a callback was given.
                if (recvJson.result != eServerResult.Success)
                {
                    Popup_MessageBox popup = Popup_MessageBox.ShowError(recvJson.result);
                    switch (recvJson.result)
                    {
                        case eServerResult.SameFacebookId:
                            {
                                MCFacebook.Instance.LogOut();
                                MCFacebook.Instance.WarningReversionId();
                                return;
                            }
                           
                        default:
                            {
                                Popup_MessageBox.ShowError(recvJson.result);
                            }
                            break;
                    }                                        
                    MCFacebook.Instance.LogOut();
                    

                    if(callback != null) {callback(false);}
                }
                else
                {
                    //버전 차이 누적을 피하기 위해 결과 받으면 조작 완료
                    Singleton<UserInfoManager>.Instance.MyUser.BaseData.facebookId = MCFacebook.Instance.ReceivedFbID;
                    // On success the local user's facebookId is set to the linked ID before true
                    // is reported.
                    callback(true);
                }
            });
        }
        else 
        {
            callback(true);
        }                
    }
    //----------------------------------------------------------------------//
    public static void ReqAppFriendList(int start, int end)
    {
        ReqAppFriendList(start, end, delegate(object[] recv)
        {
            int count = (int)recv[0];
            // A full page of 50 means more friends may exist, so the next request shifts both
            // bounds by the count, e.g. 0–50 then 50–100; a shorter page ends the chain.
            if (count == 50)
            {
                ReqAppFriendList(start + count, end + count);
            }
            else
            {
                //친구 리스트 최초 1회 조회 판단
                MCFacebook.Instance.IsReqFriendList = true;
                // The recursion stops here, marking the list as fetched and reporting success
                // through MCFacebook.ResultCallback.
                MCFacebook.Instance.ResultCallback(true);
            }
        });
    }
    //----------------------------------------------------------------------//
    public static void ReqAppFriendList2(int start, int end, Static.callBack callback)
    {
        ReqAppFriendList(start, end, delegate(object[] recv)
        {
            int count = (int)recv[0];
            if (count == 50)
            {
                ReqAppFriendList2(start + count, end + count, callback);
            }
            else
            {
                // The fetched flag is set only when a callback was passed.
                if (callback != null)
                {
                    //친구 리스트 최초 1회 조회 판단
                    MCFacebook.Instance.IsReqFriendList = true;
                    callback(true);
                }
            }
        });
    }
    //----------------------------------------------------------------------//
    public static void ReqAppFriendList(int start, int end, Static.callBack callback)
    {
        MCFacebook.Instance.GetAppFriendList(start, end, delegate (object[] recv)
        {
            // Forwards MCFacebook's reply array unchanged, so recv[0] is the page count read by
            // the two paging methods.
            callback(recv);
        });
    }
}
