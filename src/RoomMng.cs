/*
 * Prepares the room screen. Init picks the window sprite by hour, shows each unlocked room item,
 * gives new unlocks a badge, saves the raised check count and opens page 0. PageChange shows only
 * Contents[page] along with the arrows that lead to another page.
 */
using MiniJSON;
using System;
using UnityEngine;

public class RoomMng : MonoBehaviour
{
    public SpriteRenderer Window;
    public Sprite[] WindowSprites;
    public SpriteRenderer[] RoomItems;
    public GameObject[] Arrows;
    public GameObject[] Contents;
    public SpriteRenderer[] ListItems;
    public SpriteRenderer[] ListNewImages;

    private int itemCnt;
    public static int page;

    public void Init()
    {
        if (UiMng.scrnHeight < 5.68f)
        {
            ADGUnitySDK_BN.hideADG();
        }

        if (DateTime.Now.Hour >= 6 && DateTime.Now.Hour < 16)
        {
            Window.sprite = WindowSprites[0];
        }
        else if (DateTime.Now.Hour >= 16 && DateTime.Now.Hour < 19)
        {
            Window.sprite = WindowSprites[1];
        }
        else
        {
            Window.sprite = WindowSprites[2];
        }

        // Items 0 to RoomCnt-1 are unlocked. Any index at or beyond RoomCheckCnt gets a New badge
        // and raises RoomCheckCnt, so each item is badged once: with RoomCheckCnt 3 and RoomCnt 5,
        // items 3 and 4 are badged and RoomCheckCnt ends at 5.
        itemCnt = DataMng.userData["RoomCnt"];
        for (int i = 0; i < itemCnt; i++)
        {
            RoomItems[i].enabled = true;
            ListItems[i].sprite = DataMng.mng.RoomListItems[i];

            if (DataMng.userData["RoomCheckCnt"] <= i)
            {
                ListNewImages[i].enabled = true;
                DataMng.userData["RoomCheckCnt"] = i + 1;
            }
            else
            {
                ListNewImages[i].enabled = false;
            }
        }
        DataMng.Save();

        page = 0;
        PageChange();
        gameObject.SetActive(true);
        CmnMng.processFlag = false;
    }

    public void PageChange()
    {
        if (page == 0)
        {
            Arrows[0].SetActive(false);
            Arrows[1].SetActive(true);
        }
        else if (page == Contents.Length - 1)
        {
            Arrows[0].SetActive(true);
            Arrows[1].SetActive(false);
        }
        else
        {
            Arrows[0].SetActive(true);
            Arrows[1].SetActive(true);
        }
        for (int i = 0; i < Contents.Length; i++)
        {
            Contents[i].SetActive(false);
        }
        Contents[page].SetActive(true);
    }
}
