// Stand-in for the SocialConnector sharing plug-in (the phone's share sheet): prints what would be
// shared.
using System;
using System.IO;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Console.WriteLine("Share text: " + text);
            Console.WriteLine("Share url: " + url);
            Console.WriteLine("Share image: " + imagePath + (File.Exists(imagePath) ? " (exists)" : " (missing)"));
        }
    }
}
