/*
 * Opens a URL in an Android Custom Tab by fetching Unity's current activity, building a default
 * CustomTabsIntent and launching it with the URL parsed as an android.net.Uri.
 */
using System;
using UnityEngine;
 
public static class CustomTabs 
{
    public static void LaunchURL( string url)
    {
        // The using blocks release every Java proxy once launchUrl returns.
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
        using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity")) 
        using (AndroidJavaObject customTabsIntent = new AndroidJavaObject("android.support.customtabs.CustomTabsIntent$Builder")) 
        using (AndroidJavaObject tabsIntent = customTabsIntent.Call<AndroidJavaObject>("build")) 
        using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri")) 
        using (AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", url))
        {
            tabsIntent.Call("launchUrl", currentActivity, uri);
        }
    }
}
