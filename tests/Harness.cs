using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh for each test: every object gone, new prefs file, what the engine prints
/// kept in Output, and (on request) the web-service stand-in on a free loopback port.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string Key = "test-key";
    protected readonly StringWriter Output = new StringWriter();
    protected readonly string PrefsPath = Path.GetTempFileName();
    protected Host Host;
    private HttpListener _services;

    protected GameTest()
    {
        Engine.Reset();
        File.Delete(PrefsPath);
        PlayerPrefs.Path = PrefsPath;
        AudioListener.volume = 1f;
        Input.SetAxis("Vertical", 0f);
        Input.SetAxis("Horizontal", 0f);
        Environment.SetEnvironmentVariable("LEADERBOARD_KEY", Key);
        Environment.SetEnvironmentVariable("WWW_BASE", "http://127.0.0.1:" + FreePort());
        Console.SetOut(Output);
    }

    protected static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Starts the id.net and leaderboard stand-in where WWW_BASE points.</summary>
    protected void StartServices()
    {
        _services = ServicesServer.Start(new Uri(Environment.GetEnvironmentVariable("WWW_BASE")).Port, Key);
    }

    protected Host Start(string scene = "Level1", string page = "http://localhost/stuntcars/")
    {
        Host = new Host(scene, page);
        return Host;
    }

    /// <summary>Runs the player's commands in turn; returns what the last one printed.</summary>
    protected string Do(params string[] commands)
    {
        string printed = string.Empty;
        foreach (string command in commands) printed = Host.Do(command);
        return printed;
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static GameObject Named(string name)
    {
        foreach (var go in Engine.AllObjects) if (go.name == name) return go;
        return null;
    }

    public void Dispose()
    {
        if (_services != null) _services.Close();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        File.Delete(PrefsPath);
    }
}
