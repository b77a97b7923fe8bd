/*
 * Runs the ad jobs against a local Python server that is started once per test class on a free
 * port. AdServer is an xUnit class fixture. Its constructor finds the server script by walking up
 * from the test binaries, starts it and waits for the port to accept connections, and Dispose
 * kills it. Each AdTests instance points Game.AdPort at that server and puts the earlier,
 * unanswered port back afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Starts the ad server's replacement (stubs/ads) on a free port for the ad tests.
public class AdServer : IDisposable
{
    public int Port = Game.FreePort();
    Process server;

    public AdServer()
    {
        string root = AppContext.BaseDirectory;
        // Climbs one directory at a time from the test output folder until a folder holding
        // stubs/ads appears.
        while (!Directory.Exists(Path.Combine(root, "stubs", "ads")))
        {
            root = Path.GetDirectoryName(root);
        }
        server = Process.Start(new ProcessStartInfo("python3", Path.Combine(root, "stubs", "ads", "server.py") + " " + Port) { RedirectStandardError = true });
        // Polls up to 50 times with 100 ms between tries, so it waits about five seconds at most,
        // then goes on whether or not the server answers.
        for (int i = 0; i < 50 && !Listening(); i++)
        {
            Thread.Sleep(100);
        }
    }

    bool Listening()
    {
        try
        {
            // A completed connection means the server is listening. A refused one throws
            // SocketException, which counts as not yet listening.
            new TcpClient("127.0.0.1", Port).Dispose();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        server.Kill();
    }
}

public class AdTests : IClassFixture<AdServer>, IDisposable
{
    int noServer = Game.AdPort;

    public AdTests(AdServer server)
    {
        // xUnit builds a new AdTests for each test, so every test points here before it calls
        // Game.Load, which reads AdPort to set the proxy.
        Game.AdPort = server.Port;
    }

    public void Dispose()
    {
        Game.AdPort = noServer;
    }

    static AdMatris LoadAdMatris()
    {
        Game.Load();
        return GameObject.Find("AdMatris").GetComponent<AdMatris>();
    }

    static string Shown(AdMatris ads)
    {
        // Gives null when no sprite was assigned, which the no-server test relies on.
        return ads.AdvertiseButton.GetComponent<Image>().sprite?.name;
    }

    [Fact]
    public void CrossPromotionAdsShowInTurnOnSpaceCloseAndOpenTheirPage()
    {
        AdMatris ads = LoadAdMatris();
        Engine.Frame();
        Assert.Equal(new[] { 1, 2 }, ads.adsToShowInt);
        Assert.False(ads.AdvertiseGUI.activeSelf);

        // Each Space press followed by a frame opens the next ad in turn. The third press wraps
        // back to the first image.
        Engine.Press(KeyCode.Space);
        Engine.Frame();
        Assert.True(ads.AdvertiseGUI.activeSelf);
        Assert.Equal("http://ads.example/img/ad/Ad_FarmTruck.png", Shown(ads));
        Assert.Contains("Open URL: market://details?id=com.example.truck", Game.Output(ads.OpenGamePage));
        ads.CloseAdvertiseScreen();
        Assert.False(ads.AdvertiseGUI.activeSelf);

        Engine.Press(KeyCode.Space);
        Engine.Frame();
        Assert.Equal("http://ads.example/img/ad/Ad_HarvestRun.png", Shown(ads));
        Engine.Press(KeyCode.Space);
        Engine.Frame();
        Assert.Equal("http://ads.example/img/ad/Ad_FarmTruck.png", Shown(ads));
    }

    [Fact]
    public void CrashFailWithinSixtySecondsShowsACrossPromotionAd()
    {
        AdMatris ads = LoadAdMatris();
        Game.MM.PlayButton();
        Engine.Frame();
        Game.MM.OpenCrashFail();
        Engine.Frame();

        Assert.True(ads.AdvertiseGUI.activeSelf);
        Assert.Equal("http://ads.example/img/ad/Ad_FarmTruck.png", Shown(ads));
    }

    [Fact]
    public void AnEntryMarkedNLeavesTheAdsOff()
    {
        AdMatris ads = LoadAdMatris();
        // GameID is changed after the load frame but before the frame that reads it.
        ads.GameID = 1;
        Engine.Frame();
        Engine.Press(KeyCode.Space);
        Engine.Frame();

        Assert.False(ads.AdvertiseActive || ads.AdvertiseGUI.activeSelf);
    }

    [Fact]
    public void WithNoServerTheErrorIsLoggedAndNoAdShows()
    {
        // Puts back the unanswered port before loading, so the ad fetch fails.
        Game.AdPort = noServer;
        AdMatris ads = null;
        // Only the load and the first frame are captured, because the fetch error is logged there.
        string output = Game.Output(() =>
        {
            ads = LoadAdMatris();
            Engine.Frame();
        });
        Engine.Press(KeyCode.Space);
        Engine.Frame();

        Assert.Contains("ERROR: ", output);
        Assert.False(ads.AdvertiseActive || ads.AdvertiseGUI.activeSelf);
        Assert.Null(Shown(ads));
    }

    [Fact]
    public void SingleAdShowsItsImageClosesOpensAndOpensTheStorePage()
    {
        Game.Load();
        Engine.Frame();
        AdvertiseSystem ad = GameObject.Find("AdvertiseSystem").GetComponent<AdvertiseSystem>();

        Assert.True(ad.AdvertiseGUI.activeSelf);
        // The single ad puts the same image on the UI Image and on the Renderer's material after
        // just one frame.
        Assert.Equal("http://ads.example/img/ad/Ad_TractorSim.png", ad.AdvertiseGUI.GetComponent<Image>().sprite.name);
        Assert.Equal("http://ads.example/img/ad/Ad_TractorSim.png", ad.GetComponent<Renderer>().material.mainTexture.name);
        ad.CloseAdvertise();
        Assert.False(ad.AdvertiseGUI.activeSelf);
        ad.OpenAdvertise();
        Assert.True(ad.AdvertiseGUI.activeSelf);
        Assert.Contains("Open URL: market://details?id=com.example.game", Game.Output(ad.OpenGamePage));
    }
}
