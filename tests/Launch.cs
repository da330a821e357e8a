using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game through the start, with the game server stand-in on a free port.
public sealed class Launch : IDisposable
{
    public const string Good = "drag 500 200 500 500 0.3", Weak = "drag 500 200 500 300 0.3";
    static readonly int port = FreePort();
    public static readonly string server = "http://127.0.0.1:" + port + "/sport-basketball/";
    static readonly HttpListener listener = GameServer.Start(port);

    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string prefs;

    // Settings as on the start's command line, over the test's server, prefs file and seed.
    public Launch(string prefs = null, params string[] settings)
    {
        this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        EngineLoop.Quit();
        Ping.target = "127.0.0.1";
        // A new launch starts with the SDK not initialised and no friends.
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
        Facebook.Unity.FB.friends.Clear();
        Console.SetOut(output);
        Program.Setup(new[] { "--server", server, "--prefs", this.prefs, "--seed", "7" }.Concat(settings).ToArray());
    }

    public static Launch Online(string token = null, string prefs = null, params string[] settings)
    {
        var game = new Launch(prefs, settings.Concat(new[] { "--fb-token", token ?? Guid.NewGuid().ToString("N") }).ToArray());
        game.Do("wait 3.5", "tap Entrar com Facebook", "wait 0.5");
        return game;
    }

    public static Launch Offline()
    {
        var game = new Launch();
        game.Do("wait 3.1", "ServerCommunicator.SetOffline", "wait 0.5");
        return game;
    }

    // From the home into a match that has started, with the power-ups chosen.
    public Launch Match(params int[] powerUps)
    {
        Do("UIHomeManager.Play", "wait 0.5");
        foreach (int id in powerUps) Do("PowerUpUIManager.ChoosePowerUp " + id);
        Do("tap Comecar", "wait 3.1");
        return this;
    }

    // Points the game's server calls at a listener that keeps each form posted and answers "{}".
    public static List<NameValueCollection> CaptureServerCalls()
    {
        var forms = new List<NameValueCollection>();
        var capture = new HttpListener();
        string url = "http://127.0.0.1:" + FreePort() + "/";
        capture.Prefixes.Add(url);
        capture.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = capture.GetContext();
                lock (forms) forms.Add(HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd()));
                context.Response.Close(Encoding.UTF8.GetBytes("{}"), false);
            }
        }) { IsBackground = true }.Start();
        ServerCommunicator.Instance.baseURL = url;
        return forms;
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }

    public static T[] All<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static T Get<T>() => All<T>().First();
    public static Player Player => PlayerManager.Instance.player;

    // Runs the commands; returns what they printed.
    public string Do(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string command in commands) Program.Execute(command);
        return output.ToString().Substring(from);
    }

    public string Screen() => Do("screen");

    public void Dispose()
    {
        Console.SetOut(console);
        Facebook.Unity.FB.LogOut();
    }
}
