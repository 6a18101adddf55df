// Stand-in for the Unity engine (not rebuilt): the host's handle – frames, scene, prefabs, clicks and printed lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frameCount;
        private static bool levelRequested;
        private static object requestedLevel;

        // receives every printed line (Debug.Log, OpenURL, Quit, LoadLevel, script exceptions)
        public static Action<string> Output = Console.WriteLine;

        public static readonly List<string> Lines = new List<string>();

        // loads a scene: called at the end of the frame after Application.LoadLevelAsync, with its name (string) or index (int)
        public static Action<object> SceneLoader;

        public static bool QuitRequested;

        public static string LastUrl;

        // raised every frame with the scaled delta time (DOTween hooks in here)
        public static event Action<float> Ticked;

        // one frame: Time advances, Start then Update on the active enabled behaviours, coroutines step,
        // Ticked is raised, deferred Destroys apply, then a scene requested by LoadLevelAsync is loaded
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.gameObject.activeInHierarchy)
                {
                    b.StopAllCoroutines();
                    continue;
                }
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    // Coroutines run only while their object is active in the hierarchy; an
                    // inactive object loses all of its coroutines.
                    if (!c.done && frameCount >= c.resumeFrame && Time.time >= c.resumeTime)
                    {
                        Step(b, c);
                    }
                }
            }
            Ticked?.Invoke(Time.deltaTime);
            Object[] destroys = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object obj in destroys)
            {
                DestroyNow(obj);
            }
            if (levelRequested)
            {
                levelRequested = false;
                SceneLoader?.Invoke(requestedLevel);
            }
        }

        // destroys every scene object not marked DontDestroyOnLoad, now
        public static void UnloadScene()
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.dontDestroy)
                {
                    DestroyNow(root);
                }
            }
        }

        // forgets the scene, DontDestroyOnLoad objects, prefabs, loaded assets, lines and time
        public static void Reset()
        {
            roots.Clear();
            pendingDestroys.Clear();
            prefabs.Clear();
            assets.Clear();
            Lines.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            QuitRequested = false;
            LastUrl = null;
            levelRequested = false;
        }

        // a new asset object: not in the scene, its behaviours get no Awake/Start/Update until instantiated
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
        }

        // a pointer click: each enabled Button's onClick and every IPointerClickHandler of the object, when it is active in hierarchy
        public static void Click(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour behaviour && !behaviour.enabled)
                {
                    continue;
                }
                try
                {
                    (c as Button)?.onClick.Invoke();
                    (c as IPointerClickHandler)?.OnPointerClick(new PointerEventData());
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        // every object in the scene, roots and descendants, depth first
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        public static void RaiseApplicationQuit()
        {
            Raise("OnApplicationQuit");
        }

        internal static void Print(string line)
        {
            Lines.Add(line);
            Output?.Invoke(line);
        }

        internal static AsyncOperation LoadLevel(object level)
        {
            Print("LoadLevel: " + level);
            levelRequested = true;
            requestedLevel = level;
            return new AsyncOperation();
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                foreach (GameObject descendant in Walk(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        internal static GameObject GameObjectOf(Object obj)
        {
            return obj is Component component ? component.gameObject : obj as GameObject;
        }

        internal static void MarkAsset(GameObject go, bool asset)
        {
            foreach (GameObject g in Walk(go))
            {
                g.asset = asset;
            }
        }

        internal static Object LoadAsset(string path, Type type)
        {
            if (type == typeof(GameObject) && prefabs.TryGetValue(path, out GameObject prefab))
            {
                return prefab;
            }
            string key = type.FullName + ":" + path;
            if (!assets.TryGetValue(key, out Object asset))
            {
                string name = Path.GetFileName(path);
                asset = type == typeof(GameObject) ? CreatePrefab(name) : Blank(type, name);
                assets[key] = asset;
            }
            return asset;
        }

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Sprite))
            {
                return new Sprite(name);
            }
            if (type == typeof(Texture2D))
            {
                return new Texture2D(32, 32) { name = name };
            }
            return null;
        }

        // deep copy of the object with its children and components into the scene root, named name + "(Clone)", awoken;
        // for a component its object is copied and the copy's counterpart returned
        internal static Object Clone(Object original)
        {
            GameObject source = GameObjectOf(original);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            roots.Add(clone);
            foreach (Object copy in map.Values)
            {
                if (copy is Component component && !(component is Transform))
                {
                    Remap(component, map);
                }
            }
            // Awake runs on every copied behaviour, even on objects that are inactive, where Unity
            // waits until the object is first active.
            foreach (GameObject go in Walk(clone))
            {
                foreach (Component c in go.components.ToArray())
                {
                    Awake(c);
                }
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.SetActive(source.activeSelf);
            RectTransform from = source.rectTransform;
            RectTransform to = copy.rectTransform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c != from)
                {
                    Component component = c.Copy(copy);
                    copy.components.Add(component);
                    map[c] = component;
                }
            }
            foreach (Transform child in from)
            {
                CopyTree(child.gameObject, map).transform.SetParent(to);
            }
            return copy;
        }

        // references into the copied hierarchy point at the copy's counterparts; UnityEvents are new and empty,
        // other delegates (C# events) are dropped: Unity does not copy runtime listeners
        private static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
            {
                // Only fields that hold a reference directly are remapped, and private,
                // non-serialized fields count too. A list or array of objects keeps pointing at
                // the originals, where Unity also remaps references inside serialized arrays and
                // lists.
                foreach (FieldInfo field in t.GetFields(MethodFlags))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && map.TryGetValue(obj, out Object counterpart))
                    {
                        field.SetValue(component, counterpart);
                    }
                    else if (value is UnityEventBase)
                    {
                        field.SetValue(component, Activator.CreateInstance(value.GetType()));
                    }
                    else if (value is Delegate)
                    {
                        field.SetValue(component, null);
                    }
                }
            }
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy is called here, as Unity would. A destroyed object is
        /// only flagged, and it still compares unequal to null, where Unity's == treats destroyed
        /// objects as null.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj is Component component && !(component is Transform))
            {
                component.gameObject.components.Remove(component);
                (component as MonoBehaviour)?.StopAllCoroutines();
            }
            else if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                roots.Remove(go);
                foreach (GameObject g in Walk(go))
                {
                    g.destroyed = true;
                }
            }
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        internal static void Step(MonoBehaviour owner, Coroutine coroutine)
        {
            bool running;
            try
            {
                running = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                running = false;
            }
            if (!running || coroutine.done)
            {
                coroutine.done = true;
                owner.coroutines.Remove(coroutine);
                return;
            }
            // Only WaitForSeconds delays by time. Any other yielded value, including a Coroutine
            // or an AsyncOperation, resumes on the next frame, where Unity waits for the nested
            // coroutine or the operation to finish.
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeFrame = frameCount + 1;
            coroutine.resumeTime = wait == null ? Time.time : Time.time + wait.seconds;
        }

        private static void Raise(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Call(b, message);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                list.AddRange(go.components.OfType<MonoBehaviour>());
            }
            return list;
        }

        private static bool Runs(MonoBehaviour b)
        {
            return !b.gameObject.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.components.Contains(b);
        }

        // calls the named message (private or public, parameterless); a script's exception is printed
        private static void Call(MonoBehaviour b, string name)
        {
            MethodInfo method;
            if (!methods.TryGetValue((b.GetType(), name), out method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, MethodFlags, null, Type.EmptyTypes, null);
                }
                methods[(b.GetType(), name)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            string stack = e.StackTrace == null ? string.Empty : " " + e.StackTrace.Split('\n')[0].Trim();
            Print("Exception: " + e.GetType().FullName + ": " + e.Message + stack);
        }
    }
}
