/*
 * Handles taps on album-screen buttons through shared CmnMng state. A press sets the click flag
 * only when no other click or process is active. The release then hit-tests the pointer to choose
 * an action.
 */
using System.Security.Cryptography;
using UnityEngine;

public class AlbumMenu : MonoBehaviour
{
    public Canvas Cnvs;

    private void OnMouseDown() {
        if(CmnMng.clickFlag == false && CmnMng.processFlag == false) {
            CmnMng.clickFlag = true;
        }
    }

    private void OnMouseUp() {
        CmnMng.tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        CmnMng.collider2d = Physics2D.OverlapPoint(CmnMng.tapPoint);
        CmnMng.clickFlag = false;

        //TOPボタン
        if(CmnMng.processFlag == false && CmnMng.collider2d != null && CmnMng.collider2d.name == gameObject.name && gameObject.name == "TopBtn") {
            UiMng.mng.startMng.Init();
            UiMng.mng.albumMng.gameObject.SetActive(false);
        }
    }
}
