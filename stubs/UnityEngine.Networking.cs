// Stand-in for the Unity engine's web requests (not rebuilt): no internet, so each host name is
// served in-process by a service that the start (or a test) registers; others fail as unreachable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly Dictionary<string, Func<string, Dictionary<string, string>, string>> services =
            new Dictionary<string, Func<string, Dictionary<string, string>, string>>();

        readonly string url;
        readonly Dictionary<string, string> form;

        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url, Dictionary<string, string> form)
        {
            this.url = url;
            this.form = form;
        }

        /// <summary>Host: serves a host name with a function of the address and form fields to the reply body.</summary>
        public static void RegisterService(string host, Func<string, Dictionary<string, string>, string> service)
        {
            services[host] = service;
        }

        internal static void Reset() { services.Clear(); }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new Dictionary<string, string>()); }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, new Dictionary<string, string>(formData.fields)); }

        public void SetRequestHeader(string name, string value) { }

        /// <summary>Releases the request; in-process, there are no native handles to free.</summary>
        public void Dispose() { }

        /// <summary>Answered at once; the coroutine that yields it resumes on the next frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (services.TryGetValue(new Uri(url).Host, out var service))
            {
                downloadHandler.text = service(url, form) ?? "";
            }
            else
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation { isDone = true };
        }
    }
}
