// The host's part, played by Unity in the real game: loads the three scenes, runs the frames, delivers the
// player's typed commands and prints what the screen shows. Tests build their scenes through this class too.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Mir2dClient.Logic;
using SimpleFramework.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Mir2dPlayer
{
    public class Player
    {
        /// <summary>
        /// Game time given to each Host.Frame call, so 40 frames make one second of game time,
        /// however long they take in real time.
        /// </summary>
        public const float FrameSeconds = 0.025f;
        /// <summary>
        /// The current scene's control script, the only object `call` searches for methods; scene 1
        /// leaves it null, so every `call` there prints "No method".
        /// </summary>
        public MonoBehaviour Script;
        public bool QuitRequested;

        public Player()
        {
            // From construction on, scene changes requested through Host.SceneLoader run this
            // instance's LoadScene.
            Host.SceneLoader = LoadScene;
        }

        /// <summary>
        /// Scene 0 the login, 1 "GameSelCharactorPhone" (its script is not in the sources), 2 the main game.
        /// </summary>
        public void LoadScene(object scene)
        {
            Host.UnloadScene();
            // scene is boxed, so Equals(0) matches only the int 0, not the string "0"; anything
            // matching neither branch, such as 2 or "Main", builds the main game scene.
            if (scene.Equals(0))
            {
                GameObject socketClient = Host.CreatePrefab("SocketClient");
                socketClient.AddComponent<Game>();
                Host.RegisterPrefab("SocketClient", socketClient);
                Script = new GameObject("GameLogin").AddComponent<GameLoginControl>();
            }
            else if (scene.Equals(1) || scene.Equals("GameSelCharactorPhone"))
            {
                Script = null;
                Host.Output("Scene GameSelCharactorPhone: pick a character with `play NAME`");
            }
            else
            {
                GameObject logic = new GameObject("GameLogic");
                logic.AddComponent<ResourceManager>();
                logic.AddComponent<PanelManager>();
                GameMainControl main = logic.AddComponent<GameMainControl>();
                main.JJCItemSources = Prefab("JJCItem", "HumName", "HumPKPoint", "HeadIcon", "btnPK");
                main.skillItemSources = Prefab("SkillItem", "SkillName", "SkillLevel", "SkillIcon", "Toggle");
                main.saleItemSources = Prefab("SaleItem", "ItemName", "ItemPrice", "ItemSaler", "ItemIcon", "ItemMask", "btnBuy");
                main.gridItemSources = Prefab("GridItem", "Text", "ImageItem");
                main.Grid = Prefab("Grid");
                Script = main;
            }
        }

        private static GameObject Prefab(string name, params string[] children)
        {
            GameObject prefab = Host.CreatePrefab(name);
            foreach (string child in children)
            {
                prefab.transform.FindChild(child);
            }
            return prefab;
        }

        /// <summary>
        /// Runs frames in real time until done() or the seconds are over; false when they ran out.
        /// </summary>
        public bool RunUntil(Func<bool> done, float seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // done() is checked before each frame, so a condition that is already true returns
            // true with no frame run, and one that turns true on the last frame before the
            // deadline still counts.
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Host.Frame(FrameSeconds);
                // Each pass sleeps at least 5 ms of real time while advancing 25 ms of game time,
                // so a 2-second limit allows at most about 400 frames, about 10 seconds of game
                // time.
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>
        /// An object by name (the scene holds every object the code looks for), or by a path through children
        /// ("PanelSaleItemList/0/btnBuy"; a number that names no child is the child's place); null when a child is absent.
        /// </summary>
        public static GameObject Resolve(string path)
        {
            // Each segment after the first is matched only against the direct children of the
            // previous match, by name first and then as a zero-based index; an index at or past
            // the child count gives null.
            string[] names = path.Split('/');
            GameObject found = GameObject.Find(names[0]);
            foreach (string name in names.Skip(1))
            {
                // Once a step finds nothing, the empty array keeps every later segment null, so
                // the method returns null rather than throwing.
                GameObject[] children = found == null ? new GameObject[0] : found.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
                int place;
                found = children.FirstOrDefault(o => o.name == name);
                if (found == null && int.TryParse(name, out place) && place < children.Length)
                {
                    found = children[place];
                }
            }
            return found;
        }

        /// <summary>
        /// One command line: type, click, toggle, choose, call, show, play, quit (wait is the caller's).
        /// </summary>
        public void Execute(string line)
        {
            // At most three parts: the command, the first argument and the rest with its inner
            // spaces kept, so "type InputName hello world" gives rest "hello world".
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            string arg = words.Length > 1 ? words[1] : string.Empty;
            string rest = words.Length > 2 ? words[2] : string.Empty;
            GameObject target = null;
            // Only these four commands need an object; an unresolved path prints a message and
            // stops before the switch.
            if (words[0] == "type" || words[0] == "click" || words[0] == "toggle" || words[0] == "choose")
            {
                target = Resolve(arg);
                if (target == null)
                {
                    Host.Output("No object " + arg);
                    return;
                }
            }
            switch (words[0])
            {
                case "type":
                    target.GetComponent<InputField>().text = rest;
                    break;
                case "click":
                    Host.Click(target);
                    break;
                case "toggle":
                    // Anything other than exactly "on", including a missing word, switches the
                    // toggle off.
                    target.GetComponent<Toggle>().isOn = rest == "on";
                    break;
                case "choose":
                    // rest must be an integer; it becomes the Dropdown's selected option index.
                    target.GetComponent<Dropdown>().value = int.Parse(rest);
                    break;
                case "call":
                    // With no third word the argument is null, so a method without parameters is
                    // called as `call NAME`.
                    Call(arg, words.Length > 2 ? rest : null);
                    break;
                case "show":
                    foreach (GameObject o in Host.SceneObjects().Where(o => o.activeInHierarchy))
                    {
                        // For each active object, only the first Text component with non-empty
                        // text is printed; objects whose texts are all empty are skipped.
                        Text text = o.GetComponents<Text>().FirstOrDefault(t => !string.IsNullOrEmpty(t.text));
                        if (text != null)
                        {
                            Host.Output(o.name + ": " + text.text);
                        }
                    }
                    break;
                case "play":
                    GameSettings.sCharName = arg;
                    LoadScene(2);
                    break;
                case "quit":
                    QuitRequested = true;
                    break;
                default:
                    Host.Output("Commands: type OBJ TEXT, click OBJ, toggle OBJ on|off, choose OBJ N, call METHOD [ARG], wait SECONDS, show, play NAME, quit");
                    break;
            }
        }

        private void Call(string methodName, string arg)
        {
            // Finds public instance methods of the script's type, inherited ones included; a null
            // Script counts as no method.
            MethodInfo method = Script == null ? null : Script.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
            {
                Host.Output("No method " + methodName);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            // A method with no parameters gets no arguments; otherwise the argument string is
            // converted to the first parameter's type, so `call NAME 3` on an int parameter passes
            // 3.
            object[] values = parameters.Length == 0 ? new object[0] : new[] { Convert.ChangeType(arg, parameters[0].ParameterType) };
            method.Invoke(Script, values);
        }
    }
}
