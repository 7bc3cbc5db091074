/*
 * Builds and refreshes the photo album screen. Init creates one button node per album photo the
 * first time it runs. On every call it unlocks the first AlbumCnt entries from the saved user data
 * and shows a question mark on the rest. Tapping a node calls back into ChangePhoto, which shows
 * the large image, records the photo as seen in DataMng and saves at once. Init relies on
 * DataMng.Init having loaded userData and albumCheckNo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbumMng : MonoBehaviour
{
    public SpriteRenderer TitleObj;
    public Canvas Cnvs;
    public Image BigImage;
    public Text Discription;
    public Image BigImageLogo;

    List<GameObject> nodes = new List<GameObject>();

    public GameObject ViewportContent;
    public RectTransform ButtonNode;

    public void Init() {
        if(UiMng.scrnHeight < 5.68f) {
            TitleObj.enabled = false;
            ADGUnitySDK_BN.hideADG();
        }

        Cnvs.enabled = false;

        // Nodes are instantiated only on the first call and reused afterwards, so the list then
        // holds AlbumPhotos.Length entries.
        if(nodes.Count == 0) {
            for(int i = 0; i < DataMng.mng.AlbumPhotos.Length; i++) {
                RectTransform node = Instantiate(ButtonNode);
                nodes.Add(node.gameObject);
                node.transform.SetParent(ViewportContent.transform, false);
                node.GetComponent<AlbumNode>().No = i;
            }
        }
        
        for(int i = 0; i < nodes.Count; i++) {
            AlbumNode func = nodes[i].GetComponent<AlbumNode>();
            // With AlbumCnt 3, nodes 0 to 2 show photos and the rest are disabled; the New badge
            // stays on until the index is in albumCheckNo.
            if(DataMng.userData["AlbumCnt"] > func.No) {
                func.Photo.sprite = DataMng.mng.AlbumPhotos[i];
                func.Photo.enabled = true;
                func.Question.enabled = false;
                func.New.enabled = !DataMng.albumCheckNo.Contains(i);
                nodes[i].GetComponent<Button>().interactable = true;
            }
            else {
                func.Photo.enabled = false;
                func.Question.enabled = true;
                nodes[i].GetComponent<Button>().interactable = false;
            }
        }

        // 枚数０の場合
        if(DataMng.userData["AlbumCnt"] == 0) {
            Discription.enabled = true;
            BigImage.sprite = null;
            BigImageLogo.enabled = false;
        }
        else {
            // Showing photo 0 here also marks it as seen.
            ChangePhoto(0);
        }

        // スクロールビュー初期化
        ViewportContent.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        ViewportContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        Cnvs.enabled = true;
        gameObject.SetActive(true);

        CmnMng.processFlag = false;
    }

    // 図鑑差分管理用
    public void ChangePhoto(int no) {
        Discription.enabled = false;
        BigImageLogo.enabled = true;
        BigImage.sprite = DataMng.mng.AlbumPhotos[no];
        BigImage.SetNativeSize();
        // Only the first view of a photo writes to storage, and AlbumCheckCnt is kept equal to the
        // number of distinct seen indices.
        if(!DataMng.albumCheckNo.Contains(no)) {
            DataMng.albumCheckNo.Add(no);
            DataMng.userData["AlbumCheckCnt"] = DataMng.albumCheckNo.Count;
            DataMng.Save();
            nodes[no].GetComponent<AlbumNode>().New.enabled = false;
        }
    }
}
