/*
 * Handles room-screen taps with the shared press-then-release hit test. The arrows step
 * RoomMng.page and redraw; PageChange deactivates the arrow at either end, so a hidden arrow
 * cannot be tapped to go past Contents. TopBtn deletes the screenshot and returns to the start
 * screen, and ShareBtn sets processFlag before starting ShareCtr.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RoomMenu : MonoBehaviour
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
            if (name == "LeftArrow")
            {
                RoomMng.page--;
                UiMng.mng.roomMng.PageChange();
            }
            if (name == "RightArrow")
            {
                RoomMng.page++;
                UiMng.mng.roomMng.PageChange();
            }
            if (name == "TopBtn")
            {
                if (File.Exists(DataMng.imagePath))
                {
                    File.Delete(DataMng.imagePath);
                }
                UiMng.mng.startMng.Init();
                UiMng.mng.roomMng.gameObject.SetActive(false);
            }
            if (name == "ShareBtn")
            {
                CmnMng.processFlag = true;
                StartCoroutine("ShareCtr");
            }
        }
    }

    /// <summary>
    /// Captures the screen, checks at each frame end until the image file exists, shares it, and
    /// then clears processFlag so taps work again.
    /// </summary>
    IEnumerator ShareCtr()
    {
        DataMng.mng.CaptureScreenShot();
        var TwitMsg = "もふの部屋だよ！" + DataMng.tweetCommon;
        do
        {
            yield return new WaitForEndOfFrame();
        }
        while (!File.Exists(DataMng.imagePath));
        SocialConnector.SocialConnector.Share(TwitMsg, DataMng.tweetUrl, DataMng.imagePath);
        CmnMng.processFlag = false;
    }
}
