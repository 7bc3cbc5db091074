/*
 * Handles start-screen taps with the shared press-then-release hit test. Most buttons set
 * processFlag and hand over to another screen's Init, which clears it; buttons that keep this
 * screen open clear it themselves.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartMenu : MonoBehaviour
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
            // A button named Item followed by a number toggles itemCheck at that number, so Item3
            // flips itemCheck[3]; itemCheck has 8 slots, so the number must be 0–7.
            if (name.IndexOf("Item") != -1)
            {
                int idx = int.Parse(name.Replace("Item", ""));
                StartMng.itemCheck[idx] = !StartMng.itemCheck[idx];
                UiMng.mng.startMng.ItemCheckCtr();
                CmnMng.processFlag = false;
            }
            else if (name == "StartButton")
            {
                StartCoroutine("StartButtonControl");
            }
            else if (name == "Album")
            {
                UiMng.mng.albumMng.Init();
                UiMng.mng.startMng.gameObject.SetActive(false);
            }
            else if (name == "Room")
            {
                UiMng.mng.roomMng.Init();
                UiMng.mng.startMng.gameObject.SetActive(false);
            }
            else if (name == "Rank")
            {
                UiMng.mng.rankingMng.Init();
                UiMng.mng.startMng.gameObject.SetActive(false);
            }
            else if (name == "Howto")
            {
                UiMng.mng.howtoMng.Init();
                UiMng.mng.startMng.gameObject.SetActive(false);
            }
            else if (name == "TelleVio")
            {
                // The screen stays as it is, so processFlag is cleared at once. On iPhone a store
                // view opens inside the app, and on other platforms a web page opens.
                CmnMng.processFlag = false;
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    storeManager.showStoreWithProduct("YOUR_APP_STORE_ID");
                }
                else
                {
                    Application.OpenURL("https://ads.company.example/applist/all.php?Name=PandogReversi");
                }
            }
            else if (name == "RedPoint")
            {
                CmnMng.mng.RedPointModal.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stops the shared music and plays this button's sound, then waits the full clip length before
    /// it starts the round and hides the start screen.
    /// </summary>
    IEnumerator StartButtonControl()
    {
        CmnMng.mng.gameObject.GetComponent<AudioSource>().Stop();
        gameObject.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(gameObject.GetComponent<AudioSource>().clip.length);
        UiMng.mng.gmMng.Init();
        UiMng.mng.startMng.gameObject.SetActive(false);
    }
}
