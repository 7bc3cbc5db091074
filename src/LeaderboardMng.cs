/*
 * Wraps Unity's Social API for Game Center. Auth clears connect and starts authentication, and the
 * callback sets connect only on success. The other two methods open the leaderboard UI and report
 * a score to the given leaderboard id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardMng : MonoBehaviour
{
    public static bool connect;

    // Game Center認証
    public static void Auth() {
        connect = false;
         
        Debug.Log("Start GameCenter Auth");
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    static void ProcessAuthentication(bool success) {
        if (success) {
            Debug.Log ("Authenticated, checking achievements");
            connect = true;
        }
        else {
            Debug.Log ("Failed to authenticate");
        }
	}

    // ランキング画面を呼ぶ
    public static void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    // スコア報告
    public static void ReportScore(long score, string level) {
        Social.ReportScore(score, level, success => Debug.Log("ReportScore: " + success));
    }
}
