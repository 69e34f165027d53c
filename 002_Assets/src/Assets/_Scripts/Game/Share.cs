/*
 * Sends WeChat requests from Unity to the Android host activity. Login, Share and ShareInviteMa
 * each pass a query-style string to the activity's WechatCall method, with the exec key naming the
 * action. SharePicture instead calls the activity's SharePicture method with the bare name. On any
 * other platform, every method returns without doing anything. The Java wrappers sit in using
 * blocks so their references are released after each call.
 */
using UnityEngine;

public static class Wechat
{   
    public static void Login()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The running activity comes from UnityPlayer.currentActivity, and its class must
            // define a WechatCall method that takes one string.
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("WechatCall","exec=login");
                }
            } 
        }
    }

    public static void ShareInviteMa(string url, string title, string desc, string roomid,string name,string invitema)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Fields are joined with & in this fixed order after exec=shareInvite, and the values
            // are inserted as they stand.
            string args = string.Format("exec={0}&url={1}&title={2}&desc={3}&name={4}&invitema={5}", "shareInvite", url, title, desc,name,invitema);

            
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("WechatCall", args);
                }
            } 
        }
    }

    public static void Share(string url, string title, string desc, string roomid)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Follows the same scheme with exec=share, and the room id is sent under the roomid
            // key.
            string args = string.Format("exec={0}&url={1}&title={2}&desc={3}&roomid={4}", "share", url, title, desc,roomid);

            
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("WechatCall", args);
                }
            } 
        }
    }

    public static void SharePicture(string picname)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Unlike the other methods, this passes the picture name alone, with no exec key, to a
            // separate SharePicture method on the activity.
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("SharePicture",picname);
                }
            } 
        }
    }
}
