/*
 * Sets up screen metrics and shared UI references when enabled, then starts authentication and
 * data loading. It registers the singleton and sizes the orthographic camera so the visible width
 * equals targetWidth pixels at 100 pixels per unit. It derives static screen sizes that other
 * managers read and sets safe-area padding for particular screens. It then applies the reference
 * resolution to every canvas. DataMng's static data is loaded only in the final step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class UiMng : MonoBehaviour
{
    public static UiMng mng;
    public static float DispS;
    float dpiMag;
    public static float screenW, screenH;
    public static float scrnWidth, scrnHeight, scrnRatio, scrnMag;
    public Canvas[] Cnvs;
    public TopMng topMng;
    public StartMng startMng;
    public HowtoMng howtoMng;
    public RoomMng roomMng;
    public RankingMng rankingMng;
    public AlbumMng albumMng;
    public GmMng gmMng;
    public AudioSource MofuVoice;
    public RectTransform GmStateObj;
    public GameObject GmBottomObj;

    public static int addTop, addBot;        // 追加上下幅
    public static int iPadNo;                // iPad機種番号
    public static bool safeArea = false;     // セーフエリアあり

    int targetWidth = 640;
    float pixelsToUnits = 100f;
    float Ratio = (float)Screen.width / Screen.height;

    private void OnEnable() {
        mng = this;

        Screen.fullScreen = true;

        if(SystemInfo.deviceModel.Contains("iPad")) {
            targetWidth = 768;
            // Parses the text after the first four characters, up to the first comma, as a model
            // number; the value 8 later selects bottom padding.
            iPadNo = int.Parse(SystemInfo.deviceModel.Substring(4).Split(',')[0]);
        }

        // 縦固定
        int trueHeight = Mathf.RoundToInt(((float)targetWidth / Screen.width) * Screen.height);
        Camera.main.orthographicSize = (trueHeight / pixelsToUnits) / 2;

        scrnRatio = (float)Screen.height / Screen.width;
        scrnMag = Mathf.Floor(Screen.width / 320);
        // The short side over half the target width; a 1080-wide portrait screen gives 1080/320 =
        // 3.375.
        DispS = Mathf.Min(Screen.width, Screen.height) / (targetWidth / 2f);
        dpiMag = Screen.dpi / 320f;

        // スクリーンサイズ計算
        screenW = (Screen.width/DispS)*2f;
        screenH = (Screen.height/DispS)*2f;
        // With 1080x1920 and DispS 3.375, scrnHeight is 1920/3.375/100 ≈ 5.69, just above the 5.68
        // short-screen threshold.
        scrnWidth = (Screen.width / DispS) / 100;
        scrnHeight = (Screen.height / DispS) / 100;

        // セーフエリア調整
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            if(SystemInfo.deviceModel.Contains("iPad")) {
                iPadNo = int.Parse(SystemInfo.deviceModel.Substring(4).Split(',')[0]);
            }
            // Model number 8 adds only bottom padding, while the three listed resolutions add 50
            // at top and bottom.
            if(iPadNo == 8) {
                safeArea = true;
                addBot = 40;
            } else if((Screen.width == 1125 && Screen.height == 2436) ||                // iPhoneX, XS
                    (Screen.width == 828 && Screen.height == 1792) ||                   // XR
                    (Screen.width == 1242 && Screen.height == 2688)) {                  // XS Max
                safeArea = true;
                addTop = 50;
                addBot = 50;
            }
        }
        else if(Application.platform == RuntimePlatform.Android) {
            // On Android, a scrnHeight above 6.4 gets 50 at top and bottom.
            if(scrnHeight > 6.4f) {
                safeArea = true;
                addTop = 50;
                addBot = 50;
            }
        }

        // Info幅合わせ
        for(int i = 0; i < Cnvs.Length; i++) {
            Cnvs[i].GetComponent<CanvasScaler>().referenceResolution = new Vector2(targetWidth, 960);
        }

        // ゲーム画面下枠位置調整
        if(scrnHeight < 5.68f) {
            GmBottomObj.transform.position = new Vector3(GmBottomObj.transform.position.x, -scrnHeight, GmBottomObj.transform.position.z);
            GmStateObj.anchoredPosition = new Vector2(0, scrnHeight * 100);
        }

        LeaderboardMng.Auth();
        gameObject.GetComponent<DataMng>().Init();
    }
}
