/*
 * Handles ranking-screen taps with the same press-then-release hit test as the other menus.
 * processFlag is set before acting, then cleared by whichever path finishes: right away for the
 * mode switches and the leaderboard, by StartMng.Init for TopBtn, and at the end of ShareCtr for
 * sharing.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RankingMenu : MonoBehaviour
{
    void OnMouseDown()
    {
        if (!CmnMng.clickFlag && !CmnMng.processFlag)
        {
            CmnMng.clickFlag = true;
        }
    }

    void OnMouseUp()
    {
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        CmnMng.clickFlag = false;

        if (CmnMng.processFlag == false && CmnMng.collider2d != null && CmnMng.collider2d.name == name)
        {
            CmnMng.processFlag = true;

            if (name == "HardBtn")
            {
                RankingMng.HardMode = true;
                UiMng.mng.rankingMng.PageChange();
                CmnMng.processFlag = false;
            }
            if (name == "NormalBtn")
            {
                RankingMng.HardMode = false;
                UiMng.mng.rankingMng.PageChange();
                CmnMng.processFlag = false;
            }
            if (name == "TopBtn")
            {
                if (File.Exists(DataMng.imagePath))
                {
                    File.Delete(DataMng.imagePath);
                }
                UiMng.mng.startMng.Init();
                UiMng.mng.rankingMng.gameObject.SetActive(false);
            }
            if (name == "ShareBtn")
            {
                StartCoroutine("ShareCtr");
            }
            if (name == "LeaderBtn")
            {
                LeaderboardMng.ShowLeaderboardUI();
                CmnMng.processFlag = false;
            }
        }
    }

    /// <summary>
    /// Captures the screen and builds the message (with a prefix in hard mode). It then checks at
    /// each frame end until the image file exists, and only then shares it. processFlag stays set
    /// the whole time, so other taps are ignored.
    /// </summary>
    IEnumerator ShareCtr()
    {
        DataMng.mng.CaptureScreenShot();
        var mode = "";
        if (RankingMng.HardMode)
        {
            mode = "ハードモードの";
        }
        var TwitMsg = mode + "スコアランキングだよ！" + DataMng.tweetCommon;
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while (!File.Exists(DataMng.imagePath)) ;
        SocialConnector.SocialConnector.Share(TwitMsg, DataMng.tweetUrl, DataMng.imagePath);
        CmnMng.processFlag = false;
    }
}
