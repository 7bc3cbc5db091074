// Stand-in for the VAMP rewarded video ad plug-in: no videos are fetched; a load makes one ready
// at once and a show plays it to the end, telling the listeners as the real network would.
using System;

public static class VAMPUnitySDK
{
    public interface IVAMPListener
    {
        void VAMPDidReceive(string placementId, string adnwName);
        void VAMPDidFailToLoad(VAMPError error, string placementId);
        void VAMPDidFailToShow(VAMPError error, string placementId);
        void VAMPDidComplete(string placementId, string adnwName);
        void VAMPDidClose(string placementId, string adnwName);
        void VAMPDidExpired(string placementId);
    }

    public interface IVAMPAdvancedListener
    {
        void VAMPLoadStart(string placementId, string adnwName);
        void VAMPLoadResult(string placementId, bool success, string adnwName, string message);
    }

    public enum VAMPError { NO_ADSTOCK, NOT_LOADEDAD }

    const string Network = "stand-in";
    static string placement;
    static IVAMPListener listener;
    static IVAMPAdvancedListener advancedListener;
    static bool ready;

    public static void initialize(string placementId)
    {
        placement = placementId;
        ready = false;
        Console.WriteLine("VAMP initialize: " + placementId);
    }

    public static void setVAMPListener(IVAMPListener l) { listener = l; }
    public static void setAdvancedListener(IVAMPAdvancedListener l) { advancedListener = l; }

    public static bool isReady() { return ready; }

    public static void load()
    {
        Console.WriteLine("VAMP load " + placement + ": video ready");
        ready = true;
        if (advancedListener != null)
        {
            advancedListener.VAMPLoadStart(placement, Network);
            advancedListener.VAMPLoadResult(placement, true, Network, "loaded");
        }
        if (listener != null) listener.VAMPDidReceive(placement, Network);
    }

    public static void show()
    {
        if (!ready)
        {
            Console.WriteLine("VAMP show " + placement + ": no video ready");
            if (listener != null) listener.VAMPDidFailToShow(VAMPError.NOT_LOADEDAD, placement);
            return;
        }
        Console.WriteLine("VAMP show " + placement + ": video played to the end");
        ready = false;
        if (listener != null)
        {
            listener.VAMPDidComplete(placement, Network);
            listener.VAMPDidClose(placement, Network);
        }
    }
}
