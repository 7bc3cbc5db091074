/*
 * Holds the persisted player data as static fields shared across the game, and loads, defaults and
 * saves it through PlayerPrefsUtility. OnEnable registers the singleton, picks a screenshot path
 * per platform and starts a coroutine that sets the region code. Init is called from
 * UiMng.OnEnable. It fills userData, the seen-album list and the two ten-entry score tables, seeds
 * the review and reward PlayerPrefs keys, then asks CmnMng to set up ads. Save writes all four
 * collections back, so a caller that changes them must call it to persist the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using MiniJSON;

public class DataMng : MonoBehaviour
{
    public static DataMng mng;
    public static string tweetCommon = "\n#もふキャ #ポメラニアン #もふもふ\n\nもふもふキャッチ";
    public static string tweetUrl = "https://bit.ly/mofucatch";

    /// <summary>
    /// After Init this table holds the keys RoomCnt, RoomCheckCnt, AlbumCnt and AlbumCheckCnt.
    /// </summary>
    public static Dictionary<string, int> userData;
    public static List<int> normalScore;
    public static List<int> hardScore;
    public Sprite[] RoomListItems;
    public Sprite[] AlbumPhotos;
    public static List<int> albumCheckNo;
    /// <summary>
    /// Region code; stays "EN" unless CountryCode replaces it.
    /// </summary>
    public static string Area = "EN";
    public static string imagePath;

    public void OnEnable() {
        mng = this;

        if(Application.platform == RuntimePlatform.Android) {
            imagePath = Application.persistentDataPath + "/screenshot.png";
        } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
            imagePath = Application.temporaryCachePath + "/screenshot.png";
        } else {
            imagePath = "/Users/devuser/Documents/Appli/Unity/MofuCatch/screenshot.png";
        }

        StartCoroutine("CountryCode");
    }

    public void Init() {
        // ユーザーデータ
        userData = PlayerPrefsUtility.LoadDict<string, int>("userData");
        // A count of zero is treated as a fresh install: the defaults are added and written back
        // immediately.
        if(userData.Count == 0) {
            userData.Add("RoomCnt", 0);
            userData.Add("RoomCheckCnt", 0);
            userData.Add("AlbumCnt", 0);
            userData.Add("AlbumCheckCnt", 0);
            PlayerPrefsUtility.SaveDict<string, int>("userData", userData);
        }
        // Album差分テーブル
        albumCheckNo = PlayerPrefsUtility.LoadList<int>("albumCheckNo");
        if(albumCheckNo.Count == 0) {
            PlayerPrefsUtility.SaveList<int>("albumCheckNo", albumCheckNo);
        }
        // スコアNormalテーブル
        normalScore = PlayerPrefsUtility.LoadList<int>("normalScore");
        // Each difficulty gets ten zero slots when nothing is stored.
        if(normalScore.Count == 0) {
            List<int> list = new List<int>();
            list.Add(0);list.Add(0);list.Add(0);list.Add(0);list.Add(0);
            list.Add(0);list.Add(0);list.Add(0);list.Add(0);list.Add(0);
            normalScore = list;
            PlayerPrefsUtility.SaveList<int>("normalScore", normalScore);
        }
        // スコアHardテーブル
        hardScore = PlayerPrefsUtility.LoadList<int>("hardScore");
        if(hardScore.Count == 0) {
            List<int> list = new List<int>();
            list.Add(0);list.Add(0);list.Add(0);list.Add(0);list.Add(0);
            list.Add(0);list.Add(0);list.Add(0);list.Add(0);list.Add(0);
            hardScore = list;
            PlayerPrefsUtility.SaveList<int>("hardScore", hardScore);
        }

        // レビューカウント
        if(!PlayerPrefs.HasKey("recReviewCnt")) {
            PlayerPrefs.SetInt("recReviewCnt", 1);
        }
        // レビュー表示ゲームプレイ回数
        if(!PlayerPrefs.HasKey("recReviewPlayCnt")) {
            PlayerPrefs.SetInt("recReviewPlayCnt", 10);
        }
        // リプレイ日時
        if(!PlayerPrefs.HasKey("recRewardPlayTime")) {
            // Seeded as yesterday, so RedPointMng's comparison with today treats the daily play as
            // not yet done.
            PlayerPrefs.SetString("recRewardPlayTime", DateTime.Today.AddDays(-1).ToString());
        }

        // 広告表示位置
        gameObject.GetComponent<CmnMng>().AdInit();
    }

    /// <summary>
    /// Writes every collection at once, so all four must already be loaded by Init.
    /// </summary>
    public static void Save() {
        PlayerPrefsUtility.SaveDict<string, int>("userData", userData);
        PlayerPrefsUtility.SaveList<int>("albumCheckNo", albumCheckNo);
        PlayerPrefsUtility.SaveList<int>("normalScore", normalScore);
        PlayerPrefsUtility.SaveList<int>("hardScore", hardScore);
    }

    public void CaptureScreenShot() {
        if(Application.platform == RuntimePlatform.Android) {
            ScreenCapture.CaptureScreenshot("screenshot.png");
        } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
            ScreenCapture.CaptureScreenshot("../Library/Caches/screenshot.png");
        } else {
            ScreenCapture.CaptureScreenshot(imagePath);
        }
    }

    // 言語情報取得
    IEnumerator CountryCode() {
        // notGet stays true unless the response carries a non-empty country_code, in which case
        // the time-zone fallback below is skipped.
        bool notGet = true;
        if(Application.internetReachability != NetworkReachability.NotReachable) {
            UnityWebRequest request = UnityWebRequest.Get("https://ad.studio.example/appli/ipcheck.php");
            // Waits at most five seconds for the response.
            request.timeout = 5;
            yield return request.SendWebRequest();
            if(request.isDone) {
                Dictionary<string, object> dict = Json.Deserialize(request.downloadHandler.text) as Dictionary<string, object>;
                if(dict != null && dict.ContainsKey("country_code") &&
                    (string)dict["country_code"] != null && (string)dict["country_code"] != "") {
                    Area = (string)dict["country_code"];
                    notGet = false;
                    Debug.Log("country_code: " + Area);
                }
            }
            request.Dispose();
        }

        // IPアドレス取得できなかった場合
        if(notGet) {
            // The local hour minus the UTC hour gives 9 for a +9 offset. When local time has
            // wrapped past midnight it gives -15 instead, for example 2 - 17 = -15. Both values
            // map to "JP".
            int time = DateTime.Now.Hour - DateTime.UtcNow.Hour;
            if(time == 9 || time == -15) {
                Area = "JP";
            }
            Debug.Log("LanguageSetting: " + Area);
        }

        // リワード広告（赤丸）設定
        if(Area == "JP") {
            CmnMng.mng.RedPointInit();
        }
    }
}
