/*
 * Shows one help page at a time: Init resets to page 0 and reveals the screen, and PageChange
 * hides every Contents entry before it shows Contents[page].
 */
using UnityEngine;

public class HowtoMng : MonoBehaviour
{
    public GameObject[] Contents;

    public static int page;

    public void Init()
    {
        if (UiMng.scrnHeight < 5.68f)
        {
            ADGUnitySDK_BN.hideADG();
        }
        page = 0;
        PageChange();
        gameObject.SetActive(true);
        CmnMng.processFlag = false;
    }

    public void PageChange()
    {
        for (int i = 0; i < Contents.Length; i++)
        {
            Contents[i].SetActive(false);
        }
        Contents[page].SetActive(true);
    }
}
