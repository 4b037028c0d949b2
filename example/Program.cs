// The engine's part: starts the player on a scene and reads the player's commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "PreLoader", page = "http://localhost/stuntcars/";
        bool mobile = false;
        // --url takes the next argument as the page address and --mobile sets the flag; any other
        // argument is the scene, with the last one winning.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--url" && i + 1 < args.Length) page = args[++i];
            else if (args[i] == "--mobile") mobile = true;
            else scene = args[i];
        }
        var host = new Host(scene, page, mobile) { RealTime = true };
        var lines = new BlockingCollection<string>();
        // Reads standard input on its own thread, so frames keep running while no line waits; end
        // of input queues quit so the loop stops.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        while (true)
        {
            // With no command waiting, one frame runs, paced in real time because RealTime is on.
            if (!lines.TryTake(out string command))
            {
                host.Frame();
                continue;
            }
            Console.WriteLine("> " + command);
            string output = host.Do(command);
            if (output.Length > 0) Console.WriteLine(output);
            if (command.Trim() == "quit") return;
        }
    }
}
