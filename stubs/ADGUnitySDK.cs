// Stand-in for the ADG ad network plug-in (banner, rectangle and interstitial units): no ads are
// fetched; each unit keeps its settings, prints what happens to it, and sends the callbacks the
// game listens for to the object named MessageObjName.
using System;
using UnityEngine;

static class ADGMessage
{
    public static string Id(string android, string ios)
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ? ios : android;
    }

    public static void Send(string objName, string method, string id)
    {
        GameObject target = GameObject.Find(objName);
        if (target != null) target.transform.SendMessage(method, id);
    }

    // A load: the unit's ad arrives at once.
    public static void Load(string unit, string id, string objName)
    {
        Console.WriteLine("ADG " + unit + " " + id + ": loaded");
        Send(objName, "ADGReceiveAd", id);
    }
}

public static class ADGUnitySDK_BN
{
    public static string AndroidLocationID, IOSLocationID, AdType, Horizontal, Vertical, MessageObjName;
    public static float Scale, X, Y;
    public static int Width, Height;
    public static bool IsIOSEasyPosition, IsExpandFrame, Hidden;
    public static bool shown;   // host: whether the banner is on screen
    static bool ready;

    static string Id { get { return ADGMessage.Id(AndroidLocationID, IOSLocationID); } }

    public static void initADG()
    {
        ready = true;
        Console.WriteLine("ADG banner " + Id + ": initialised");
        loadADG();
        if (!Hidden) showADG();
    }

    public static bool canCallADG() { return ready; }

    public static void loadADG()
    {
        ADGMessage.Load("banner", Id, MessageObjName);
    }

    public static void showADG()
    {
        shown = true;
        Console.WriteLine("ADG banner " + Id + ": shown");
    }

    public static void hideADG()
    {
        shown = false;
        Console.WriteLine("ADG banner " + Id + ": hidden");
    }

    public static void finishADG()
    {
        ready = false;
        shown = false;
        Console.WriteLine("ADG banner " + Id + ": finished");
    }
}

public static class ADGUnitySDK_RC
{
    public static string AndroidLocationID, IOSLocationID, AdType, Horizontal, Vertical, MessageObjName;
    public static float Scale, X, Y;
    public static int[] Margin;
    public static bool IsIOSEasyPosition, IsExpandFrame, Hidden;
    public static bool shown;   // host: whether the rectangle is on screen

    static string Id { get { return ADGMessage.Id(AndroidLocationID, IOSLocationID); } }

    public static void initADG()
    {
        Console.WriteLine("ADG rectangle " + Id + ": initialised");
        loadADG();
        if (!Hidden) showADG();
    }

    public static void loadADG()
    {
        ADGMessage.Load("rectangle", Id, MessageObjName);
    }

    public static void showADG()
    {
        shown = true;
        Console.WriteLine("ADG rectangle " + Id + ": shown");
    }

    public static void hideADG()
    {
        shown = false;
        Console.WriteLine("ADG rectangle " + Id + ": hidden");
    }

    public static void finishADG()
    {
        shown = false;
        Console.WriteLine("ADG rectangle " + Id + ": finished");
    }
}

public static class ADGUnitySDK_IS
{
    public static string AndroidInterLocationID, IOSInterLocationID, MessageObjName;
    public static int BackgroundType, CloseButtonType, Span;
    public static bool IsPercentage, IsPreventAccidentClick, IsInterstitialFullScreen;
    static bool ready, loaded;

    static string Id { get { return ADGMessage.Id(AndroidInterLocationID, IOSInterLocationID); } }

    public static void initInterADG()
    {
        ready = true;
        Console.WriteLine("ADG interstitial " + Id + ": initialised");
    }

    public static bool canCallADG() { return ready; }

    public static void loadInterADG()
    {
        loaded = true;
        ADGMessage.Load("interstitial", Id, MessageObjName);
    }

    // The user closes a shown interstitial at once.
    public static void showInterADG()
    {
        if (!loaded)
        {
            Console.WriteLine("ADG interstitial " + Id + ": none ready to show");
            return;
        }
        loaded = false;
        Console.WriteLine("ADG interstitial " + Id + ": shown");
        Console.WriteLine("ADG interstitial " + Id + ": closed");
        ADGMessage.Send(MessageObjName, "ADGInterstitialClose", Id);
    }

    public static void finishInterADG()
    {
        ready = false;
        loaded = false;
        Console.WriteLine("ADG interstitial " + Id + ": finished");
    }
}
