// Tests of the rules, branches and error paths the jobs rest on, through the game's own classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts with Play.Launch, which puts the game's static fields back to their start
/// values. This is why a test may set fields such as GmMng.life or DataMng.userData directly. Tests
/// run one at a time, so these shared statics never overlap between tests.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// The output line prefix printed for the interstitial unit. Tests add "shown" and search the
    /// captured output for that text.
    /// </summary>
    const string Inter = "ADG interstitial YOUR_ADG_INTERSTITIAL_ANDROID_LOCATION_ID: ";
    /// <summary>
    /// Read through UiMng.mng on each use, so it always gives the manager of the current launch and
    /// not one kept from an earlier test.
    /// </summary>
    static GmMng Gm { get { return UiMng.mng.gmMng; } }

    /// <summary>
    /// The timing sums below count each call as one frame of a sixtieth of a second: frames / 60
    /// gives seconds, and a gap / 6 gives tenths.
    /// </summary>
    static void Frame() { Play.Do("wait 0.02"); }

    /// <summary>
    /// From the start menu, a second tap on StartButton and 1.1 s of waiting bring the game into
    /// play.
    /// </summary>
    static void StartGame()
    {
        Play.ToStartMenu();
        Play.Do("tap StartButton", "wait 1.1");
    }

    // A drop of the given prefab just above the basket, for one frame.
    static void Catch(int type)
    {
        // The index picks the prefab. In these tests 9, 10 and 11 cost a life, 14 gives back a
        // life (or 50 points at full life), and 15 sets presentFlag.
        GameObject drop = UnityEngine.Object.Instantiate(Gm.DropItems[type]);
        drop.transform.parent = Gm.transform;
        // "Bascket" is the scene object's name as it stands.
        Vector3 basket = Play.Find("Bascket").transform.position;
        // Placed 0.2 above the basket so that the single frame that follows is enough for the
        // catch to register.
        drop.transform.position = new Vector3(basket.x, basket.y + 0.2f, basket.z);
        Frame();
    }

    // The last life goes to a bad item; seed (if any) feeds the game over's random number.
    static string GameOver(int seed = 0)
    {
        // With one life left, the catch of item 9 in the next step ends the game.
        GmMng.life = 1;
        return Play.Since(() =>
        {
            Catch(9);
            // The seed is set after the catch and before the wait, so the random draw made while
            // the game over runs starts from this seed.
            if (seed > 0) UnityEngine.Random.InitState(seed);
            // Only output printed inside this action is returned, because Since cuts off
            // everything printed before it.
            Play.Do("wait 1.1");
        });
    }

    // Runs frames until n drops come from the game's drop loop; pin runs with each.
    static List<(GameObject drop, int no, int frame)> Drops(int n, Action<GameObject> pin)
    {
        // Drops that already exist are put into seen first, so only drops that appear after the
        // call are counted.
        var seen = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("DropItem"));
        var drops = new List<(GameObject, int, int)>();
        // The 40000-frame cap makes a stalled drop loop fail at the Assert below instead of
        // hanging the test.
        for (int frame = 0; drops.Count < n && frame < 40000; frame++)
        {
            Frame();
            foreach (GameObject d in GameObject.FindGameObjectsWithTag("DropItem"))
            {
                // frame is the loop frame in which the drop first appears. pin runs at once,
                // before later frames can move or catch the drop.
                if (seen.Add(d)) { drops.Add((d, d.GetComponent<DropItemMng>().no, frame)); pin(d); }
            }
        }
        Assert.Equal(n, drops.Count);
        return drops;
    }

    [Fact]
    public void DropSpeedByCountAndMode()
    {
        Play.Launch();
        StartGame();
        GmMng.sparkFlag = true;   // nothing is caught while measuring
        // Each tuple is (hard mode, drop count, expected speed). Normal speed steps up from 3
        // below a count of 20 to 8 at 200. Hard mode gives 10 at a count of 0.
        foreach (var c in new[] { (false, 0, 3f), (false, 19, 3f), (false, 20, 4f), (false, 50, 5f), (false, 80, 6f),
            (false, 120, 7f), (false, 199, 7f), (false, 200, 8f), (true, 0, 10f) })
        {
            GmMng.HardMode = c.Item1;
            GmMng.dropCnt = c.Item2;
            // The drop's iTween component stays on it until its fall is over. The loop below
            // counts frames until the component is gone.
            GameObject drop = Drops(1, d => { })[0].drop;
            int frames = 0;
            while (drop.GetComponent<iTween>() != null) { Frame(); frames++; }
            // Worked example: at speed 3 the fall takes 13 / 3 = 4.33 s, plus the delay, which is
            // about 266 frames. Then 266 / 60 − 0.1 = 4.33, and 13 / 4.33 = 3.0.
            float speed = 13f / (frames / 60f - 0.1f);   // from y 6 to -7 after a 0.1 s delay
            // The 0.35 tolerance absorbs rounding to whole frames.
            Assert.True(Math.Abs(speed - c.Item3) < 0.35f, $"hard {c.Item1}, count {c.Item2}: speed {speed}, not {c.Item3}");
            // Destroying the measured drop keeps one case's drops from piling up into the next
            // case.
            UnityEngine.Object.Destroy(drop);
        }
    }

    [Fact]
    public void DropPoolAndWaitByCountAndMode()
    {
        Play.Launch();
        StartGame();
        GmMng.sparkFlag = true;
        // The 16 drop types, 0 to 15, from which each case's allowed set is built.
        int[] all = Enumerable.Range(0, 16).ToArray();
        // count, hard, present caught, drops allowed, drops that must come, longest wait (tenths) + 1
        foreach (var c in new[] {
            (0, false, false, new[] { 0, 1, 2, 9, 10, 11, 12, 13, 15 }, new[] { 0, 1, 2, 9, 10, 11, 12, 13, 15 }, 12),
            (20, false, false, new[] { 0, 1, 2, 9, 10, 11, 12, 13, 15 }, new[] { 0, 9, 15 }, 10),
            (50, false, false, new[] { 0, 1, 2, 3, 4, 9, 10, 11, 12, 13, 14, 15 }, new[] { 3, 4, 14, 15 }, 8),
            (100, false, false, all.Where(t => t != 8).ToArray(), new[] { 5, 6, 7, 14, 15 }, 6),
            (200, false, false, all, new[] { 5, 6, 7, 8, 14, 15 }, 4),
            (0, true, false, all, new[] { 5, 6, 7, 8, 14, 15 }, 2),
            (0, true, true, all.Where(t => t != 15).ToArray(), new[] { 5, 8, 14 }, 2) })
        {
            GmMng.HardMode = c.Item2;
            GmMng.presentFlag = c.Item3;
            GmMng.dropCnt = c.Item1;
            // pin puts dropCnt back to the case's value after every drop, so all 500 draws are
            // made at that count. It also destroys each drop so nothing is caught.
            var drops = Drops(500, d => { GmMng.dropCnt = c.Item1; UnityEngine.Object.Destroy(d); });
            var types = drops.Select(d => d.no).ToList();
            string label = $"count {c.Item1}, hard {c.Item2}, present {c.Item3}: ";
            // Every type drawn must be in the allowed set.
            Assert.True(types.All(c.Item4.Contains), label + string.Join(",", types.Distinct().OrderBy(t => t)));
            // Every required type must appear at least once among the 500 drops.
            Assert.True(c.Item5.All(types.Contains), label + string.Join(",", types.Distinct().OrderBy(t => t)));
            // Each wait pairs drop i+1 with drop i. For example, a gap of 18 frames gives 3.0
            // tenths.
            var waits = drops.Skip(1).Select((d, i) => (d.frame - drops[i].frame) / 6f).ToList();
            // Waits must be whole tenths from 1 to Item6 − 1. For count 0 in normal mode that is 1
            // to 11 tenths.
            Assert.True(waits.All(w => w == Math.Floor(w) && w >= 1 && w <= c.Item6 - 1), label + string.Join(",", waits.Distinct()));
            // The longest wait must reach at least Item6 − 2, which shows the top of the range is
            // really used.
            Assert.True(waits.Max() >= c.Item6 - 2, label + "longest wait " + waits.Max());
        }
    }

    [Fact]
    public void ScoreEntersItsModesTopTen()
    {
        Play.Launch();
        // Both modes start with the same full list of ten scores.
        DataMng.normalScore = new List<int> { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 };
        // A separate copy, so a change to one mode's list cannot show up in the other.
        DataMng.hardScore = new List<int>(DataMng.normalScore);
        StartGame();
        // mode, score, normal list after, hard list after
        foreach (var c in new[] {
            (false, 55, new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }),
            (false, 5, new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }),
            (false, 200, new[] { 200, 100, 90, 80, 70, 60, 55, 50, 40, 30 }, new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }),
            (true, 75, new[] { 200, 100, 90, 80, 70, 60, 55, 50, 40, 30 }, new[] { 100, 90, 80, 75, 70, 60, 50, 40, 30, 20 }) })
        {
            // Cases run in order on the same lists. A score of 55 enters the normal list and
            // pushes 10 off the end. A score of 5 is below the lowest entry and changes nothing. A
            // score of 200 goes to the top. A hard score of 75 changes only the hard list.
            GmMng.HardMode = c.Item1;
            GmMng.score = c.Item2;
            GameOver();
            Assert.Equal(c.Item3, DataMng.normalScore);
            Assert.Equal(c.Item4, DataMng.hardScore);
            // The saved lists in player prefs must match the lists in memory.
            Assert.Equal(c.Item3, PlayerPrefsUtility.LoadList<int>("normalScore"));
            Assert.Equal(c.Item4, PlayerPrefsUtility.LoadList<int>("hardScore"));
            // Retry starts the next game without going back to the menu.
            Play.Do("click Retry");
        }
    }

    [Fact]
    public void PresentUnlocksRoomOrAlbumAtGameOver()
    {
        Play.Launch();
        StartGame();
        // Returns the first seed from 1 to 1000 whose first Random.Range(0, 100) meets the
        // condition.
        Func<Func<int, bool>, int> seedFor = want => Enumerable.Range(1, 1000).First(s =>
        {
            UnityEngine.Random.InitState(s);
            return want(UnityEngine.Random.Range(0, 100));
        });
        int room = seedFor(r => r == 3), album = seedFor(r => r == 4);   // below 4 (the room items) means room
        // room and album counts, present caught, seed, counts after
        foreach (var c in new[] { (0, 0, true, room, 1, 0), (0, 0, true, album, 0, 1), (4, 0, true, room, 4, 1),
            (0, 6, true, album, 1, 6), (4, 6, true, room, 4, 6), (0, 0, false, album, 0, 0) })
        {
            // Each case sets its own starting counts, because the earlier case's game over may
            // have raised them.
            DataMng.userData["RoomCnt"] = c.Item1;
            DataMng.userData["AlbumCnt"] = c.Item2;
            if (c.Item3) Catch(15);
            // This check is made before the game over. It relies on the score being 0 after each
            // Retry.
            Assert.Equal(c.Item1 == 4 && c.Item2 == 6 ? 100 : 0, GmMng.score);
            GameOver(c.Item4);
            string label = $"room {c.Item1}, album {c.Item2}, present {c.Item3}, seed {c.Item4}";
            Assert.True((c.Item5, c.Item6) == (DataMng.userData["RoomCnt"], DataMng.userData["AlbumCnt"]), label);
            // Only RoomCnt is checked in the saved userData.
            Assert.Equal(c.Item5, PlayerPrefsUtility.LoadDict<string, int>("userData")["RoomCnt"]);
            Play.Do("click Retry");
        }
    }

    [Fact]
    public void LifeAndPresentItems()
    {
        Play.Launch();
        StartGame();
        GmMng.life = 2;
        // After life is set directly, LifeControl refreshes the life images. Index 2 is the third
        // life.
        Gm.LifeControl();
        Assert.False(Gm.LifeImages[2].enabled);
        Catch(14);
        Assert.Equal((3, 0), (GmMng.life, GmMng.score));
        Assert.True(Gm.LifeImages[2].enabled);
        // At full life, item 14 adds 50 points instead of a life.
        Catch(14);
        Assert.Equal((3, 50), (GmMng.life, GmMng.score));
        Assert.Equal("50", Gm.ScoreText.text);

        // The present icon stays dimmed to alpha 0.4 until a present is caught.
        Assert.Equal(0.4f, Gm.PresentImage.color.a, 2);
        Catch(15);
        Assert.True(GmMng.presentFlag);
        Assert.Equal(1f, Gm.PresentImage.color.a);
        // Catching the present adds no points during play.
        Assert.Equal(50, GmMng.score);

        // A bad item costs a life and starts MofuSpark. While the spark lasts, further bad items
        // cost nothing.
        Catch(9);
        Assert.Equal(2, GmMng.life);
        Assert.NotNull(Play.Find("MofuSpark"));
        Catch(10);   // still sparking: no second life lost
        Assert.Equal(2, GmMng.life);
        // After one second the spark is gone, so the next bad catch counts again.
        Play.Do("wait 1");
        Assert.Null(Play.Find("MofuSpark"));
        Catch(11);
        Assert.Equal(1, GmMng.life);
        Assert.False(Gm.LifeImages[1].enabled);
    }

    [Fact]
    public void InterstitialEveryFourthGameOrEveryGameLoggedIn()
    {
        Play.Launch();
        StartGame();
        var shown = new List<int>();
        for (int game = 1; game <= 12; game++)
        {
            if (game > 1) Play.Do("click Retry");
            // The player is logged in from game 10 onward.
            RedPointSDK.Logined = game > 9;
            if (GameOver().Contains(Inter + "shown")) shown.Add(game);
        }
        // Logged out, the ad shows in games 1, 5 and 9, every fourth game counting from the first.
        // Logged in, it shows in every game.
        Assert.Equal(new[] { 1, 5, 9, 10, 11, 12 }, shown);
    }

    [Fact]
    public void NewMarksOfRoomAndAlbum()
    {
        Play.Launch();
        // The counts are set before the menu is shown, so the first menu already sees two rooms
        // and three album entries that have not been viewed.
        DataMng.userData["RoomCnt"] = 2;
        DataMng.userData["AlbumCnt"] = 3;
        Play.ToStartMenu();
        SpriteRenderer roomNew = Play.Get<SpriteRenderer>("RoomNew"), albumNew = Play.Get<SpriteRenderer>("AlbumNew");
        Func<bool[]> listNew = () => UiMng.mng.roomMng.ListNewImages.Select(i => i.enabled).ToArray();
        Assert.True(roomNew.enabled && albumNew.enabled);
        Play.Do("tap Room");
        // With RoomCnt 2, the first two rooms are marked new.
        Assert.Equal(new[] { true, true, false, false }, listNew());
        DataMng.userData["RoomCnt"] = 3;
        Play.Do("tap TopBtn");
        // Raising the count to 3 turns the room mark back on for the third room.
        Assert.True(roomNew.enabled);
        Play.Do("tap Room");
        // Only the third room is new now, because the earlier visit marked the first two as seen.
        Assert.Equal(new[] { false, false, true, false }, listNew());
        Play.Do("tap TopBtn");
        // Opening the room list once clears its mark.
        Assert.False(roomNew.enabled);

        Play.Do("tap Album");
        Transform content = Play.Find("ViewportContent").transform;
        Func<int, AlbumNode> node = i => content.GetChild(i).GetComponent<AlbumNode>();
        // Node 0 is not marked new, while nodes 1 and 2 are. Node 3, past AlbumCnt, cannot be
        // pressed.
        Assert.Equal(new[] { false, true, true }, new[] { node(0).New.enabled, node(1).New.enabled, node(2).New.enabled });
        Assert.False(node(3).GetComponent<Button>().interactable);
        Play.Do("tap TopBtn");
        // Opening the album list alone does not clear its mark. Only clicking the entries does.
        Assert.True(albumNew.enabled);
        Play.Do("tap Album");
        node(1).GetComponent<Button>().onClick.Invoke();
        // Clicking node 1 leaves node 2 marked new.
        Assert.True(node(2).New.enabled);
        node(2).GetComponent<Button>().onClick.Invoke();
        Assert.False(node(2).New.enabled);
        Play.Do("tap TopBtn");
        Assert.False(albumNew.enabled);
        // The saved checked list includes node 0, which was never clicked in this test.
        Assert.Equal(new[] { 0, 1, 2 }, PlayerPrefsUtility.LoadList<int>("albumCheckNo"));
    }

    [Fact]
    public void RankingSwitchesHardAndNormal()
    {
        Play.Launch();
        // The "N0" format adds group separators, so the labels read like 20,000 and not 20000.
        DataMng.normalScore = Enumerable.Range(0, 10).Select(i => 20000 - 1000 * i).ToList();
        DataMng.hardScore = Enumerable.Range(0, 10).Select(i => 90 - i).ToList();
        Play.ToStartMenu();
        RankingMng rank = UiMng.mng.rankingMng;
        Action<bool> shows = hard =>
        {
            Assert.Equal((hard ? DataMng.hardScore : DataMng.normalScore).Select(s => s.ToString("N0")), rank.ScoreTexts.Select(t => t.text));
            // The hard view shows the hard image and NormalBtn and hides HardBtn. The normal view
            // is the reverse.
            Assert.Equal((hard, !hard, hard), (rank.HardImage.enabled, rank.HardBtn.activeSelf, rank.NormalBtn.activeSelf));
        };
        Play.Do("tap Rank");
        shows(false);
        Play.Do("tap HardBtn");
        shows(true);
        Play.Do("tap NormalBtn");
        shows(false);
        // Leaving the ranking in hard view and opening it again shows the normal list.
        Play.Do("tap HardBtn", "tap TopBtn", "tap Rank");
        shows(false);
    }

    [Fact]
    public void RegionFallsBackToTimeZone()
    {
        Play.Launch(null);
        // TZ applies to the whole process, so its old value is saved here and restored in finally.
        string tz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            // ip-check answer, time zone, area
            foreach (var c in new[] { ((string)null, "Asia/Tokyo", "JP"), (null, "UTC", "EN"), ("US", "Asia/Tokyo", "US") })
            {
                // A null country gives no IP-check answer, so the area has to come from the time
                // zone.
                Play.Launch(c.Item1);
                Environment.SetEnvironmentVariable("TZ", c.Item2);
                // ClearCachedData makes TimeZoneInfo read the new TZ value instead of keeping the
                // old local zone.
                TimeZoneInfo.ClearCachedData();
                Play.Do("wait 0.1");   // the answer is read on the next frame
                // An IP-check answer wins over the time zone. Without one, a Tokyo zone gives JP
                // and UTC gives EN.
                Assert.Equal(c.Item3, DataMng.Area);
                // Only JP shows the portal button and loads the three missions.
                Assert.Equal(c.Item3 == "JP", UiMng.mng.startMng.RedPointBtn.activeSelf);
                Assert.Equal(c.Item3 == "JP" ? 3 : 0, RedPointSDK.MissionSecret.Count);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", tz);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void PortalRepliesUpdateMissionState()
    {
        Play.Launch("JP");
        // The stored user ID in this data folder makes the next launch start logged in.
        RedPointData.SaveString("UserID", "u");
        Play.Launch("JP", Play.Data);   // logged in from the stored user
        // Each reply is chosen by the form's "mode" value. posts counts every request made.
        var reply = new Dictionary<string, string> { ["Complete"] = "3", ["Yet"] = "5", ["Action"] = "2" };
        int posts = 0;
        UnityWebRequest.RegisterService("redpt.jp", (url, form) => { posts++; return reply[form["mode"]]; });
        Play.Do("wait 0.1");
        List<string> m = RedPointSDK.MissionSecret;
        RedPointSDK sdk = RedPointSDK.mng;
        // The state lists "flag/count" for each mission, followed by yetPoint.
        Func<string> state = () => string.Join(" ", m.Select(s => RedPointSDK.CompleteFlag[s] + "/" + RedPointSDK.ActionCount[s])) + " " + RedPointSDK.yetPoint;
        Assert.True(RedPointSDK.Logined);
        Assert.Equal("False/3 False/3 False/3 5", state());

        // step, expected state
        foreach (var c in new (Action, string)[] {
            (() => { reply["Complete"] = "true"; reply["Yet"] = "8"; sdk.getCompleteCheck(m[1]); sdk.getYetPoint(); }, "False/3 True/3 False/3 8"),
            (() => { reply["Complete"] = reply["Yet"] = reply["Action"] = "Error: down";
                sdk.getCompleteCheck(m[0]); sdk.getCompleteCheck(m[1]); sdk.getYetPoint(); sdk.postActionData(m[2], 1); }, "False/3 True/3 False/3 8"),
            (() => { reply["Complete"] = reply["Yet"] = ""; sdk.getCompleteCheck(m[1]); sdk.getYetPoint(); }, "False/3 True/3 False/3 0"),
            (() => { reply["Action"] = "2"; sdk.postActionData(m[0], 1); }, "False/2 True/3 False/3 0"),
            (() => { reply["Action"] = "complete"; reply["Yet"] = "9"; sdk.postActionData(m[2], 1); }, "False/2 True/3 True/3 9") })
        {
            // No exception text may be printed while a reply is handled.
            Assert.DoesNotContain("Exception", Play.Since(() => { c.Item1(); Play.Do("wait 0.05"); }));
            Assert.Equal(c.Item2, state());
        }
        int before = posts;
        sdk.postActionData(m[1], 1);   // a completed mission posts nothing
        Frame();
        // posts is unchanged, so no request was sent.
        Assert.Equal(before, posts);
    }

    [Fact]
    public void PortalPageMessages()
    {
        Play.Launch("JP");
        Play.ToStartMenu();
        // Opens the portal page before the page messages below are sent.
        Play.Do("tap RedPoint", "click RewardLink", "wait 0.5");
        // A user-data link stores the token and user ID, logs in, and loads completion flags for
        // the three missions.
        Play.Do("open uniwebview://userdata?token=t&userid=u", "wait 0.1");
        Assert.Equal(("t", "u"), (RedPointData.LoadString("Token", ""), RedPointData.LoadString("UserID", "")));
        Assert.True(RedPointSDK.Logined);
        Assert.Equal(3, RedPointSDK.CompleteFlag.Count);

        // An appid link opens the store page for that app ID.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=12345", Play.Do("open appid://12345"));
        // A link to an outside site opens externally, and the web view goes back to the login
        // check page.
        string outside = Play.Do("open https://example.com/x");
        Assert.Contains("OpenURL: https://example.com/x", outside);
        Assert.Contains("UniWebView GoBack: https://redpt.jp/login_check.php", outside);
        Assert.True(Play.Get<Button>("PortalMission").interactable);
        Assert.DoesNotContain("OpenURL", Play.Do("open https://www.amazon.com/ap/signin?x=1"));
        Assert.False(Play.Get<Button>("PortalHome").interactable);   // menus stay locked on the sign-in page
        Play.Do("open https://redpt.jp/index.php");
        Assert.True(Play.Get<Button>("PortalHome").interactable);

        // A video-play link shows a video ad and then loads the mission page with the video
        // result.
        string video = Play.Do("open uniwebview://videoPlay");
        Assert.Contains("VAMP show", video);
        Assert.Contains("UniWebView Load: https://redpt.jp/mission_get.php?AppSecret=YOUR_REDPOINT_APP_SECRET&VideoResult=True", video);

        // A caution message logs out and clears the user ID but keeps the web view open.
        Play.Do("open uniwebview://caution", "wait 0.5");
        Assert.False(RedPointSDK.Logined);
        Assert.Equal("", RedPointData.LoadString("UserID", "x"));
        Assert.NotNull(Play.Find("UniWebView"));

        Play.Do("open uniwebview://userdata?token=t&userid=u");
        // Logout also clears the token, closes the web view, and shows the interstitial.
        string closed = Play.Do("open uniwebview://logout", "wait 0.5");
        Assert.False(RedPointSDK.Logined);
        Assert.Equal("", RedPointData.LoadString("Token", "x"));
        Assert.Null(Play.Find("UniWebView"));
        Assert.Contains(Inter + "shown", closed);
    }

    [Fact]
    public void AdFailuresReloadTheirUnit()
    {
        Play.Launch();
        Play.Do("wait 0.5");
        CmnMng cmn = Play.Get<CmnMng>("CmnMng");
        // Returns the unit kinds that printed a "loaded" line during the action, joined by commas.
        Func<Action, string> reloaded = action => string.Join(",",
            Regex.Matches(Play.Since(action), @"ADG (\w+) \S+: loaded").Select(x => x.Groups[1].Value));
        // Each pair is a location ID tag and the unit kind it should reload. OTHER matches no
        // unit.
        var ids = new[] { ("BANNER_ANDROID", "banner"), ("BANNER_IOS", "banner"), ("RECT_ANDROID", "rectangle"), ("RECT_IOS", "rectangle"),
            ("INTERSTITIAL_ANDROID", "interstitial"), ("INTERSTITIAL_IOS", "interstitial"), ("OTHER", "") };
        foreach (string method in new[] { "ADGFailedToReceiveAd", "ADGReceiveFiller", "ADGInterstitialClose" })
        {
            foreach (var id in ids)
            {
                // Failure and filler messages reload the unit whose ID appears in the message
                // text. Close reloads only the interstitial.
                string expected = method != "ADGInterstitialClose" || id.Item2 == "interstitial" ? id.Item2 : "";
                Assert.True(expected == reloaded(() => cmn.SendMessage(method, "code 204: YOUR_ADG_" + id.Item1 + "_LOCATION_ID")), method + " " + id.Item1);
            }
        }

        const string load = "VAMP load YOUR_VAMP_PLACEMENT_ID: video ready";
        // A failed load, a failed show, or an expiry each start a new video load.
        Assert.Contains(load, Play.Since(() => cmn.VAMPDidFailToLoad(VAMPUnitySDK.VAMPError.NO_ADSTOCK, "p")));
        Assert.Contains(load, Play.Since(() => cmn.VAMPDidFailToShow(VAMPUnitySDK.VAMPError.NOT_LOADEDAD, "p")));
        Assert.Contains(load, Play.Since(() => cmn.VAMPDidExpired("p")));
        Assert.DoesNotContain(load, Play.Since(() => cmn.VAMPDidClose("p", "n")));   // one is ready
        VAMPUnitySDK.initialize("YOUR_VAMP_PLACEMENT_ID");   // none ready
        Assert.Contains(load, Play.Since(() => cmn.VAMPDidClose("p", "n")));
    }

    [Fact]
    public void DigitHelpersBlankOrZeroLeadingDigits()
    {
        Play.Launch();
        Sprite[] digits = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString())).ToArray();
        SpriteRenderer[] r = Enumerable.Range(0, 6).Select(i => new GameObject("d" + i).AddComponent<SpriteRenderer>()).ToArray();
        // A blank renderer shows as "-". Digits are listed units first.
        Func<string> shown = () => string.Concat(r.Select(x => x.sprite == null ? "-" : x.sprite.name));
        // number, blank leading digits, zero leading digits (units first)
        foreach (var c in new[] { (0, "0-----", "000000"), (1000, "0001--", "000100"), (907050, "050709", "050709") })
        {
            // Worked example: 1000 written units first is "0001", and the two unused places stay
            // blank. For 0, only the units place shows "0".
            Functions.DispNumber(c.Item1, 6, r, null, digits);
            Assert.Equal(c.Item2, shown());
            // The zero form fills unused places with "0" instead of leaving them blank.
            Functions.DispNumberZero(c.Item1, 6, r, null, digits);
            Assert.Equal(c.Item3, shown());
        }
    }
}
