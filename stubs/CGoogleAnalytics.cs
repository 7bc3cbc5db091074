// Stand-in for the Google Analytics plug-in component: the analytics service is not rebuilt, so
// each hit is printed.
using System;
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
    public string appversion;
    public string appname;
    public Tracker analytics = new Tracker();

    public class Tracker
    {
        public void TrackSession(bool start)
        {
            Console.WriteLine("Analytics session " + (start ? "start" : "end"));
        }

        public void TrackAppview(string name)
        {
            Console.WriteLine("Analytics app view: " + name);
        }
    }
}
