/*
 * Runs one round of the catching game. Init resets the shared static state and the screen, picks a
 * time-of-day scene and starts DropControl, which spawns falling items forever at a pace set by
 * how many have dropped so far. Other code changes score, life and the flags and calls
 * LifeControl, which redraws the three life icons and starts OverControl at zero. OverControl
 * stops dropping, clears the field, shows the result, records the score in a top-ten list, may
 * grant one room or album unlock and saves. ResultButtonControl then returns to the start screen,
 * retries or shares.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GmMng : MonoBehaviour
{
    public Image[] LifeImages;
    public Text ScoreText;
    public Image PresentImage;
    public SpriteRenderer Background;
    public Sprite[] BackgroundSprites;
    public SpriteRenderer BottomObj;
    public Sprite[] BottomSprites;
    public GameObject MofuObj;
    public Animator MofuAnimator;
    public GameObject MofuSpark;
    public GameObject[] GirlObjs;
    public float[] GirlPositionX;
    public GameObject[] DropItems;
    public GameObject ResultObj;
    public Text ResultScoreText;

    /// <summary>
    /// Static so item and menu code can change the round's state without a reference; Init resets
    /// all of these except HardMode, which StartMng.ItemCheckCtr sets.
    /// </summary>
    public static int score;
    public static int life;
    public static int dropCnt;
    public static bool HardMode;
    public static bool startFlag;
    public static bool sparkFlag;
    public static bool presentFlag;

    void OnEnable()
    {
    }

    public void Init()
    {
        ADGUnitySDK_BN.hideADG();
        score = 0;
        life = 3;
        dropCnt = 0;
        startFlag = false;
        sparkFlag = false;
        presentFlag = false;

        ScoreText.text = score.ToString();
        LifeImages[0].enabled = true;
        LifeImages[1].enabled = true;
        LifeImages[2].enabled = true;
        PresentImage.color = new Color32(255, 255, 255, 102);
        // Hours 6–15 use sprite set 0, hours 16–18 use set 1, and hours 19–5 use set 2; at 17:30
        // Hour is 17, so index 1 is used.
        if (DateTime.Now.Hour >= 6 && DateTime.Now.Hour < 16)
        {
            Background.sprite = BackgroundSprites[0];
            BottomObj.sprite = BottomSprites[0];
        }
        else if (DateTime.Now.Hour >= 16 && DateTime.Now.Hour < 19)
        {
            Background.sprite = BackgroundSprites[1];
            BottomObj.sprite = BottomSprites[1];
        }
        else
        {
            Background.sprite = BackgroundSprites[2];
            BottomObj.sprite = BottomSprites[2];
        }

        MofuObj.transform.position = new Vector3(0, MofuObj.transform.position.y, MofuObj.transform.position.z);
        MofuAnimator.enabled = false;
        // One girl object is shown per round: all are hidden, Random.Range(0, 3) picks index 0, 1
        // or 2, and a second, separate draw picks its x from the first three GirlPositionX values.
        for (int i = 0; i < GirlObjs.Length; i++)
        {
            GirlObjs[i].SetActive(false);
        }
        int idx = UnityEngine.Random.Range(0, 3);
        GirlObjs[idx].SetActive(true);
        GirlObjs[idx].transform.position =
            new Vector3(GirlPositionX[UnityEngine.Random.Range(0, 3)], GirlObjs[idx].transform.position.y, GirlObjs[idx].transform.position.z);
        ResultScoreText.text = score.ToString();
        ResultObj.SetActive(false);

        // The object has to be active before StartCoroutine, because Unity cannot start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);
        CmnMng.processFlag = false;
        startFlag = true;
        gameObject.GetComponent<AudioSource>().Play();
        // Started by name so that OverControl can stop it with StopCoroutine("DropControl").
        StartCoroutine("DropControl");
    }

    /// <summary>
    /// Each pass spawns one item, then waits a random interval. Both the item pool and the wait
    /// tighten as dropCnt grows, and HardMode goes straight to the hardest pool and the shortest
    /// wait.
    /// </summary>
    IEnumerator DropControl()
    {
        while (true)
        {
            int type = 0;
            int rnd = UnityEngine.Random.Range(0, 100);
            var dropPool = new List<int>();
            // With HardMode or 200+ drops there are 11 base indices, and one rnd roll (0–99) adds
            // 15 on 0–19 (only while presentFlag is false), 14 on 20–39, or 6, 7 and 8 on 40–69;
            // 70–99 adds nothing.
            if (HardMode || dropCnt >= 200)
            {
                dropPool = new List<int>() { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13 };
                if (rnd < 20)
                {
                    if (!presentFlag)
                    {
                        dropPool.Add(15);
                    }
                }
                else if (rnd < 40)
                {
                    dropPool.Add(14);
                }
                else if (rnd < 70)
                {
                    dropPool.Add(6);
                    dropPool.Add(7);
                    dropPool.Add(8);
                }
            }
            else if (dropCnt < 50)
            {
                // Under 50 drops, index 15 is added only on rnd 0–4, and then it is one of nine
                // entries, so it comes up on about 5% × 1/9 ≈ 0.56% of drops.
                dropPool = new List<int>() { 0, 1, 2, 9, 10, 11, 12, 13 };
                if (rnd < 5 && !presentFlag)
                {
                    dropPool.Add(15);
                }
            }
            else if (dropCnt < 100)
            {
                dropPool = new List<int>() { 0, 1, 2, 3, 4, 9, 10, 11, 12, 13 };
                if (rnd < 8)
                {
                    if (!presentFlag)
                    {
                        dropPool.Add(15);
                    }
                }
                else if (rnd < 20)
                {
                    dropPool.Add(14);
                }
            }
            else if (dropCnt < 200)
            {
                dropPool = new List<int>() { 0, 1, 2, 3, 4, 5, 9, 10, 11, 12, 13 };
                if (rnd < 10)
                {
                    if (!presentFlag)
                    {
                        dropPool.Add(15);
                    }
                }
                else if (rnd < 25)
                {
                    dropPool.Add(14);
                }
                else if (rnd < 50)
                {
                    dropPool.Add(6);
                    dropPool.Add(7);
                }
            }
            // Every pool entry is equally likely, so adding 6, 7 and 8 together triples that
            // group's share; DropItems needs at least 16 entries because index 15 can be picked.
            type = dropPool[UnityEngine.Random.Range(0, dropPool.Count)];

            // Integer Random.Range excludes max, so the wait is min to max-1 tenths of a second:
            // under 20 drops Range(1, 12) gives 0.1–1.1 s, and hard mode's Range(1, 2) always
            // gives 0.1 s.
            int min = 1;
            int max = 0;
            if (HardMode)
            {
                max = 2;
            }
            else if (dropCnt < 20)
            {
                max = 12;
            }
            else if (dropCnt < 30)
            {
                max = 10;
            }
            else if (dropCnt < 100)
            {
                max = 8;
            }
            else if (dropCnt < 200)
            {
                max = 6;
            }
            else
            {
                max = 4;
            }
            // The drop is parented here and keeps its prefab y; x is an integer from -27 to 27
            // divided by 10 (-2.7 to 2.7), and z is 0.2 less than this object's z.
            GameObject drop = Instantiate(DropItems[type]);
            drop.transform.parent = gameObject.transform;
            Vector3 dropPos = drop.transform.position;
            dropPos.x = UnityEngine.Random.Range(-27, 28) / 10f;
            dropPos.z = gameObject.transform.position.z - 0.2f;
            drop.transform.position = dropPos;
            dropCnt++;

            yield return new WaitForSeconds(UnityEngine.Random.Range(min, max) / 10f);
        }
    }

    /// <summary>
    /// Icons 0 to life-1 stay visible. Values outside 0–3 change nothing, and each call with life
    /// at 0 starts another OverControl.
    /// </summary>
    public void LifeControl()
    {
        if (life == 3)
        {
            LifeImages[0].enabled = true;
            LifeImages[1].enabled = true;
            LifeImages[2].enabled = true;
        }
        else if (life == 2)
        {
            LifeImages[0].enabled = true;
            LifeImages[1].enabled = true;
            LifeImages[2].enabled = false;
        }
        else if (life == 1)
        {
            LifeImages[0].enabled = true;
            LifeImages[1].enabled = false;
            LifeImages[2].enabled = false;
        }
        else if (life == 0)
        {
            LifeImages[0].enabled = false;
            LifeImages[1].enabled = false;
            LifeImages[2].enabled = false;
            StartCoroutine("OverControl");
        }
    }

    /// <summary>
    /// startFlag drops and spawning stops at once. The wait lasts for MofuSpark's clip length
    /// before the music stops and every DropItem-tagged object is destroyed.
    /// </summary>
    IEnumerator OverControl()
    {
        startFlag = false;
        StopCoroutine("DropControl");
        yield return new WaitForSeconds(MofuSpark.GetComponent<AudioSource>().clip.length);
        gameObject.GetComponent<AudioSource>().Stop();
        MofuAnimator.enabled = false;
        var list = GameObject.FindGameObjectsWithTag("DropItem");
        foreach (var item in list)
        {
            Destroy(item);
        }
        ResultScoreText.text = score.ToString();
        ResultObj.SetActive(true);

        // Logged-in players get the interstitial at every game over. Otherwise it shows when
        // InstCnt is 0, and InstCnt counts up to InstWaitCnt and then resets. With InstWaitCnt 3
        // the sequence is 0 show, 1, 2, 3, reset to 0, then show again, which is one ad per four
        // game overs.
        if (!RedPointSDK.Logined && CmnMng.InstCnt == 0)
        {
            ADGUnitySDK_IS.showInterADG();
            CmnMng.InstCnt++;
        }
        else if (!RedPointSDK.Logined && CmnMng.InstCnt >= CmnMng.InstWaitCnt)
        {
            CmnMng.InstCnt = 0;
        }
        else if (!RedPointSDK.Logined)
        {
            CmnMng.InstCnt++;
        }
        else if (RedPointSDK.Logined)
        {
            ADGUnitySDK_IS.showInterADG();
        }

        ADGUnitySDK_RC.showADG();
        // The captured image at DataMng.imagePath is what the Share button sends; the Top button
        // deletes it.
        DataMng.mng.CaptureScreenShot();

        // Keeps the top ten, highest first: a ten-entry list becomes eleven after Add, b - a sorts
        // it descending, and RemoveAt(10) drops the lowest.
        if (HardMode)
        {
            DataMng.hardScore.Add(score);
            DataMng.hardScore.Sort((a, b) => b - a);
            DataMng.hardScore.RemoveAt(10);
        }
        else
        {
            DataMng.normalScore.Add(score);
            DataMng.normalScore.Sort((a, b) => b - a);
            DataMng.normalScore.RemoveAt(10);
        }
        if (LeaderboardMng.connect)
        {
            LeaderboardMng.ReportScore(score, HardMode ? "YOUR_LEADERBOARD_HARD_ID" : "YOUR_LEADERBOARD_NORMAL_ID");
        }
        // A caught present unlocks one more room item or album photo while either still has locked
        // entries. The room side is preferred when rnd (0–99) is below RoomListItems.Length, so
        // with 5 room items about 5% of the time, and the album side otherwise; if the preferred
        // side is full, the other one is unlocked.
        if (presentFlag)
        {
            if (DataMng.userData["RoomCnt"] < DataMng.mng.RoomListItems.Length || DataMng.userData["AlbumCnt"] < DataMng.mng.AlbumPhotos.Length)
            {
                int rnd = UnityEngine.Random.Range(0, 100);
                Debug.Log(rnd);
                if (rnd < DataMng.mng.RoomListItems.Length)
                {
                    if (DataMng.userData["RoomCnt"] < DataMng.mng.RoomListItems.Length)
                    {
                        DataMng.userData["RoomCnt"]++;
                    }
                    else if (DataMng.userData["AlbumCnt"] < DataMng.mng.AlbumPhotos.Length)
                    {
                        DataMng.userData["AlbumCnt"]++;
                    }
                }
                else
                {
                    if (DataMng.userData["AlbumCnt"] < DataMng.mng.AlbumPhotos.Length)
                    {
                        DataMng.userData["AlbumCnt"]++;
                    }
                    else if (DataMng.userData["RoomCnt"] < DataMng.mng.RoomListItems.Length)
                    {
                        DataMng.userData["RoomCnt"]++;
                    }
                }
            }
        }
        DataMng.Save();

        if (RedPointSDK.Logined && DataMng.Area == "JP")
        {
            // ミッション送信：ランキングの保存
            RedPointSDK.mng.postActionData(RedPointSDK.MissionSecret[0], 1);

            // ミッション送信：プレゼントのゲット
            if (presentFlag)
            {
                RedPointSDK.mng.postActionData(RedPointSDK.MissionSecret[2], 1);
            }

            // Mission posts and this PlayerPrefs date happen only when logged in and Area is "JP".
            PlayerPrefs.SetString("recRewardPlayTime", DateTime.Today.ToString());
        }
    }

    public void ResultButtonControl(string type)
    {
        if (type == "Top")
        {
            // The game-over screenshot is removed before the start screen opens; StartMng.Init
            // also clears processFlag.
            if (File.Exists(DataMng.imagePath))
            {
                File.Delete(DataMng.imagePath);
            }
            ADGUnitySDK_RC.hideADG();
            UiMng.mng.startMng.Init();
            gameObject.SetActive(false);
        }
        if (type == "Retry")
        {
            ADGUnitySDK_RC.hideADG();
            // Init hides ResultObj again and restarts DropControl.
            Init();
        }
        if (type == "Share")
        {
            var mode = "";
            if (HardMode)
            {
                mode = "ハードモードで";
            }
            // "N0" adds group separators, for example 12345 becomes 12,345 in a culture that uses
            // commas; hard mode puts a prefix before the score.
            SocialConnector.SocialConnector.Share(mode + score.ToString("N0") + "点獲得したよ！" + DataMng.tweetCommon, DataMng.tweetUrl, DataMng.imagePath);
        }
    }
}
