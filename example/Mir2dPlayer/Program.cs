// The player host's console: starts the login scene, runs the frames in real time and reads one command a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Mir2dPlayer
{
    public static class Program
    {
        /// <summary>
        /// Runs frames until the player or Host asks to quit, or until input has ended, every line
        /// read has been taken and any pending wait has run out. A final "wait 5" therefore keeps
        /// frames going for five more seconds.
        /// </summary>
        public static void Main()
        {
            // the client's own server addresses are never dialled: without M2_SERVER it plays on this machine
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("M2_SERVER")))
            {
                Environment.SetEnvironmentVariable("M2_SERVER", "127.0.0.1:5055");
            }
            Player player = new Player();
            player.LoadScene(0);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            // Console.ReadLine blocks, so lines are read on a background thread and handed over
            // through the collection. At end of input, CompleteAdding lets IsCompleted turn true
            // once the queue is empty.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (!player.QuitRequested && !Host.QuitRequested && !(lines.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil))
            {
                double now = clock.Elapsed.TotalSeconds;
                // Each frame gets the real seconds since the previous one, so a late Sleep is made
                // up in the next delta.
                Host.Frame((float)(now - last));
                last = now;
                string line;
                if (now >= waitUntil && lines.TryTake(out line))
                {
                    Console.WriteLine("> " + line);
                    try
                    {
                        if (line.StartsWith("wait "))
                        {
                            // While a wait is pending, no further line is taken but frames keep
                            // running. A number that fails to parse is reported like any other
                            // exception.
                            waitUntil = now + double.Parse(line.Substring(5));
                        }
                        else
                        {
                            player.Execute(line);
                        }
                    }
                    catch (Exception e)
                    {
                        Host.Output("Exception: " + (e.InnerException ?? e).Message);
                    }
                }
                Thread.Sleep((int)(Player.FrameSeconds * 1000));
            }
            Host.RaiseApplicationQuit();
        }
    }
}
