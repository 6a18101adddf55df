// Test helper: the server stand-in in-process, the player host's scenes on the engine stand-in, and waits.
extern alias server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using server::M2PhotonServer;
using Mir2dClient.Logic;
using Mir2dPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mir2dClient.Tests
{
    /// <summary>
    /// The assembly turns off parallel tests because this class resets process-wide statics.
    /// Dispose must run to stop the server and restore the time scale.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly GameServer Server = new GameServer();
        public readonly Player Player;

        /// <summary>
        /// GameSettings' static fields as a new program has them, taken before the first test changes any.
        /// </summary>
        private static readonly Dictionary<FieldInfo, object> Declared = typeof(GameSettings)
            .GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).ToDictionary(f => f, f => f.GetValue(null));

        /// <summary>
        /// Starts the server, loads the login scene and waits for the version check.
        /// </summary>
        public Session()
        {
            Server.Start();
            // The address is set after Start, so it carries the port the running server reports.
            Environment.SetEnvironmentVariable("M2_SERVER", "127.0.0.1:" + Server.Port);
            Host.Reset();
            EventDispatcher.Instance().OnTick(); // the last test's answers still queued reach its scene before its statics go
            foreach (KeyValuePair<FieldInfo, object> field in Declared) // a fresh start; a list is a new empty one each time
            {
                // A captured list would be the very instance the last test filled, so each list
                // field gets a new empty one of the same type. Every other value is put back as
                // taken.
                field.Key.SetValue(null, field.Value is IList ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
            }
            // Any output line starting with "Exception:" fails the current test at the point it is
            // written.
            Host.Output = line => Assert.False(line.StartsWith("Exception:"), line);
            // A new folder for each session keeps one test's remembered account from reaching the
            // next.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "Mir2dTests", Guid.NewGuid().ToString());
            // These flags live outside GameSettings, so the reset above does not cover them.
            GameLoginControl.IsCreateGame = false;
            Game.isConnected = false;
            Game.hasReConnected = false;
            Player = new Player();
            Player.LoadScene(0);
            Until(() => Game.isConnected);
            // Half a second more of frames lets the version check finish; a login sent before it
            // is refused.
            Frames(0.5f);
        }

        public World World
        {
            get { return Server.World; }
        }

        /// <summary>
        /// Enters the main scene with a new level-1 warrior and waits for its figures.
        /// </summary>
        public server::Components.Entities.HumData Play(string name)
        {
            Do("play " + name);
            // Both labels must be non-empty, so callers can read the level and broadcast text at
            // once.
            Until(() => Text("lblLevel") != string.Empty && Text("lblBroadCastMessage") != string.Empty);
            return World.FindHum(name);
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Player.Execute(command);
            }
        }

        public void Until(Func<bool> done, float seconds = 10)
        {
            Assert.True(Player.RunUntil(done, seconds), "timed out");
        }

        /// <summary>
        /// Runs frames for that many real seconds.
        /// </summary>
        public void Frames(float seconds)
        {
            // The condition is never true, so this always runs the full time and the result is
            // ignored.
            Player.RunUntil(() => false, seconds);
        }

        public static string Text(string path)
        {
            GameObject found = Player.Resolve(path);
            Text text = found == null ? null : found.GetComponents<Text>().FirstOrDefault();
            // A path that does not resolve, or an object without Text, reads as an empty string,
            // never null.
            return text == null ? string.Empty : text.text;
        }

        public static bool Active(string path)
        {
            // Unlike Text, the path must resolve; a missing object throws.
            return Player.Resolve(path).activeSelf;
        }

        public static int Rows(string list)
        {
            // Only direct children count as rows.
            return Player.Resolve(list).transform.childCount;
        }

        public void Dispose()
        {
            // Tests may speed time up, so it is reset before the next session.
            Time.timeScale = 1;
            Game.peer.Disconnect();
            Server.Stop();
        }
    }
}
