// Stand-in for the UniWebView in-app browser plug-in: no renderer; it keeps the page history,
// raises the page events, and turns addresses of the message schemes into messages.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event MessageReceivedDelegate OnMessageReceived;

    public RectTransform ReferenceRectTransform;

    string userAgent = "Mozilla/5.0 (Linux; Android) WebView";
    List<string> schemes = new List<string> { "uniwebview" };
    List<string> history = new List<string>();
    int current = -1;
    bool raising;
    string pending;

    public void SetUserAgent(string agent) { userAgent = agent; }
    public string GetUserAgent() { return userAgent; }
    /// <summary>
    /// Empty here, as are the back-button and cache calls below; the real UniWebView shows a
    /// loading spinner, handles the back button and clears its cache.
    /// </summary>
    public void SetShowSpinnerWhileLoading(bool flag) { }
    public void SetBackButtonEnabled(bool enabled) { }
    public void AddUrlScheme(string scheme) { schemes.Add(scheme); }
    public void Show() { Console.WriteLine("UniWebView Show"); }
    public void CleanCache() { }

    public void Load(string url)
    {
        Console.WriteLine("UniWebView Load: " + url);
        UniWebViewMessage message = new UniWebViewMessage(url);
        if (schemes.Contains(message.Scheme))
        {
            if (OnMessageReceived != null) OnMessageReceived(this, message);
            return;
        }
        history.RemoveRange(current + 1, history.Count - current - 1);
        history.Add(url);
        current = history.Count - 1;
        Open(url);
    }

    public void GoBack()
    {
        if (current <= 0) return;
        current--;
        Console.WriteLine("UniWebView GoBack: " + history[current]);
        Open(history[current]);
    }

    public void Reload()
    {
        if (current < 0) return;
        Console.WriteLine("UniWebView Reload: " + history[current]);
        Open(history[current]);
    }

    // A navigation asked for during a page event starts once the event's handlers have returned;
    // the page it replaces does not finish.
    void Open(string url)
    {
        if (raising) { pending = url; return; }
        raising = true;
        if (OnPageStarted != null) OnPageStarted(this, url);
        // Each page finishes at once with status 200 in this stub; the real view reports the
        // page's actual status when loading completes.
        if (pending == null && OnPageFinished != null) OnPageFinished(this, 200, url);
        raising = false;
        if (pending == null) return;
        string next = pending;
        pending = null;
        Open(next);
    }
}

public class UniWebViewMessage
{
    public string Scheme { get; private set; }
    public string Path { get; private set; }
    public Dictionary<string, string> Args { get; private set; }

    public UniWebViewMessage(string url)
    {
        Args = new Dictionary<string, string>();
        int sep = url.IndexOf("://");
        Scheme = sep < 0 ? "" : url.Substring(0, sep);
        string rest = sep < 0 ? url : url.Substring(sep + 3);
        int query = rest.IndexOf('?');
        Path = query < 0 ? rest : rest.Substring(0, query);
        if (query < 0) return;
        foreach (string pair in rest.Substring(query + 1).Split('&'))
        {
            if (pair == "") continue;
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            Args[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
    }
}
