// One short test for each job of the game, driven as the start drives it.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact starts with Play.Launch, which puts every static field back to its start value and
/// makes a new data folder unless one is passed, so the facts don't depend on each other's order;
/// Play also turns off parallel runs, since they would share those statics.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Every line an ad slot prints starts with its slot's prefix, and the facts append the state
    /// word they expect, such as initialised, loaded, shown, hidden or finished.
    /// </summary>
    static readonly string Banner = "ADG banner YOUR_ADG_BANNER_ANDROID_LOCATION_ID: ";
    static readonly string Rectangle = "ADG rectangle YOUR_ADG_RECT_ANDROID_LOCATION_ID: ";
    static readonly string Interstitial = "ADG interstitial YOUR_ADG_INTERSTITIAL_ANDROID_LOCATION_ID: ";

    /// <summary>
    /// Call this from the start menu: it starts a round and lets 90 seconds of wait commands pass,
    /// which the tests take as enough for the round to end, then returns the statically kept score
    /// for later checks.
    /// </summary>
    static int PlayToGameOver()
    {
        Play.Do("tap StartButton", "wait 90");
        Assert.True(Play.Find("ResultObj") != null, "the game ended");
        return GmMng.score;
    }

    [Fact]
    public void Launch()
    {
        string launch = Play.Launch();
        Assert.Contains(Banner + "initialised", launch);
        Assert.Contains(Rectangle + "initialised", launch);
        Assert.Contains(Interstitial + "loaded", launch);
        Play.Do("wait 1.5");
        // The launch string holds only what Launch printed, and the wait above adds nothing to it,
        // so the video load must already happen during Launch itself.
        Assert.Contains("VAMP load", launch);
        Assert.Null(Play.Find("Privacy"));
        Play.Do("wait 1.5");
        // The logo must end its move at y 3.82, compared after rounding to two decimals.
        Assert.Equal(3.82f, Play.Find("Logo").transform.position.y, 2);
        Assert.NotNull(Play.Find("StartButton"));
        Assert.NotNull(Play.Find("Privacy"));
        Assert.NotNull(Play.Find("Contact"));
        Assert.Equal(new int[10], PlayerPrefsUtility.LoadList<int>("normalScore"));
        Assert.Equal(new int[10], PlayerPrefsUtility.LoadList<int>("hardScore"));
        // Only keys whose value is 0 are compared, in sorted order, so userData may hold other
        // keys as long as they are not zero.
        Assert.Equal(new[] { "AlbumCheckCnt", "AlbumCnt", "RoomCheckCnt", "RoomCnt" },
            PlayerPrefsUtility.LoadDict<string, int>("userData").Where(p => p.Value == 0).Select(p => p.Key).OrderBy(k => k));
        Assert.True(PlayerPrefs.HasKey("recReviewCnt") && PlayerPrefs.HasKey("recReviewPlayCnt") && PlayerPrefs.HasKey("recRewardPlayTime"));

        // Launch resets the statics before starting, so reading 70 back after relaunching on the
        // same folder shows that Save wrote it to disk there.
        DataMng.normalScore[0] = 70;
        DataMng.Save();
        Play.Launch(data: Play.Data);
        Assert.Equal(70, DataMng.normalScore[0]);
    }

    [Fact]
    public void StartUpAnalytics()
    {
        Play.Launch();
        Play.Do("wait 0.5");
        string id = CmnMng.UUID;
        Assert.Matches("^[0-9a-zA-Z]{12}$", id);
        // Play.Output holds only the current launch, since Launch swaps in a new writer;
        // Regex.Escape keeps the '|' and '.' of the expected line literal.
        Assert.Single(Regex.Matches(Play.Output, Regex.Escape("Analytics app view: もふもふキャッチ_Android_1.0 | StartUp")));

        // The same folder with a different seed must give the same id, so the id is read back from
        // saved data rather than drawn again, and the second launch still sends exactly one app
        // view.
        Play.Launch(data: Play.Data, seed: 7);
        Play.Do("wait 0.5");
        Assert.Equal(id, CmnMng.UUID);
        Assert.Single(Regex.Matches(Play.Output, "Analytics app view"));
    }

    [Fact]
    public void Region()
    {
        Play.Launch("JP");
        Play.ToStartMenu();
        Assert.Equal("JP", DataMng.Area);
        Assert.NotNull(Play.Find("RedPoint"));

        // Outside JP the portal button is absent and RedPointSDK.MissionSecret is left empty.
        Play.Launch("US");
        Play.ToStartMenu();
        Assert.Null(Play.Find("RedPoint"));
        Assert.Empty(RedPointSDK.MissionSecret);
    }

    [Fact]
    public void Title()
    {
        Play.Launch();
        Assert.Contains("OpenURL: https://company.example/appli/privacy/jp/", Play.Do("wait 3", "tap Privacy"));
        // Subject and body are escaped with Uri.EscapeDataString, so the game's mailto link must
        // escape the same way; for example, the trailing newline becomes %0A and each Japanese
        // character becomes its UTF-8 percent codes.
        string subject = Uri.EscapeDataString("もふもふキャッチ_Android_1.0");
        string body = Uri.EscapeDataString("表示に不具合等がある場合は、スクリーンショットの提供をお願いいたします。\n");
        Assert.Contains("OpenURL: mailto:info@company.example?subject=" + subject + "&body=" + body, Play.Do("tap Contact"));

        string started = Play.Do("tap StartButton", "wait 5");
        Assert.Null(Play.Find("TitleScreen"));
        Assert.NotNull(Play.Find("StartScreen"));
        Assert.True(Play.Get<AudioSource>("CmnMng").isPlaying);
        Assert.Contains(Banner + "shown", started);
    }

    [Fact]
    public void ItemsAndHardMode()
    {
        Play.Launch();
        Play.ToStartMenu();
        // Only the tapped item goes to full alpha; Item1 stays at 189/255, compared to three
        // decimals.
        Play.Do("tap Item0");
        Assert.Equal(1f, Play.Get<SpriteRenderer>("Item0").color.a);
        Assert.Equal(189 / 255f, Play.Get<SpriteRenderer>("Item1").color.a, 3);
        Assert.False(Play.Get<SpriteRenderer>("HardMode").enabled);

        Play.Do("tap Item1", "tap Item2", "tap Item3", "tap Item4", "tap Item5", "tap Item6", "tap Item7");
        Assert.True(GmMng.HardMode);
        Assert.True(Play.Get<SpriteRenderer>("HardMode").enabled && Play.Get<SpriteRenderer>("MofuEyeBrows").enabled);

        // Tapping an already chosen item again is enough to leave hard mode.
        Play.Do("tap Item3");
        Assert.False(GmMng.HardMode);
        Assert.False(Play.Get<SpriteRenderer>("HardMode").enabled || Play.Get<SpriteRenderer>("MofuEyeBrows").enabled);
    }

    [Fact]
    public void PlayToTheEnd()
    {
        Play.Launch();
        Play.ToStartMenu();
        Play.Do("tap StartButton", "wait 1.2");
        Assert.NotNull(Play.Find("GameScreen"));
        Assert.Equal("0", Play.Get<Text>("ScoreText").text);
        Assert.Equal(3, Enumerable.Range(0, 3).Count(i => Play.Get<Image>("LifeImage" + i).enabled));
        Assert.Single(Enumerable.Range(0, 3), i => Play.Find("Girl" + i) != null);
        // The background follows the local hour read here: 6 to 15 gives Background0, 16 to 18
        // gives Background1, and the rest gives Background2; at 17:30, for instance, Background1
        // is expected.
        int hour = DateTime.Now.Hour;
        Assert.Equal(hour >= 6 && hour < 16 ? "Background0" : hour >= 16 && hour < 19 ? "Background1" : "Background2",
            Play.Find("GameScreen").GetComponent<GmMng>().Background.sprite.name);
        Play.Do("wait 1");
        Assert.Contains(GameObject.FindGameObjectsWithTag("DropItem"), d => d.transform.position.y < 5.9f);
        // A drag to x 2 puts the catcher at 2 within one decimal, but a drag to 9 leaves it at
        // 3.2, so its x is held at that edge.
        Play.Do("drag 2");
        Assert.Equal(2f, Play.Find("MofuObj").transform.position.x, 1);
        Play.Do("drag 9");
        Assert.Equal(3.2f, Play.Find("MofuObj").transform.position.x, 2);

        // Ninety seconds ends the round, and the normal score list started as ten zeros, so this
        // round's score must land in its first slot.
        string over = Play.Do("wait 90");
        int score = GmMng.score;
        Assert.Equal(score.ToString(), Play.Get<Text>("ResultScoreText").text);
        Assert.Contains(Interstitial + "shown", over);
        Assert.Contains(Rectangle + "shown", over);
        Assert.True(File.Exists(DataMng.imagePath));
        Assert.Equal(score, PlayerPrefsUtility.LoadList<int>("normalScore")[0]);
    }

    [Fact]
    public void Result()
    {
        Play.Launch();
        Play.ToStartMenu();
        int score = PlayToGameOver();
        // The score is formatted with N0, which adds the current culture's group separators; for
        // example, 12345 becomes 12,345 in English cultures.
        string shared = Play.Do("click Share");
        Assert.Contains("Share text: " + score.ToString("N0") + "点獲得したよ！" + DataMng.tweetCommon, shared);
        Assert.Contains("Share url: https://bit.ly/mofucatch", shared);
        Assert.Contains("Share image: " + DataMng.imagePath + " (exists)", shared);

        Play.Do("click Retry", "wait 0.5");
        Assert.Null(Play.Find("ResultObj"));
        Assert.Equal(0, GmMng.score);
        Assert.Equal(3, GmMng.life);

        // Leaving through Top after a second round must delete the screenshot and drop the game
        // screen.
        Play.Do("wait 90", "click Top");
        Assert.False(File.Exists(DataMng.imagePath));
        Assert.Null(Play.Find("GameScreen"));
        Assert.NotNull(Play.Find("StartScreen"));
    }

    [Fact]
    public void Ranking()
    {
        Play.Launch();
        Play.ToStartMenu();
        int score = PlayToGameOver();
        // The ranking opens on normal mode: rank 1 holds this round's score, and the button of the
        // mode on show is hidden.
        Play.Do("click Top", "tap Rank");
        Assert.Equal(score.ToString("N0"), Play.Get<Text>("RankScore1").text);
        Assert.Null(Play.Find("NormalBtn"));

        // No hard round was played, so hard mode's first rank reads 0.
        Play.Do("tap HardBtn");
        Assert.True(Play.Get<SpriteRenderer>("HardImage").enabled);
        Assert.Equal("0", Play.Get<Text>("RankScore1").text);
        Assert.Null(Play.Find("HardBtn"));

        string shared = Play.Do("tap ShareBtn", "wait 0.1");
        Assert.Contains("Share text: ハードモードのスコアランキングだよ！", shared);
        Assert.Contains(" (exists)", shared);

        Play.Do("tap NormalBtn");
        Assert.Equal(score.ToString("N0"), Play.Get<Text>("RankScore1").text);
        Play.Do("tap TopBtn");
        Assert.NotNull(Play.Find("StartScreen"));
    }

    [Fact]
    public void Leaderboard()
    {
        Play.Launch();
        Play.ToStartMenu();
        int score = PlayToGameOver();
        Assert.Contains("YOUR_LEADERBOARD_NORMAL_ID: " + score, Play.Do("click Top", "tap Rank", "tap LeaderBtn"));
    }

    [Fact]
    public void Room()
    {
        Play.Launch();
        Play.ToStartMenu();
        // RoomCnt is set straight in DataMng before the room opens; with 2, RoomItem1 shows,
        // RoomItem2 doesn't, and the first two list entries are marked new.
        DataMng.userData["RoomCnt"] = 2;
        Play.Do("tap Room");
        Assert.True(Play.Get<SpriteRenderer>("RoomItem1").enabled);
        Assert.False(Play.Get<SpriteRenderer>("RoomItem2").enabled);
        Assert.True(Play.Get<SpriteRenderer>("ListNew0").enabled && Play.Get<SpriteRenderer>("ListNew1").enabled);
        int hour = DateTime.Now.Hour;
        Assert.Equal(hour >= 6 && hour < 16 ? "Window0" : hour >= 16 && hour < 19 ? "Window1" : "Window2", Play.Get<SpriteRenderer>("Window").sprite.name);
        Assert.Null(Play.Find("LeftArrow"));

        Play.Do("tap RightArrow");
        Assert.NotNull(Play.Find("Page1"));
        Assert.Null(Play.Find("RightArrow"));
        Assert.Contains("Share text: もふの部屋だよ！", Play.Do("tap ShareBtn", "wait 0.1"));

        // Reopening the room clears the new mark, so the first visit recorded the entries as seen.
        Play.Do("tap TopBtn", "tap Room");
        Assert.False(Play.Get<SpriteRenderer>("ListNew0").enabled);
    }

    [Fact]
    public void Album()
    {
        Play.Launch();
        Play.ToStartMenu();
        Play.Do("tap Album");
        Assert.True(Play.Get<Text>("Discription").enabled);
        Play.Do("tap TopBtn");

        DataMng.userData["AlbumCnt"] = 2;
        Play.Do("tap Album");
        Transform content = Play.Find("ViewportContent").transform;
        AlbumNode second = content.GetChild(1).GetComponent<AlbumNode>();
        Assert.True(second.Photo.enabled && second.New.enabled);
        Assert.True(content.GetChild(2).GetComponent<AlbumNode>().Question.enabled);

        // After this click, Photo1 fills the big image, the second node loses its new mark and 1
        // is saved in albumCheckNo.
        Play.Do("click ButtonNode(Clone) 2");
        Assert.Equal("Photo1", Play.Get<Image>("BigImage").sprite.name);
        Assert.False(second.New.enabled);
        Assert.Contains(1, PlayerPrefsUtility.LoadList<int>("albumCheckNo"));
        Play.Do("tap TopBtn");
        Assert.NotNull(Play.Find("StartScreen"));
    }

    [Fact]
    public void HowToPlay()
    {
        Play.Launch();
        Play.ToStartMenu();
        Play.Do("tap Howto");
        Assert.NotNull(Play.Find("Howto0"));
        Play.Do("tap ScoreBtn");
        Assert.NotNull(Play.Find("Howto1"));
        Play.Do("tap RoomBtn");
        Assert.NotNull(Play.Find("Howto2"));
        Assert.Null(Play.Find("Howto1"));
        Play.Do("tap HowtoBtn", "tap TopBtn");
        Assert.NotNull(Play.Find("StartScreen"));
    }

    [Fact]
    public void OtherApps()
    {
        Play.Launch();
        Play.ToStartMenu();
        Assert.Contains("OpenURL: https://ads.company.example/applist/all.php?Name=PandogReversi", Play.Do("tap TelleVio"));
    }

    [Fact]
    public void RewardPortal()
    {
        Play.Launch("JP");
        Play.ToStartMenu();
        Play.Do("tap RedPoint", "wait 0.1");
        Assert.Equal("下のリンクより\nログインしてください", Play.Get<Text>("DiscriptText").text);

        // Opening the login link loads it in the web view with the app secret, and the banner is
        // hidden meanwhile.
        Assert.Contains("UniWebView Load: https://redpt.jp/login_check.php?AppSecret=YOUR_REDPOINT_APP_SECRET",
            Play.Do("click RewardLink", "wait 0.5"));
        Assert.Contains(Banner + "hidden", Play.Output);
        // The open command feeds the web view a uniwebview callback URL carrying a token and a
        // user id, and that is what logs the player in.
        Play.Do("open uniwebview://userdata?token=t&userid=u", "wait 0.1");
        Assert.True(RedPointSDK.Logined);
        Assert.Equal("ゲームを1回プレイしよう！", Play.Get<Text>("DiscriptText").text);
        string closed = Play.Do("click PortalClose", "wait 0.5");
        Assert.Contains(Interstitial + "shown", closed);
        Assert.Contains(Banner + "shown", closed);

        Play.Do("click Close");
        PlayToGameOver();
        Assert.True(RedPointSDK.CompleteFlag["YOUR_REDPOINT_MISSION_SECRET_1"]);
        Play.Do("click Top", "tap RedPoint", "wait 0.1");
        Assert.Equal("CM動画を閲覧しよう！", Play.Get<Text>("CountText").text);
        Play.Do("click VideoButton", "wait 0.1");
        Assert.Equal("明日またチャレンジしよう！", Play.Get<Text>("CountText").text);
        Assert.True(int.Parse(Play.Get<Text>("UngainedText").text) >= 2);
        Play.Do("click Close");
        Assert.Null(Play.Find("RedPointModal"));
    }

    [Fact]
    public void AdCallbacks()
    {
        Play.Launch();
        Play.Do("wait 0.5");
        // Play.Since keeps only what the SendMessage call printed; a load failure naming the
        // rectangle's location id must reload that slot alone.
        string reloaded = Play.Since(() =>
            Play.Get<CmnMng>("CmnMng").SendMessage("ADGFailedToReceiveAd", "failed: YOUR_ADG_RECT_ANDROID_LOCATION_ID"));
        Assert.Contains(Rectangle + "loaded", reloaded);
        Assert.DoesNotContain(Banner + "loaded", reloaded);
        Assert.DoesNotContain(Interstitial + "loaded", reloaded);
    }

    [Fact]
    public void BackKeyQuits()
    {
        Play.Launch();
        Play.Do("wait 0.5");
        DataMng.mng.CaptureScreenShot();
        Assert.True(File.Exists(DataMng.imagePath));
        string quit = Play.Do("key Escape");
        // Execute returns false once Escape has quit the game.
        Assert.False(Host.Execute("wait 1"));
        Assert.False(File.Exists(DataMng.imagePath));
        Assert.Contains(Banner + "finished", quit);
        Assert.Contains(Rectangle + "finished", quit);
        Assert.Contains(Interstitial + "finished", quit);
    }

    [Fact]
    public void HelpersForCallers()
    {
        Play.Launch();
        Sprite[] digits = Enumerable.Range(0, 10).Select(i => new Sprite("d" + i)).ToArray();
        SpriteRenderer[] renderers = Enumerable.Range(0, 4).Select(i => new GameObject("n" + i).AddComponent<SpriteRenderer>()).ToArray();
        // Digits fill the renderers from the lowest: 305 over four slots gives 5, 0 and 3 and
        // leaves the fourth without a sprite, while DispNumberZero puts 0 there.
        Functions.DispNumber(305, 4, renderers, null, digits);
        Assert.Equal(new[] { "d5", "d0", "d3", null }, renderers.Select(r => r.sprite == null ? null : r.sprite.name));
        Functions.DispNumberZero(305, 4, renderers, null, digits);
        Assert.Equal(new[] { "d5", "d0", "d3", "d0" }, renderers.Select(r => r.sprite.name));

        string file = Path.Combine(Play.Data, "photo.png");
        // The three bytes are not an image; only the filter mode of the returned texture is
        // checked.
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        Texture2D texture = Functions.ReadTexture(file, 64, 32);
        Assert.Equal(FilterMode.Bilinear, texture.filterMode);

        // CustomTabs.LaunchURL must print this Java call with the URL inside Uri.parse.
        Assert.Contains("launchUrl(com.unity3d.player.UnityPlayer.currentActivity, android.net.Uri.parse(https://example.com/page))",
            Play.Since(() => CustomTabs.LaunchURL("https://example.com/page")));
    }
}
