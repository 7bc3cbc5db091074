using MiniJSON;
using System;
using UnityEngine;

public class TopMenu : MonoBehaviour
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
            if (name == "StartButton")
            {
                CmnMng.processFlag = true;
                UiMng.mng.topMng.StartBtnCtr();
            }
            if (name == "Privacy")
            {
                Application.OpenURL("https://company.example/appli/privacy/jp/");
            }
            if (name == "Contact")
            {
#if UNITY_ANDROID
                var os = "Android";
#else
                var os = "";
#endif
                var subject = Uri.EscapeDataString("もふもふキャッチ" + "_" + os + "_" + Application.version);
                var body = Uri.EscapeDataString("表示に不具合等がある場合は、スクリーンショットの提供をお願いいたします。\n");
                Application.OpenURL("mailto:info@company.example" + "?subject=" + subject + "&body=" + body);
            }
        }
    }
}
