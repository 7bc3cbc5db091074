/*
 * Runs the reward-point portal as a persistent singleton: it sizes a web view panel, slides it in
 * and out with iTween, and passes page messages back to the game. Static fields hold the app and
 * mission secrets, login state, unclaimed points and per-mission progress, and the caller fills
 * them before Initialize runs. Login state comes from the stored UserID; once logged in, GetData
 * seeds each mission's entries and queries the server, and getYetPoint fetches unclaimed points.
 * Game progress is reported through postActionData. Events go back to CallbackScript through
 * SendMessage by method name: RPPortalOpen, RPPlayVideo, RPMissionComplete and RPCloseComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class RedPointSDK : MonoBehaviour
{
    private string rpurl = "https://redpt.jp/";
    private string arg = "AppSecret=";
    /// <summary>
    /// Set in OnEnable; CmnMng reaches postActionData through this reference.
    /// </summary>
    public static RedPointSDK mng;

    public static string AppSecret;
    /// <summary>
    /// Mission keys in the order the caller added them; CmnMng treats index 1 as the mission
    /// credited for a watched video.
    /// </summary>
    public static List<string> MissionSecret = new List<string>();
    public static bool Logined = false;
    /// <summary>
    /// Unclaimed points as last reported by the server; set to 0 when the reply body is empty.
    /// </summary>
    public static int yetPoint;

    /// <summary>
    /// Receiver of every SendMessage callback, so it must be set before Show, any portal message or
    /// any mission completion.
    /// </summary>
    public static MonoBehaviour CallbackScript;

    /// <summary>
    /// Both dictionaries are keyed by mission secret; postActionData reads CompleteFlag by key, so
    /// GetData must have seeded that secret first.
    /// </summary>
    public static Dictionary<string, bool> CompleteFlag = new Dictionary<string, bool>();
    public static Dictionary<string, int> ActionCount = new Dictionary<string, int>();

    /// <summary>
    /// Time of the last GetData; postActionData compares its date with today's to refresh mission
    /// state once the calendar day changes.
    /// </summary>
    private DateTime nowTime;
    private string adid = "";
    private string appBundle = "";

    /// <summary>
    /// True while a rewarded video is loaded and false after one completes; Show sends it to the
    /// portal as RewardVideo.
    /// </summary>
    public static bool rewardVideoFlag = false;
    /// <summary>
    /// Seconds before each server POST is abandoned.
    /// </summary>
    private int timeOut = 15;

    public Canvas canvas;
    public RectTransform TopObj;
    public RectTransform BottomObj;
    public GameObject WebviewContent;
    public RectTransform WebviewObjRectTransform;

    public Button BackButton;
    public Button CloseButton;
    public Button[] BotMenus;

    private UniWebView webView;
    /// <summary>
    /// True from Show until HideComplete, so a repeated Show call doesn't build a second web view.
    /// </summary>
    private bool showFlag;


    void OnEnable()
    {
        DontDestroyOnLoad(this);
        mng = this;
    }

    //初期化Blogin未
    public void Initialize()
    {
        // refPos converts the canvas size to reference units; e.g. reference width 750 on a
        // 375-wide canvas gives 2, so a 375×667 canvas makes the content 750×1334.
        float refPos = canvas.GetComponent<CanvasScaler>().referenceResolution.x / canvas.GetComponent<RectTransform>().sizeDelta.x;
        WebviewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(
            canvas.GetComponent<RectTransform>().sizeDelta.x * refPos,
            canvas.GetComponent<RectTransform>().sizeDelta.y * refPos);
        WebviewContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // On device models containing iPad8 the web view is offset vertically by half of
        // BottomObj's anchored y.
        if (SystemInfo.deviceModel.Contains("iPad8"))
        {
            this.WebviewObjRectTransform.anchoredPosition = new Vector2(0, this.BottomObj.anchoredPosition.y / 2);
        }
        // The height shrinks by both bars' heights plus their absolute offsets, so the web view
        // fills only the space between the top and bottom bars; a width delta of 0 keeps the
        // anchor width.
        WebviewObjRectTransform.sizeDelta = new Vector2(0, -(TopObj.sizeDelta.y + BottomObj.sizeDelta.y + Mathf.Abs(TopObj.anchoredPosition.y) + Mathf.Abs(BottomObj.anchoredPosition.y)));

        this.BackButton.interactable = false;

        // The ad ID arrives asynchronously; until the callback runs adid stays empty, and Show
        // sends whatever value is present at that moment.
        Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) =>
        {
            adid = advertisingId;
        });

        // Escaped because it is inserted as a query value in the login URL.
        appBundle = Uri.EscapeDataString(Application.identifier);


        // A stored UserID means an earlier login, so mission state and points are fetched at once.
        if (RedPointData.LoadString("UserID", "") != "")
        {
            Logined = true;
            this.GetData();
            getYetPoint();
        }
    }
    private void GetData()
    {
        // Missing keys are seeded with false and 0 before the server check so later indexed reads
        // and writes find the mission; existing values are kept.
        for (int i = 0; i < RedPointSDK.MissionSecret.Count; i++)
        {
            if (!RedPointSDK.CompleteFlag.ContainsKey(RedPointSDK.MissionSecret[i]))
            {
                RedPointSDK.CompleteFlag.Add(RedPointSDK.MissionSecret[i], false);
            }
            if (!RedPointSDK.ActionCount.ContainsKey(RedPointSDK.MissionSecret[i]))
            {
                RedPointSDK.ActionCount.Add(RedPointSDK.MissionSecret[i], 0);
            }

            //ログインしてるだけで次のミッションが達成されているか取得する
            this.getCompleteCheck(RedPointSDK.MissionSecret[i]);
        }

        // Stamped as soon as the requests start, not when their replies arrive.
        nowTime = DateTime.Now;
    }

    private void SetWebview()
    {
        // A fresh web view object is made on every Show and destroyed in HideComplete.
        this.webView = new GameObject("UniWebView").AddComponent<UniWebView>();
        this.webView.ReferenceRectTransform = this.WebviewObjRectTransform;
        this.webView.SetUserAgent(this.webView.GetUserAgent() + " fromUnity");
        this.webView.SetShowSpinnerWhileLoading(true);
        this.webView.SetBackButtonEnabled(false);
        // Registering appid makes links with that scheme arrive in OnMessageReceived instead of
        // loading as pages.
        this.webView.AddUrlScheme("appid");


        this.webView.OnPageStarted += (view, url) =>
        {
            // Any page outside the portal hosts opens in the external browser and the web view
            // steps back, so it stays on portal pages.
            if (!IsPortalUrl(url))
            {
                Application.OpenURL(url);
                this.webView.GoBack();
            }

            // While a login page loads with the network available, Close is disabled;
            // OnPageFinished enables it again.
            if (url.IndexOf("login_check.php") != -1 || url.IndexOf("login_complete.php") != -1 || url.IndexOf("amazon.com/ap/signin") != -1)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    this.CloseButton.interactable = false;
                }
            }

            // Bottom menus are locked for every load.
            for (int i = 0; i < this.BotMenus.Length; i++)
            {
                this.BotMenus[i].interactable = false;
            }
        };

        this.webView.OnPageFinished += (view, statusCode, url) =>
        {
            // After an amazon.com /ap/ page finishes loading the menus stay locked; any other page
            // unlocks them.
            if (url.IndexOf("amazon.com/ap/") == -1)
            {
                for (int i = 0; i < this.BotMenus.Length; i++)
                {
                    this.BotMenus[i].interactable = true;
                }
            }

            this.CloseButton.interactable = true;
        };

        this.webView.OnMessageReceived += (view, message) =>
        {

            // The userdata message stores the token and user ID, then runs the same fetches as a
            // login found at startup.
            if (message.Path == "userdata")
            {
                RedPointData.SaveString("Token", message.Args["token"]);
                RedPointData.SaveString("UserID", message.Args["userid"]);
                Logined = true;
                this.GetData();
                getYetPoint();
            }

            // For the appid scheme the path is the target app's id, opened in the platform's
            // store; platforms other than Android and iOS use the Android store link.
            if (message.Scheme == "appid")
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=" + message.Path);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    UnityEngine.Application.OpenURL("itms-apps://itunes.apple.com/app/id" + message.Path);
                }
                else
                {
                    UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=" + message.Path);
                }
            }

            // videoPlay asks the game to play a rewarded video; the outcome comes back through
            // videoResult.
            if (message.Path == "videoPlay")
            {
                CallbackScript.SendMessage("RPPlayVideo");
            }

            // Both logout and caution clear the stored login, but only logout closes the portal.
            if (message.Path == "logout" || message.Path == "caution")
            {
                RedPointData.SaveString("UserID", "");
                RedPointData.SaveString("Token", "");
                Logined = false;
                if (message.Path == "logout")
                {
                    this.Hide();
                }
            }
        };
    }

    private static bool IsPortalUrl(string url)
    {
        Uri uri;
        if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            return false;
        }
        string host = uri.Host.ToLowerInvariant();
        if (host == "redpt.jp" || host.EndsWith(".redpt.jp"))
        {
            return true;
        }
        return (host == "amazon.com" || host.EndsWith(".amazon.com")) && uri.AbsolutePath.StartsWith("/ap/");
    }

    public void Show()
    {
        if (!showFlag)
        {
            showFlag = true;

            CallbackScript.SendMessage("RPPortalOpen");
            this.SetWebview();

            string Token = RedPointData.LoadString("Token", "");

            // The first page carries the app secret, ad ID, bundle, video readiness as True or
            // False and the stored token.
            this.webView.Load(rpurl + "login_check.php?AppSecret=" + AppSecret + "&AdId=" + adid + "&AppBundle=" + appBundle + "&RewardVideo=" + rewardVideoFlag + "&Token=" + Token);

            this.webView.Show();
            // Slides the content from its current y to the canvas height over 0.4 s, with
            // ContentMove called on each tween update.
            iTween.ValueTo(this.WebviewContent, iTween.Hash(new object[]
            {
                    "from", this.WebviewContent.GetComponent<RectTransform>().anchoredPosition.y,
                    "to", this.canvas.GetComponent<RectTransform>().sizeDelta.y,
                    "time", 0.4,
                    "onupdatetarget", base.gameObject,
                    "onupdate", "ContentMove",
                    "oncompletetarget", base.gameObject,
                    "oncomplete", "ShowComplete",
                    "easeType", "linear"
            }));
        }
    }

    private void ShowComplete()
    {

    }

    /// <summary>
    /// Slides back to y 0; the web view is destroyed only when the tween finishes.
    /// </summary>
    public void Hide()
    {
        iTween.ValueTo(this.WebviewContent, iTween.Hash(new object[]
        {
            "from", this.WebviewContent.GetComponent<RectTransform>().anchoredPosition.y,
            "to", 0,
            "time", 0.4,
            "onupdatetarget", base.gameObject,
            "onupdate", "ContentMove",
            "oncompletetarget", base.gameObject,
            "oncomplete", "HideComplete",
            "easeType", "linear"
        }));
    }

    private void HideComplete()
    {
        // showFlag is cleared only after the view is gone, so the next Show builds a new one; the
        // game is then told through RPCloseComplete. A second Hide's tween finds the view gone.
        if (this.webView == null)
        {
            return;
        }
        Destroy(this.webView.gameObject);
        this.webView = null;
        showFlag = false;
        CallbackScript.SendMessage("RPCloseComplete");
    }

    public void ContentMove(float next)
    {
        this.WebviewContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, next);
        // Reassigning the reference rect makes the web view follow the moving panel on each
        // update.
        if (this.webView != null)
        {
            this.webView.ReferenceRectTransform = this.WebviewObjRectTransform;
        }

    }

    /// <summary>
    /// page is a file name without extension, loaded from the portal root with the app secret;
    /// Menu, Back and Reload use the current web view, so they apply only while the portal is
    /// shown.
    /// </summary>
    public void Menu(string page)
    {
        this.webView.Load(rpurl + page + ".php?AppSecret=" + AppSecret);
    }
    public void Back()
    {
        this.webView.GoBack();
    }

    public void Reload()
    {
        // The cache is cleared before reloading so the page is fetched again.
        this.webView.CleanCache();
        this.webView.Reload();
    }

    public void getCompleteCheck(string missionSecret)
    {
        StartCoroutine(getCompleteCheckControl(missionSecret));
    }
    /// <summary>
    /// Posts mode Complete for one mission. A body of true marks it done; any other non-empty body
    /// without Error is parsed as the action count, e.g. 3 sets CompleteFlag false and ActionCount
    /// 3. Network or HTTP errors and Error bodies are only logged and leave the state as it was.
    /// </summary>
    private IEnumerator getCompleteCheckControl(string missionSecret)
    {
        WWWForm f = new WWWForm();
        f.AddField("mode", "Complete");
        f.AddField("AppSecret", AppSecret);
        f.AddField("MissionSecret", missionSecret);
        f.AddField("UserId", RedPointData.LoadString("UserID", ""));
        UnityWebRequest request = UnityWebRequest.Post(rpurl + "mysql/post_unitydata.php", f);
        request.SetRequestHeader("referer", rpurl);
        request.timeout = this.timeOut;
        yield return request.SendWebRequest();

        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            if (request.downloadHandler.text.IndexOf("Error") == -1)
            {
                if (request.downloadHandler.text != null && request.downloadHandler.text != "")
                {
                    if (request.downloadHandler.text == "true")
                    {
                        RedPointSDK.CompleteFlag[missionSecret] = true;
                    }
                    else
                    {
                        RedPointSDK.CompleteFlag[missionSecret] = false;
                        RedPointSDK.ActionCount[missionSecret] = int.Parse(request.downloadHandler.text);
                    }
                }
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
            }
        }
        request.Dispose();
    }

    public void getYetPoint()
    {
        StartCoroutine(getYetPointControl());
    }
    /// <summary>
    /// Posts mode Yet; an empty body sets yetPoint to 0, any other body without Error is parsed as
    /// an integer.
    /// </summary>
    private IEnumerator getYetPointControl()
    {
        WWWForm f = new WWWForm();
        f.AddField("mode", "Yet");
        f.AddField("AppSecret", AppSecret);
        f.AddField("UserId", RedPointData.LoadString("UserID", ""));
        UnityWebRequest request = UnityWebRequest.Post(rpurl + "mysql/post_unitydata.php", f);
        request.SetRequestHeader("referer", rpurl);
        request.timeout = this.timeOut;
        yield return request.SendWebRequest();

        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            if (request.downloadHandler.text.IndexOf("Error") == -1)
            {
                if (request.downloadHandler.text == null || request.downloadHandler.text == "")
                {
                    RedPointSDK.yetPoint = 0;
                }
                else
                {
                    RedPointSDK.yetPoint = int.Parse(request.downloadHandler.text);
                }
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
            }
        }
        request.Dispose();
    }

    public void postActionData(string missionSecret, int count)
    {
        // A day change re-runs GetData, but its requests are still in flight, so the check below
        // uses the flag held before the refresh.
        if (this.nowTime.Date != DateTime.Now.Date)
        {
            this.GetData();
        }
        if (RedPointSDK.CompleteFlag[missionSecret] == false)
        {
            StartCoroutine(postActionDataControl(missionSecret, count));
        }
    }
    /// <summary>
    /// A complete reply marks the mission done, notifies the game with RPMissionComplete and
    /// refreshes unclaimed points; any other reply is parsed as the new count.
    /// </summary>
    private IEnumerator postActionDataControl(string missionSecret, int count)
    {

        WWWForm f = new WWWForm();
        f.AddField("mode", "Action");
        f.AddField("AppSecret", AppSecret);
        f.AddField("MissionSecret", missionSecret);
        f.AddField("Count", count);
        f.AddField("UserId", RedPointData.LoadString("UserID", ""));
        UnityWebRequest request = UnityWebRequest.Post(rpurl + "mysql/post_unitydata.php", f);
        request.SetRequestHeader("referer", rpurl);
        request.timeout = this.timeOut;
        yield return request.SendWebRequest();

        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            if (request.downloadHandler.text.IndexOf("Error") == -1)
            {
                if (request.downloadHandler.text == "complete")
                {
                    RedPointSDK.CompleteFlag[missionSecret] = true;
                    CallbackScript.SendMessage("RPMissionComplete", missionSecret);
                    this.getYetPoint();
                }
                else
                {
                    RedPointSDK.ActionCount[missionSecret] = int.Parse(request.downloadHandler.text);
                }
            }
            else
            {
                Debug.Log(request.downloadHandler.text);
            }
        }
        request.Dispose();
    }

    public void videoResult(bool success)
    {
        // Loads the reward page with VideoResult True or False, so the portal must be open when
        // this runs.
        this.webView.Load(rpurl + "mission_get.php?AppSecret=" + AppSecret + "&VideoResult=" + success);
    }
}
