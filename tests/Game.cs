/*
 * Shared setup for every test class. Load clears PlayerPrefs, applies the given prefs, builds the
 * scene and runs one frame. Play then also sets the last level and presses play. The assembly
 * attribute turns off parallel tests, because the engine, PlayerPrefs, the console and AdPort are
 * shared static state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scene as the start does, with cleared PlayerPrefs; ads.example is reached at
// AdPort, where nothing answers unless a test starts the ad server's replacement there.
static class Game
{
    public static int AdPort = FreePort();
    public static MenuManager MM => MenuManager.MM;
    public static GameManager GM => GameManager.GM;

    public static void Load(params (string key, int value)[] prefs)
    {
        // Sends HttpClient traffic through a proxy at AdPort, so ad requests reach whatever
        // listens on that local port.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + AdPort);
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Scene.Load();
        Engine.Frame();
    }

    public static void Play(int level, params (string key, int value)[] prefs)
    {
        Load(prefs);
        // Set after Load so it wins over any LastLevel passed in prefs.
        PlayerPrefs.SetInt("LastLevel", level);
        MM.PlayButton();
        Engine.Frame();
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restores the console even when the action throws.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // Stopping frees the port again, so the returned number can be bound by another process.
        listener.Stop();
        return port;
    }
}
