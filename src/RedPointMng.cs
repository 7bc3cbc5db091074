/*
 * Drives the reward-point panel, which offers a video once per day after one game has been played
 * that day. OnEnable reads the stored recRewardPlayTime to set playFlag, sets the first texts and
 * calls ObjectControl. ObjectControl reads the mission completion state and requests the pending
 * point count. After that, Update reapplies the display every frame from the login state, getFlag,
 * playFlag and whether a video is ready. OnClose clears CmnMng.processFlag as it hides the panel.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class RedPointMng : MonoBehaviour
{
    public Text DiscriptText;
    public GameObject VideoButton;
    bool playFlag, getFlag;
    public Text CountText, ClearText, UngainedText;
    int ungainedCnt;
    bool init;

    private void OnEnable() {
        ClearText.enabled = false;
        // ゲームプレイフラグ確認
        if(System.DateTime.Parse(PlayerPrefs.GetString("recRewardPlayTime")) != System.DateTime.Today) {
            playFlag = false;
            DiscriptText.text = "ゲームを1回プレイしよう！";
            CountText.enabled = false;
        }
        else {
            playFlag = true;
            DiscriptText.text = "閲覧できる動画がありません\n時間をおいて再度確認してください";
            CountText.text = "CM動画を閲覧しよう！";
            CountText.enabled = true;
        }

        VideoButton.SetActive(false);
        // 受取表示確認
        ObjectControl();

        init = true;
    }

    private void Update() {
        // init stays false until the first OnEnable has set the flags and texts.
        if(init) {
            // 連携済みユーザの場合
            if(RedPointSDK.Logined) {
                // ミッションクリアしている場合
                if(!getFlag) {
                    // ゲーム1回プレイしていた場合
                    if(playFlag) {
                        // 表示スライダがある場合
                        if(VAMPUnitySDK.isReady()) {
                            VideoButton.SetActive(true);
                            DiscriptText.enabled = false;
                            CountText.text = "CM動画を閲覧しよう！";
                            CountText.enabled = true;
                        }
                        // 表示スライダがない場合
                        else {
                            VideoButton.SetActive(false);
                            DiscriptText.text = "閲覧できる動画がありません\n時間をおいて再度確認してください";
                            DiscriptText.enabled = true;
                            CountText.enabled = false;
                        }
                    }
                    // ゲームプレイしていない場合
                    else {
                        VideoButton.SetActive(false);
                        DiscriptText.text = "ゲームを1回プレイしよう！";
                        DiscriptText.enabled = true;
                        CountText.enabled = false;
                    }
                }
                // N0 adds group separators and drops decimals under the current culture; for
                // example, 12345 becomes 12,345 in English cultures.
                UngainedText.text = RedPointSDK.yetPoint.ToString("N0");
            }
            // 非連携ユーザの場合
            else {
                VideoButton.SetActive(false);
                DiscriptText.text = "下のリンクより\nログインしてください";
                DiscriptText.enabled = true;
                CountText.enabled = false;
                ClearText.enabled = false;
            }
        }
    }


    // 表示物制御
    public void ObjectControl() {
        if(RedPointSDK.Logined) {
            // ミッションステータスの取得
            if(RedPointSDK.CompleteFlag.ContainsKey(RedPointSDK.MissionSecret[1])) {
                getFlag = RedPointSDK.CompleteFlag[RedPointSDK.MissionSecret[1]];
            }
            RedPointSDK.mng.getYetPoint();
            if(getFlag) {
                VideoButton.SetActive(false);
                CountText.text = "明日またチャレンジしよう！";
                ClearText.enabled = true;
                DiscriptText.enabled = false;
            }
        }
    }

    // 動画ボタン押下
    public void OnVideoButton() {
        // The reward type is recorded in CmnMng before the video is shown.
        CmnMng.RewardType = "RedPointVideo";
        VAMPUnitySDK.show();
    }

    // リンク先
    public void OnRewardLink() {
        RedPointSDK.mng.Show();
    }

    // 閉じる
    public void OnClose() {
        CmnMng.processFlag = false;
        gameObject.SetActive(false);
    }
}
