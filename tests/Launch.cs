using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game through the start, with the game server stand-in on a free port.
public sealed class Launch : IDisposable
{
    static readonly int port = FreePort();
    public static readonly string server = "http://127.0.0.1:" + port + "/sport-basketball/";
    static readonly HttpListener listener = GameServer.Start(port);

    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string prefs;

    // Settings as on the start's command line; the ping target fails when "offline".
    public Launch(string prefs = null, params string[] settings)
    {
        this.prefs = prefs ?? Path.GetTempFileName();
        if (prefs == null) File.Delete(this.prefs);
        EngineLoop.Quit();
        Console.SetOut(output);
        Program.Setup(new[] { "--server", server, "--prefs", this.prefs, "--seed", "7" }.Concat(settings).ToArray());
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }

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
