// The scene as Unity would load it, built in code: every object the scripts read or look up, with
// its components and inspector fields; screens that start hidden are inactive. The root stays
// inactive until all is set, so that OnEnable runs with the fields filled in.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the two objects Host needs after building: the root it walks and the pet body it drags.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Parent of every built object, prefabs included; show and the numbered lookups start here.
    /// </summary>
    public static GameObject Root;
    /// <summary>
    /// The pet's body sprite under MofuObj; drag starts from its world position, (0, -4) when
    /// built.
    /// </summary>
    public static Transform PetBody;

    public static void Build()
    {
        Root = new GameObject("Scene");
        Root.SetActive(false);
        // The only camera added; Host.Touch turns world positions into screen points through
        // Camera.main.
        Obj(Root, "Main Camera").AddComponent<Camera>();

        // CmnMng, UiMng and DataMng share one object, and each screen's manager is wired into
        // UiMng as that screen is built.
        GameObject main = Obj(Root, "CmnMng");
        CmnMng cmn = main.AddComponent<CmnMng>();
        UiMng ui = main.AddComponent<UiMng>();
        DataMng data = main.AddComponent<DataMng>();
        main.AddComponent<AudioSource>().clip = new AudioClip("Music", 60);
        cmn.ga = main.AddComponent<CGoogleAnalytics>();
        // Four room-list sprites, ListItem0 to ListItem3; their count later sizes the room's item
        // arrays.
        data.RoomListItems = Sprites("ListItem", 4);
        data.AlbumPhotos = Sprites("Photo", 6);
        ui.MofuVoice = Obj(Root, "MofuVoice").AddComponent<AudioSource>();
        // Templates for the drops and the album node hang under this inactive object, so show and
        // the name lookups skip them.
        GameObject prefabs = Obj(Root, "Prefabs");
        prefabs.SetActive(false);

        // Title
        GameObject top = Obj(Root, "TitleScreen");
        TopMng topMng = ui.topMng = top.AddComponent<TopMng>();
        topMng.Background = Spr(top, "Background", 0, 0).gameObject;
        topMng.Glitter = Spr(top, "Glitter", 0, 3.8f).gameObject;
        topMng.Logo = Spr(top, "Logo", 0, 7.5f).gameObject;
        topMng.Mofu = Spr(top, "Mofu", 0, 0.5f).gameObject;
        topMng.ItemsObj = Obj(top, "ItemsObj");
        topMng.Items = new GameObject[8];
        // Two rows of four: x = -2.4 + 1.6 * (i % 4) gives -2.4, -0.8, 0.8, 2.4, and items 4 to 7
        // drop from y -3.5 to -4.5; item 5 sits at (-0.8, -4.5).
        for (int i = 0; i < 8; i++)
        {
            topMng.Items[i] = Spr(topMng.ItemsObj, "TopItem" + i, -2.4f + 1.6f * (i % 4), i < 4 ? -3.5f : -4.5f).gameObject;
            topMng.Items[i].SetActive(false);
        }
        // Inactive from the start, as is Menus below, so neither can be found by name or shows up
        // until activated.
        topMng.StartButton = Tap<TopMenu>(top, "StartButton", 0, -2.5f);
        topMng.StartButton.SetActive(false);
        topMng.Menus = Obj(top, "Menus");
        Tap<TopMenu>(topMng.Menus, "Privacy", -2, -5.1f);
        Tap<TopMenu>(topMng.Menus, "Contact", 2, -5.1f);
        topMng.Menus.SetActive(false);

        // Start menu
        GameObject start = Obj(Root, "StartScreen");
        StartMng startMng = ui.startMng = start.AddComponent<StartMng>();
        startMng.Items = new SpriteRenderer[8];
        for (int i = 0; i < 8; i++)
        {
            // Same four-column layout as the title items, in rows at y 3 and 2; each item takes
            // touches through StartMenu, and only its renderer is stored.
            startMng.Items[i] = Tap<StartMenu>(start, "Item" + i, -2.4f + 1.6f * (i % 4), i < 4 ? 3 : 2).GetComponent<SpriteRenderer>();
        }
        // Tap returns the object, so the start sound's AudioSource sits on the button itself.
        Tap<StartMenu>(start, "StartButton", 0, 0.8f).AddComponent<AudioSource>().clip = new AudioClip("StartSound", 1);
        Tap<StartMenu>(start, "Album", -2.4f, -0.2f);
        Tap<StartMenu>(start, "Room", -0.8f, -0.2f);
        Tap<StartMenu>(start, "Rank", 0.8f, -0.2f);
        Tap<StartMenu>(start, "Howto", 2.4f, -0.2f);
        Tap<StartMenu>(start, "TelleVio", -1.6f, -2.2f);
        startMng.RedPointBtn = Tap<StartMenu>(start, "RedPoint", 1.6f, -2.2f);
        startMng.RedPointBtn.SetActive(false);
        startMng.HardModeObj = Spr(start, "HardMode", 0, 4.5f);
        startMng.MofuEyeBrows = Spr(start, "MofuEyeBrows", 0, -3.5f);
        startMng.AlbumNewText = Spr(start, "AlbumNew", -2.4f, 0.4f);
        startMng.RoomNewText = Spr(start, "RoomNew", -0.8f, 0.4f);
        start.SetActive(false);

        // Game
        GameObject game = Obj(Root, "GameScreen");
        GmMng gm = ui.gmMng = game.AddComponent<GmMng>();
        game.AddComponent<AudioSource>().clip = new AudioClip("GameMusic", 60);
        gm.Background = Spr(game, "Background", 0, 0);
        gm.BackgroundSprites = Sprites("Background", 3);
        gm.BottomObj = Spr(game, "BottomObj", 0, -5.2f);
        gm.BottomSprites = Sprites("Bottom", 3);
        // UiMng and GmMng point at the same bottom object.
        ui.GmBottomObj = gm.BottomObj.gameObject;
        // Body, basket and spark are children of MofuObj at local offsets, so moving MofuObj moves
        // all three; the body's collider is 1 x 0.8, the basket's 1 x 0.4, 0.7 above it.
        gm.MofuObj = Obj(game, "MofuObj", 0, -4);
        gm.MofuAnimator = gm.MofuObj.AddComponent<Animator>();
        SpriteRenderer body = Spr(gm.MofuObj, "Mofu", 0, 0);
        body.gameObject.AddComponent<Collider2D>().size = new Vector2(1, 0.8f);
        MofuMng bodyMng = body.gameObject.AddComponent<MofuMng>();
        PetBody = body.transform;
        SpriteRenderer basket = Spr(gm.MofuObj, "Bascket", 0, 0.7f);
        basket.gameObject.AddComponent<Collider2D>().size = new Vector2(1, 0.4f);
        basket.gameObject.AddComponent<MofuMng>();
        basket.gameObject.AddComponent<AudioSource>();
        gm.MofuSpark = Spr(gm.MofuObj, "MofuSpark", 0, 0.3f).gameObject;
        gm.MofuSpark.AddComponent<AudioSource>().clip = new AudioClip("Spark", 1);
        gm.MofuSpark.SetActive(false);
        // A 1.6 x 1.8 collider at (0.2, -4), over the pet's spot, carries the movement script.
        GameObject area = Obj(game, "PlayArea", 0.2f, -4);
        area.AddComponent<Collider2D>().size = new Vector2(1.6f, 1.8f);
        MofuMoveMng move = area.AddComponent<MofuMoveMng>();
        move.MofuObj = gm.MofuObj;
        // Only the body's MofuMng is given here, though the basket has one too.
        move.mofuMng = bodyMng;
        gm.GirlObjs = new GameObject[3];
        // All three girls start at (0, 4.6); GirlPositionX lists the x values -2, 0 and 2
        // separately.
        for (int i = 0; i < 3; i++) gm.GirlObjs[i] = Spr(game, "Girl" + i, 0, 4.6f).gameObject;
        gm.GirlPositionX = new float[] { -2, 0, 2 };
        GameObject gmCanvas = UiCanvas(game, "GmCanvas");
        GameObject state = Obj(gmCanvas, "GmState");
        ui.GmStateObj = state.AddComponent<RectTransform>();
        gm.LifeImages = new Image[3];
        for (int i = 0; i < 3; i++) gm.LifeImages[i] = Img(state, "LifeImage" + i, "Life");
        gm.ScoreText = Label(state, "ScoreText", "0");
        gm.PresentImage = Img(state, "PresentImage", "Present");
        gm.ResultObj = Obj(gmCanvas, "ResultObj");
        gm.ResultScoreText = Label(gm.ResultObj, "ResultScoreText", "0");
        // Each result button passes its own name to ResultButtonControl.
        Btn(gm.ResultObj, "Top", () => gm.ResultButtonControl("Top"));
        Btn(gm.ResultObj, "Retry", () => gm.ResultButtonControl("Retry"));
        Btn(gm.ResultObj, "Share", () => gm.ResultButtonControl("Share"));
        gm.ResultObj.SetActive(false);
        game.SetActive(false);

        // The drops, as prefabs: 0-8 food, 9-13 bad items, 14 a life, 15 a present.
        gm.DropItems = new GameObject[16];
        // Food names Item0 to Item8 repeat the start screen's Item names, but under the inactive
        // Prefabs they stay out of lookups.
        for (int i = 0; i < 16; i++)
        {
            string name = i < 9 ? "Item" + i : i < 14 ? "NgItem" + (i - 9) : i == 14 ? "Life" : "Present";
            GameObject drop = Spr(prefabs, name, 0, 6).gameObject;
            drop.tag = "DropItem";
            drop.AddComponent<Collider2D>().size = new Vector2(0.6f, 0.6f);
            drop.AddComponent<Rigidbody2D>();
            DropItemMng item = drop.AddComponent<DropItemMng>();
            // Types are "Food", "Ng", "Life" and "Present"; scores run from 10 for Item0 to 90 for
            // Item8, 50 for Life, 100 for Present and 0 for bad items, so i = 3 gives Item3 worth
            // 40.
            item.type = i < 9 ? "Food" : i < 14 ? "Ng" : name;
            item.no = i;
            item.score = i < 9 ? 10 * (i + 1) : i == 14 ? 50 : i == 15 ? 100 : 0;
            gm.DropItems[i] = drop;
        }

        // Ranking
        GameObject rank = Obj(Root, "RankingScreen");
        RankingMng rankMng = ui.rankingMng = rank.AddComponent<RankingMng>();
        rankMng.HardImage = Spr(rank, "HardImage", 0, 4.2f);
        // HardBtn and NormalBtn share the position (2.2, 4.2).
        rankMng.HardBtn = Tap<RankingMenu>(rank, "HardBtn", 2.2f, 4.2f);
        rankMng.NormalBtn = Tap<RankingMenu>(rank, "NormalBtn", 2.2f, 4.2f);
        rankMng.LeaderBtn = Tap<RankingMenu>(rank, "LeaderBtn", -2.2f, -2.2f);
        Tap<RankingMenu>(rank, "ShareBtn", 0, -2.2f);
        Tap<RankingMenu>(rank, "TopBtn", 2.2f, -2.2f);
        GameObject rankCanvas = UiCanvas(rank, "RankCanvas");
        rankMng.Cnvs = rankCanvas.GetComponent<Canvas>();
        rankMng.ScoreTexts = new Text[10];
        // Labels are named RankScore1 to RankScore10, counting from 1 while the array counts from
        // 0.
        for (int i = 0; i < 10; i++) rankMng.ScoreTexts[i] = Label(rankCanvas, "RankScore" + (i + 1), "0");
        rank.SetActive(false);

        // Room
        GameObject room = Obj(Root, "RoomScreen");
        RoomMng roomMng = ui.roomMng = room.AddComponent<RoomMng>();
        roomMng.Window = Spr(room, "Window", 0, 3.5f);
        roomMng.WindowSprites = Sprites("Window", 3);
        // With the four list sprites built above, count is 4.
        int count = data.RoomListItems.Length;
        roomMng.RoomItems = new SpriteRenderer[count];
        roomMng.ListItems = new SpriteRenderer[count];
        roomMng.ListNewImages = new SpriteRenderer[count];
        roomMng.Contents = new GameObject[] { Obj(room, "Page0"), Obj(room, "Page1") };
        for (int i = 0; i < count; i++)
        {
            // RoomItems run along x = -2.4 + 1.6 * i, spanning -2.4 to 2.4 for four items; their
            // renderers are built disabled, so show lists them only once enabled.
            roomMng.RoomItems[i] = Spr(room, "RoomItem" + i, -2.4f + 1.6f * i, 2);
            roomMng.RoomItems[i].enabled = false;
            // Integer division splits the items into two halves: with 4, items 0-1 go to Page0 and
            // 2-3 to Page1; with 5 it would be 3 and 2, since i * 2 / 5 is 0, 0, 0, 1, 1.
            GameObject page = roomMng.Contents[i * 2 / count];
            // List entries get a SpriteRenderer with no sprite and alternate between x -1 and 1
            // within a page.
            roomMng.ListItems[i] = Obj(page, "ListItem" + i, i % 2 == 0 ? -1 : 1, -1).AddComponent<SpriteRenderer>();
            roomMng.ListNewImages[i] = Spr(page, "ListNew" + i, i % 2 == 0 ? -1 : 1, -0.5f);
            roomMng.ListNewImages[i].enabled = false;
        }
        roomMng.Arrows = new GameObject[] { Tap<RoomMenu>(room, "LeftArrow", -2.6f, 0.5f), Tap<RoomMenu>(room, "RightArrow", 2.6f, 0.5f) };
        Tap<RoomMenu>(room, "ShareBtn", -1.2f, -2.2f);
        Tap<RoomMenu>(room, "TopBtn", 1.2f, -2.2f);
        room.SetActive(false);

        // Album
        GameObject album = Obj(Root, "AlbumScreen");
        AlbumMng albumMng = ui.albumMng = album.AddComponent<AlbumMng>();
        albumMng.TitleObj = Spr(album, "AlbumTitle", 0, 5);
        GameObject albumCanvas = UiCanvas(album, "AlbumCanvas");
        albumMng.Cnvs = albumCanvas.GetComponent<Canvas>();
        // BigImage, like the node's Photo below, starts with no sprite because Img is given null.
        albumMng.BigImage = Img(albumCanvas, "BigImage", null);
        albumMng.Discription = Label(albumCanvas, "Discription", "プレゼントをキャッチすると写真が増えるよ！");
        albumMng.BigImageLogo = Img(albumCanvas, "BigImageLogo", "BigImageLogo");
        albumMng.ViewportContent = Obj(albumCanvas, "ViewportContent");
        albumMng.ViewportContent.AddComponent<RectTransform>();
        // The album node template under Prefabs: its Button calls its AlbumNode's ClickControl,
        // and its New image starts disabled.
        GameObject node = Obj(prefabs, "ButtonNode");
        albumMng.ButtonNode = node.AddComponent<RectTransform>();
        AlbumNode albumNode = node.AddComponent<AlbumNode>();
        node.AddComponent<Button>().onClick.AddListener(albumNode.ClickControl);
        albumNode.Photo = Img(node, "Photo", null);
        albumNode.Question = Label(node, "Question", "?");
        albumNode.New = Img(node, "New", "New");
        albumNode.New.enabled = false;
        // The album's TopBtn gets the album canvas passed in.
        Tap<AlbumMenu>(album, "TopBtn", 0, -2.2f).GetComponent<AlbumMenu>().Cnvs = albumMng.Cnvs;
        album.SetActive(false);

        // How to play
        GameObject howto = Obj(Root, "HowtoScreen");
        HowtoMng howtoMng = ui.howtoMng = howto.AddComponent<HowtoMng>();
        howtoMng.Contents = new GameObject[3];
        // All three pages share the position (0, 1.5).
        for (int i = 0; i < 3; i++) howtoMng.Contents[i] = Spr(howto, "Howto" + i, 0, 1.5f).gameObject;
        Tap<HowtoMenu>(howto, "HowtoBtn", -2.2f, 4.6f);
        Tap<HowtoMenu>(howto, "ScoreBtn", 0, 4.6f);
        Tap<HowtoMenu>(howto, "RoomBtn", 2.2f, 4.6f);
        Tap<HowtoMenu>(howto, "TopBtn", 0, -2.2f);
        howto.SetActive(false);

        // Canvas order in UiMng: game, ranking, album.
        ui.Cnvs = new Canvas[] { gmCanvas.GetComponent<Canvas>(), rankCanvas.GetComponent<Canvas>(), albumMng.Cnvs };

        // The reward portal's modal
        GameObject modal = cmn.RedPointModal = Obj(Root, "RedPointModal");
        // The modal object and its RedPointMng are both kept on CmnMng; the button listeners are
        // bound to that RedPointMng's methods.
        RedPointMng rp = cmn.redpointMng = modal.AddComponent<RedPointMng>();
        rp.DiscriptText = Label(modal, "DiscriptText", "");
        rp.VideoButton = Btn(modal, "VideoButton", rp.OnVideoButton).gameObject;
        rp.CountText = Label(modal, "CountText", "");
        rp.ClearText = Label(modal, "ClearText", "クリア！");
        rp.UngainedText = Label(modal, "UngainedText", "0");
        Btn(modal, "RewardLink", rp.OnRewardLink);
        Btn(modal, "Close", rp.OnClose);
        modal.SetActive(false);

        // The reward portal: a web view between a top and a bottom bar
        GameObject portal = Obj(Root, "RedPointSDK");
        RedPointSDK sdk = cmn.RedPointSdk = portal.AddComponent<RedPointSDK>();
        GameObject portalCanvas = UiCanvas(portal, "PortalCanvas");
        // The scaler's reference 750 x 1334 matches the rect size UiCanvas gives every canvas.
        portalCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(750, 1334);
        sdk.canvas = portalCanvas.GetComponent<Canvas>();
        sdk.WebviewContent = Obj(portalCanvas, "WebviewContent");
        sdk.WebviewContent.AddComponent<RectTransform>();
        // Top bar 100 units tall, bottom bar 120, both 750 wide, inside WebviewContent beside
        // WebviewObj.
        sdk.TopObj = Obj(sdk.WebviewContent, "TopObj").AddComponent<RectTransform>();
        sdk.TopObj.sizeDelta = new Vector2(750, 100);
        sdk.BottomObj = Obj(sdk.WebviewContent, "BottomObj").AddComponent<RectTransform>();
        sdk.BottomObj.sizeDelta = new Vector2(750, 120);
        sdk.WebviewObjRectTransform = Obj(sdk.WebviewContent, "WebviewObj").AddComponent<RectTransform>();
        // Back, close and reload sit in the top bar; the three bottom buttons pass the page names
        // index, mission and point to Menu.
        sdk.BackButton = Btn(sdk.TopObj.gameObject, "PortalBack", sdk.Back);
        sdk.CloseButton = Btn(sdk.TopObj.gameObject, "PortalClose", sdk.Hide);
        Btn(sdk.TopObj.gameObject, "PortalReload", sdk.Reload);
        sdk.BotMenus = new Button[]
        {
            Btn(sdk.BottomObj.gameObject, "PortalHome", () => sdk.Menu("index")),
            Btn(sdk.BottomObj.gameObject, "PortalMission", () => sdk.Menu("mission")),
            Btn(sdk.BottomObj.gameObject, "PortalPoint", () => sdk.Menu("point")),
        };

        Root.SetActive(true);
    }

    static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps the local values, so the position set next is relative to the
        // parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
        return sprites;
    }

    static SpriteRenderer Spr(GameObject parent, string name, float x, float y)
    {
        // The sprite is named after its object, so show prints, for example, "Logo: sprite Logo".
        SpriteRenderer r = Obj(parent, name, x, y).AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(name);
        return r;
    }

    // A sprite that takes touches: a collider of 0.8 x 0.6 and the menu script T.
    static GameObject Tap<T>(GameObject parent, string name, float x, float y) where T : MonoBehaviour
    {
        GameObject go = Spr(parent, name, x, y).gameObject;
        go.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.6f);
        go.AddComponent<T>();
        return go;
    }

    static GameObject UiCanvas(GameObject parent, string name)
    {
        GameObject go = Obj(parent, name);
        // The RectTransform is added before the Canvas and sized 750 x 1334; the CanvasScaler
        // keeps its defaults.
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(750, 1334);
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>();
        return go;
    }

    static Image Img(GameObject parent, string name, string sprite)
    {
        Image image = Obj(parent, name).AddComponent<Image>();
        // A null name leaves the image without a sprite, so show prints nothing for it.
        if (sprite != null) image.sprite = new Sprite(sprite);
        return image;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        Text t = Obj(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(GameObject parent, string name, Action onClick)
    {
        Button button = Obj(parent, name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
