// Stand-in for the ip-check web service at ad.studio.example (/appli/ipcheck.php): answers with the
// country it is given, or an empty body when none is set.
using UnityEngine.Networking;

public static class IpCheckService
{
    public static void Register(string country)
    {
        string body = string.IsNullOrEmpty(country) ? "" : "{\"country_code\":\"" + country + "\"}";
        UnityWebRequest.RegisterService("ad.studio.example", (url, form) => body);
    }
}
