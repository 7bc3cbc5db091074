/*
 * Drives the start screen. Init shows the album and room New labels when the unlocked count
 * differs from the viewed count, redraws the item toggles, shows the banner if the SDK allows it,
 * and restarts the shared music if it has stopped. ItemCheckCtr turns the eight static itemCheck
 * flags into item opacity and hard mode.
 */
using UnityEngine;

public class StartMng : MonoBehaviour
{
    public static bool[] itemCheck = new bool[8];
    public SpriteRenderer HardModeObj;
    public SpriteRenderer MofuEyeBrows;
    public SpriteRenderer[] Items;
    public static int itemCnt;

    public SpriteRenderer AlbumNewText;
    public SpriteRenderer RoomNewText;
    public GameObject RedPointBtn;

    public void Init()
    {
        AlbumNewText.enabled = false;
        RoomNewText.enabled = false;
        if (DataMng.userData["AlbumCheckCnt"] != DataMng.userData["AlbumCnt"])
        {
            AlbumNewText.enabled = true;
        }
        if (DataMng.userData["RoomCheckCnt"] != DataMng.userData["RoomCnt"])
        {
            RoomNewText.enabled = true;
        }
        ItemCheckCtr();
        if (ADGUnitySDK_BN.canCallADG())
        {
            ADGUnitySDK_BN.showADG();
        }
        gameObject.SetActive(true);
        CmnMng.processFlag = false;
        if (!CmnMng.mng.gameObject.GetComponent<AudioSource>().isPlaying)
        {
            CmnMng.mng.gameObject.GetComponent<AudioSource>().Play();
        }
    }

    public void ItemCheckCtr()
    {
        itemCnt = 0;
        for (int i = 0; i < Items.Length; i++)
        {
            if (itemCheck[i])
            {
                Items[i].color = new Color32(255, 255, 255, 255);
                itemCnt++;
            }
            else
            {
                Items[i].color = new Color32(255, 255, 255, 189);
            }
        }
        // Hard mode is on only when every Items entry is checked, and it sets GmMng.HardMode for
        // the next round. Unchecked items use alpha 189 of 255, about 74%.
        if (itemCnt == Items.Length)
        {
            HardModeObj.enabled = true;
            MofuEyeBrows.enabled = true;
            GmMng.HardMode = true;
        }
        else
        {
            HardModeObj.enabled = false;
            MofuEyeBrows.enabled = false;
            GmMng.HardMode = false;
        }
    }
}
