using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state: one test at a time, each from a fresh GameWLManager and data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Four levels up from the test binaries' folder, into the promo server's sample ads.
    /// </summary>
    static readonly string ads = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/PromoServer/ads");
    static readonly string sampleList = Path.Combine(ads, "com.shoot.hunter.gun.fire.wlt.xml");
    const string Up = "http://localhost:8090/promo/PromoWL";
    const string Down = "http://localhost:1/promo/PromoWL";
    const string NoList = "http://localhost:8091/promo/PromoWL";
    readonly StringWriter console = new StringWriter();
    readonly string data = Directory.CreateTempSubdirectory().FullName;

    static GameTests()
    {
        PromoServer.Start(ads, "http://localhost:8090/");
        // An empty folder, so every list request here gets rc 1 and no data.
        PromoServer.Start(Directory.CreateTempSubdirectory().FullName, "http://localhost:8091/");
    }

    public GameTests()
    {
        AdsWL.gameWLManager = new GameWLManager();
        AdsWL.bUpdateImageToBtn = false;
        Application.persistentDataPath = data;
        Screen.width = 800;
        Screen.height = 480;
        GUI.tap = null;
        GameR.gameState = GameState.MENU;
        Console.SetOut(console);
    }

    /// <summary>
    /// A non-null cachedList is written as WL.wat with the three sample images beside it, as a
    /// previous run would leave them; then Start runs once against server.
    /// </summary>
    GameBtnManager StartGame(string server, string cachedList)
    {
        if (cachedList != null)
        {
            File.WriteAllText(Path.Combine(data, "WL.wat"), cachedList);
            foreach (string name in new[] { "web.png", "racer.png", "fisher.png" })
            {
                File.Copy(Path.Combine(ads, name), Path.Combine(data, name));
            }
        }
        AdsWL.Server = server;
        GameBtnManager manager = new GameBtnManager();
        manager.gameImg = new Texture2D(60, 60);
        manager.SendMessage("Start");
        return manager;
    }

    /// <summary>
    /// Substring(12) drops the "DrawTexture " prefix, leaving x y width height per draw, joined by
    /// '|' in draw order.
    /// </summary>
    string Frame(GameBtnManager manager)
    {
        console.GetStringBuilder().Clear();
        manager.SendMessage("OnGUI");
        return string.Join("|", console.ToString().Split('\n').Where(l => l.StartsWith("DrawTexture ")).Select(l => l.Substring(12).Trim()));
    }

    GameWL Ad(int i)
    {
        return (GameWL)AdsWL.gameWLManager.gameWLS[i];
    }

    [Fact]
    public void StartWithServer_SavesListAndImages_AndDrawsThemNextFrame()
    {
        // Double the default 800x480, so the expected rectangles and the 120-pixel texture are
        // twice those of the cached tests.
        Screen.width = 1600;
        Screen.height = 960;
        GameBtnManager manager = StartGame(Up, null);

        Assert.Equal(File.ReadAllText(sampleList), File.ReadAllText(Path.Combine(data, "WL.wat")));
        Assert.True(File.Exists(Path.Combine(data, "fisher.png")));
        // Start has saved the images, but textures are expected only after the next frame, which
        // should also clear the flag.
        Assert.Null(Ad(1).texture);
        Assert.Equal("40 20 120 120|170 20 120 120", Frame(manager));
        Assert.Equal(120, Ad(1).texture.width);
        Assert.False(AdsWL.bUpdateImageToBtn);
    }

    [Theory]
    [InlineData(GameState.MENU, "20 10 60 60|85 10 60 60")]
    [InlineData(GameState.EXIT, "200 200 60 60")]
    [InlineData(GameState.QGAMEOVER, "600 10 60 60|665 10 60 60")]
    [InlineData(GameState.STORE, "40 300 60 60|105 300 60 60")]
    public void StartFromCache_DrawsTheScreensAdsAtItsPosition(GameState state, string drawn)
    {
        GameR.gameState = state;
        GameBtnManager manager = StartGame(Down, File.ReadAllText(sampleList));

        Assert.Equal(3, AdsWL.gameWLManager.gameWLS.Count);
        Assert.NotNull(Ad(2).texture);
        Assert.Equal(drawn, Frame(manager));
    }

    /// <summary>
    /// NoList answers rc 1; the image URL answers with the PNG itself, not JSON, and ret is then
    /// expected to be -1.
    /// </summary>
    [Theory]
    [InlineData(NoList, 1)]
    [InlineData("http://localhost:8090/web.png", -1)]
    public void ServerReplyThatIsNotSuccess_SavesNothingAndKeepsTheCachedList(string server, int ret)
    {
        // Id 2 marks the cached list, so the test can see that it stayed in use.
        string cached = File.ReadAllText(sampleList).Replace("<id>3</id>", "<id>2</id>");
        StartGame(server, cached);

        Assert.Equal(ret, AdsWL.ret);
        Assert.Equal(cached, File.ReadAllText(Path.Combine(data, "WL.wat")));
        Assert.Equal(2, AdsWL.gameWLManager.id);
        Assert.False(AdsWL.bUpdateImageToBtn);
    }

    [Fact]
    public void Download_SkipsRootedAndClimbingFileNames()
    {
        string rooted = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        // The first ad's file name climbs out of the data folder and the second is rooted under
        // the temp folder; only the third is expected on disk and loaded.
        string list = File.ReadAllText(sampleList).Replace(">web.png<", ">../web.png<").Replace(">racer.png<", ">" + rooted + "<");
        GameBtnManager manager = StartGame(Down, null);
        GameBtnManager.adsWL.ParseAdsXml(list);

        manager.DownloadImg(Ad(0));
        manager.DownloadImg();
        Frame(manager);

        Assert.False(File.Exists(Path.Combine(data, "../web.png")));
        Assert.False(File.Exists(rooted));
        Assert.Null(Ad(0).texture);
        Assert.Null(Ad(1).texture);
        Assert.NotNull(Ad(2).texture);
    }

    [Theory]
    [InlineData("30,20", "OpenURL http://localhost:8090/games.html")]
    [InlineData("90,20", "OpenURL market://details?id=com.example.sky.racer")]
    public void Tap_OpensTheAdsUrlOrItsStorePage(string point, string opened)
    {
        GameBtnManager manager = StartGame(Down, File.ReadAllText(sampleList));
        string[] xy = point.Split(',');
        GUI.tap = new Vector2(float.Parse(xy[0]), float.Parse(xy[1]));
        Frame(manager);

        // One line only: GUI.Button clears the tap for the first button it falls in.
        Assert.Equal(new[] { opened }, console.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.Trim()));
    }

    [Fact]
    public void ParseAdsXml_ReadsTheList_AndMalformedValuesKeepTheirDefaults()
    {
        // "x,5" is malformed, so storeShowPos is expected to stay (0, 0); "yes" and "True" count
        // as true.
        new AdsWL().ParseAdsXml("<game><id>7</id><MenuShowPos>12, 34</MenuShowPos><StoreShowPos>x,5</StoreShowPos>"
            + "<ads><ad><name>N</name><package>p.q</package><img>http://i/a.png</img><filename>a.png</filename>"
            + "<MenuShow>yes</MenuShow><StoreShow>True</StoreShow><PlayShow>false</PlayShow><ExitShow>no</ExitShow></ad></ads></game>");

        GameWLManager manager = AdsWL.gameWLManager;
        Assert.Equal(7, manager.id);
        Assert.Equal("(12, 34)", manager.menuShowPos.ToString());
        Assert.Equal("(0, 0)", manager.storeShowPos.ToString());
        GameWL ad = Ad(0);
        Assert.Equal(new[] { "N", "p.q", "http://i/a.png", "a.png" }, new[] { ad.name, ad.package, ad.img, ad.filename });
        Assert.Equal(new[] { true, true, false, false }, new[] { ad.bMenuShow, ad.bStoreShow, ad.bPlayShow, ad.bExitShow });
    }

    [Fact]
    public void AddGameWL_ReplacesTheAdOfTheSamePackage()
    {
        GameWLManager manager = new GameWLManager();
        GameWL newer = new GameWL { package = "a" };
        manager.addGameWL(new GameWL { package = "a" });
        manager.addGameWL(new GameWL { package = "b" });
        manager.addGameWL(newer);

        Assert.Equal(2, manager.gameWLS.Count);
        Assert.Same(newer, manager.gameWLS[0]);
    }

    [Fact]
    public void Bilinear_ResizesThePixelsInPlace()
    {
        // A 2x1 black-to-white row scaled to 3x2: x = 0, 1, 2 sample source x 0, 0.5, 1, so red is
        // 0, 0.5, 1, and both rows copy the one source row.
        Texture2D texture = new Texture2D(2, 1);
        texture.SetPixels(new[] { new Color(0, 0, 0, 1), new Color(1, 1, 1, 1) });
        TextureScale.Bilinear(texture, 3, 2);

        Assert.Equal(3, texture.width);
        Assert.Equal(2, texture.height);
        Assert.Equal(new[] { 0f, 0.5f, 1f, 0f, 0.5f, 1f }, texture.GetPixels().Select(c => c.r));
    }
}
