using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part for the app. It starts the server stand-in on example/data,
/// registers the scenes, Resources and bundle prefabs, signs in the sample user, loads Home,
/// then runs frames in real time and reads typed commands (see Shell).
/// </summary>
public static class Program
{
    public static int Main()
    {
        var port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "0");
        Engine.Reset();
        var server = new GameServer(App.DataFolder, port);
        server.Start();
        App.Boot(server);
        Console.WriteLine("Server stand-in at " + server.Url + ". Commands: show, tap PATH, drag PATH DX DY, type PATH TEXT, key NAME, wait SECONDS, quit");

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        var clock = Stopwatch.StartNew();
        var last = clock.Elapsed.TotalSeconds;
        while (!Engine.QuitRequested)
        {
            if (lines.TryTake(out var line, 15))
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                // As Unity logs an exception thrown by a UI handler and goes on, so does the start.
                try
                {
                    Console.WriteLine(Shell.Execute(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            var now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)Math.Min(now - last, 0.1));
            last = now;
        }
        Engine.SendApplicationQuit();
        server.Stop();
        return 0;
    }
}

/// <summary>
/// What the start and the tests share: the scenes as Unity would load them, the prefabs the app
/// loads by name, and a signed-in user.
/// </summary>
public static class App
{
    public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>The sample user of example/data; the login screens would have stored these.</summary>
    public const int SampleUserId = 1;
    public const string SampleToken = "sample-token";

    /// <summary>Points the app at the server, registers what Unity would hold and opens Home signed in.</summary>
    public static void Boot(GameServer server)
    {
        LocalPathUtils.domain = server.Url;
        Register();
        SignIn();
        SceneManager.LoadScene("Home");
        Engine.Frame();
    }

    public static void SignIn()
    {
        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, SampleUserId);
        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, SampleToken);
    }

    public static void Register()
    {
        Engine.RegisterScene("Home", HomeScene.Build);
        Engine.RegisterScene("Game", GameScene.Build);
        HomeScene.Register();
        GameScene.Register();
        AccountScreens.Register();
        MiniGames.Register();
    }
}
