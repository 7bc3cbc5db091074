/*
 * Handles help-screen buttons. A press only arms CmnMng.clickFlag, and the release acts only if
 * the point under the finger still hits this object's collider while processFlag is clear, so
 * dragging off a button cancels it. Page buttons set HowtoMng.page and redraw, and TopBtn returns
 * to the start screen.
 */
using MiniJSON;
using UnityEngine;

public class HowtoMenu : MonoBehaviour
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
            if (name == "ScoreBtn")
            {
                HowtoMng.page = 1;
                UiMng.mng.howtoMng.PageChange();
            }
            if (name == "RoomBtn")
            {
                HowtoMng.page = 2;
                UiMng.mng.howtoMng.PageChange();
            }
            if (name == "HowtoBtn")
            {
                HowtoMng.page = 0;
                UiMng.mng.howtoMng.PageChange();
            }
            if (name == "TopBtn")
            {
                UiMng.mng.startMng.Init();
                UiMng.mng.howtoMng.gameObject.SetActive(false);
            }
        }
    }
}
