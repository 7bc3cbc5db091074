/*
 * Album list button whose click handler passes its index No to AlbumMng.ChangePhoto.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumNode : MonoBehaviour
{
    public int No;
    public Image Photo;
    public Text Question;
    public Image New;

    /// <summary>
    /// 詳細画面表示
    /// </summary>
    public void ClickControl() {
        UiMng.mng.albumMng.ChangePhoto(No);
    }
}
