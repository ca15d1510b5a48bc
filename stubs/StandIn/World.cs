// Part of the engine stand-in: the world the engine keeps (scenes, objects, behaviours, deferred
// destroys, scene loads, animation events, directors) and the frame loop StandIn.Engine drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal sealed class SceneData
    {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool loaded = true;
    }

    internal sealed class AnimationEventData
    {
        public float time;
        public string method;
    }

    internal static class World
    {
        /// <summary>
        /// Every frame moves time by exactly this step, so runs repeat the same way; Unity advances
        /// Time.time by the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static float time;
        internal static int frameCount;
        internal static bool inFrame, inEndOfFrame;
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData persistentScene, activeScene, lastLoaded;
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static List<Animator> animators = new List<Animator>();
        internal static List<PlayableDirector> directors = new List<PlayableDirector>();

        internal static void Reset()
        {
            foreach (var s in scenes.ToArray()) DestroyScene(s);
            if (persistentScene != null) DestroyScene(persistentScene);
            scenes.Clear();
            persistentScene = activeScene = lastLoaded = null;
            behaviours = new List<MonoBehaviour>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            animators = new List<Animator>();
            directors = new List<PlayableDirector>();
            Coroutines.all = new List<CoroutineState>();
            sceneOps = new List<SceneOp>();
            time = 0; frameCount = 0; inFrame = inEndOfFrame = false;
            InputState.Reset();
        }

        static void DestroyScene(SceneData s)
        {
            foreach (var r in s.roots.ToArray()) DestroyNow(r);
            s.roots.Clear();
            s.loaded = false;
        }

        // ---- objects ----

        internal static void InitObject(GameObject g)
        {
            g.m_transform = new RectTransform { go = g };
            g.components.Add(g.m_transform);
        }

        internal static SceneData SceneForNewObject()
        {
            if (activeScene == null || !activeScene.loaded)
            {
                activeScene = scenes.FirstOrDefault(s => s.loaded);
                if (activeScene == null)
                {
                    activeScene = new SceneData { name = "Untitled" };
                    scenes.Add(activeScene);
                    lastLoaded = activeScene;
                }
            }
            return activeScene;
        }

        /// <summary>Makes the object (and its tree) a root of the scene.</summary>
        internal static void AddRoot(GameObject g, SceneData s)
        {
            SetScene(g, s);
            s.roots.Add(g);
        }

        /// <summary>Puts the object (and its tree) last under the parent, in the parent's scene.</summary>
        internal static void Link(GameObject g, Transform parent)
        {
            g.m_transform.m_parent = parent;
            parent.children.Add(g.m_transform);
            SetScene(g, parent.go.sceneData);
        }

        /// <summary>Takes the object out of its parent's children or its scene's roots.</summary>
        static void Unlink(GameObject g)
        {
            var t = g.m_transform;
            if (!ReferenceEquals(t.m_parent, null)) t.m_parent.children.Remove(t);
            else g.sceneData?.roots.Remove(g);
        }

        static void SetScene(GameObject g, SceneData s)
        {
            g.sceneData = s;
            foreach (var c in g.m_transform.children) SetScene(c.go, s);
        }

        /// <summary>An object a scene would hold, made by a lookup: a root of the scene, or a child of parent.</summary>
        internal static GameObject MakePlaceholder(string name, SceneData scene, Transform parent)
        {
            var g = new GameObject(name, true) { lookupMade = true, sceneAuthored = true };
            if (!ReferenceEquals(parent, null)) Link(g, parent);
            else AddRoot(g, scene);
            return g;
        }

        internal static void Attach(GameObject g, Component c, bool awake)
        {
            c.go = g;
            g.components.Add(c);
            if (g.Root.isTemplate || !awake) return;
            Register(c);
        }

        /// <summary>A component becomes live: behaviours are listed for Start/Update; Awake when active.</summary>
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (c.go.ActiveInHierarchy) Awake(mb);
            }
            if (c is Animator a && !animators.Contains(a))
            {
                animators.Add(a);
                if (c.go.ActiveInHierarchy && a.m_enabled) a.Restart();
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            InvokeMessage(mb, "Awake");
        }

        internal static void OnActivated(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && behaviours.Contains(mb)) Awake(mb);
                if (c is Animator a && a.m_enabled) a.Restart();
            }
            foreach (var t in g.m_transform.children.ToArray())
                if (t.go.m_active) OnActivated(t.go);
        }

        internal static void OnDeactivated(GameObject g)
        {
            Coroutines.StopAll(g);
            foreach (var t in g.m_transform.children) OnDeactivated(t.go);
        }

        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            if (messageCache.TryGetValue(key, out var m)) return m;
            for (var t = type; !ReferenceEquals(t, null) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.ContainsGenericParameters) { m = mi; break; }
                if (m != null) break;
            }
            messageCache[key] = m;
            return m;
        }

        /// <summary>Calls a message by name (any access level); exceptions are logged as Unity does.</summary>
        internal static void InvokeMessage(MonoBehaviour mb, string name)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, null);
                // Any message whose declared return type is IEnumerator is started as a coroutine
                // on an active object, Awake and Update included; Unity does this for Start but
                // not for Awake or Update.
                if (result is IEnumerator e && m.ReturnType == typeof(IEnumerator) && mb.go.ActiveInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reparent(GameObject g, Transform parent)
        {
            bool wasActive = g.ActiveInHierarchy;
            Unlink(g);
            if (!ReferenceEquals(parent, null))
            {
                g.isTemplate = false;
                Link(g, parent);
            }
            else
            {
                g.m_transform.m_parent = null;
                AddRoot(g, g.sceneData ?? SceneForNewObject());
            }
            bool now = g.ActiveInHierarchy;
            if (!wasActive && now) OnActivated(g);
            else if (wasActive && !now) OnDeactivated(g);
        }

        internal static void MoveToPersistent(GameObject g)
        {
            g = g.Root;
            if (g.isTemplate || g.destroyed) return;
            if (persistentScene == null) persistentScene = new SceneData { name = "DontDestroyOnLoad" };
            if (g.sceneData == persistentScene) return;
            Unlink(g);
            AddRoot(g, persistentScene);
        }

        internal static GameObject Find(string name)
        {
            foreach (var s in LoadedScenes())
                foreach (var r in s.roots.ToArray())
                {
                    var f = FindIn(r, name);
                    if (!ReferenceEquals(f, null)) return f;
                }
            // Unlike Unity's GameObject.Find, which gives null when no active object has the name,
            // this never gives null. It reuses an unused lookup-made root of that name in the last
            // loaded scene, or makes one there (or in the scene new objects go to), so a script's
            // lookup always finds a placeholder.
            var target = lastLoaded != null && lastLoaded.loaded ? lastLoaded : SceneForNewObject();
            foreach (var r in target.roots)
                if (r.lookupMade && !r.used && !r.destroyed && r.m_name == name) return r;
            return MakePlaceholder(name, target, null);
        }

        static GameObject FindIn(GameObject g, string name)
        {
            if (g.destroyed || !g.m_active || (g.lookupMade && !g.used)) return null;
            // Only the plain name is compared. A path such as "Parent/Child", which Unity's Find
            // walks level by level, matches no object here and so leads to a placeholder.
            if (g.m_name == name) return g;
            foreach (var c in g.m_transform.children)
            {
                var f = FindIn(c.go, name);
                if (!ReferenceEquals(f, null)) return f;
            }
            return null;
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            foreach (var s in scenes.ToArray()) if (s.loaded) yield return s;
            if (persistentScene != null) yield return persistentScene;
        }

        /// <summary>Every object of the scene, depth first (objects made by a lookup only once used).</summary>
        internal static IEnumerable<GameObject> AllObjects(SceneData s)
        {
            foreach (var r in s.roots.ToArray())
                foreach (var g in Walk(r)) yield return g;
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.destroyed || (g.lookupMade && !g.used)) yield break;
            yield return g;
            foreach (var c in g.m_transform.children.ToArray())
                foreach (var x in Walk(c.go)) yield return x;
        }

        // ---- instantiate ----

        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CloneTree(src, map, pairs);
            copy.m_name = src.m_name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (!ReferenceEquals(parent, null)) Link(copy, parent);
            else AddRoot(copy, SceneForNewObject());
            RegisterTree(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var d = new GameObject(src.m_name, true) { m_active = src.m_active, animEvents = src.animEvents };
            map[src] = d;
            map[src.m_transform] = d.m_transform;
            var st = src.m_transform;
            var dt = d.m_transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localEulerAngles = st.localEulerAngles;
            dt.anchorMin = st.anchorMin; dt.anchorMax = st.anchorMax; dt.pivot = st.pivot;
            dt.SetSizeRaw(st.sizeDelta);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = d;
                d.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.m_transform.children) Link(CloneTree(child.go, map, pairs), dt);
            return d;
        }

        static void RegisterTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (!(c is Transform)) Register(c);
            foreach (var ch in g.m_transform.children.ToArray()) RegisterTree(ch.go);
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized))
                        f.SetValue(d, Remap(f.GetValue(s), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a when !a.GetType().GetElementType().IsPrimitive:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                // Other reference values are handed to the clone as the same instance rather than
                // copied: primitive arrays, dictionaries and plain class instances all fall here.
                // Unity's Instantiate gives the clone its own copies of serialized arrays and
                // [Serializable] class fields. It also leaves unserialized fields with the values
                // the constructor set.
                default: return v;
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + Math.Max(0, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject g:
                    DestroyTree(g);
                    Unlink(g);
                    break;
                case Transform tr:
                    DestroyNow(tr.go);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.go?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var c in g.m_transform.children.ToArray()) DestroyTree(c.go);
            foreach (var c in g.components.ToArray()) DestroyComponent(c);
            g.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.awoken) InvokeMessage(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            if (c is Animator a) animators.Remove(a);
            if (c is PlayableDirector pd) directors.Remove(pd);
            c.destroyed = true;
        }

        static void RunDestroys()
        {
            var due = destroyQueue.Where(p => p.Value <= time + 1e-4f).ToList();
            destroyQueue.RemoveAll(p => p.Value <= time + 1e-4f);
            foreach (var p in due) DestroyNow(p.Key);
        }

        // ---- scenes ----

        sealed class SceneOp
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public int frame;
            public AsyncOperation op;
        }

        static List<SceneOp> sceneOps = new List<SceneOp>();

        internal static void QueueLoad(string name, LoadSceneMode mode)
        {
            sceneOps.Add(new SceneOp { name = name, mode = mode, frame = inFrame ? frameCount : frameCount + 1 });
        }

        internal static AsyncOperation QueueUnload(SceneData s)
        {
            var o = new SceneOp { name = s.name, unload = true, frame = frameCount + 1, op = new AsyncOperation() };
            sceneOps.Add(o);
            return o.op;
        }

        static void RunSceneOps()
        {
            foreach (var o in sceneOps.ToArray())
            {
                if (o.frame > frameCount) continue;
                sceneOps.Remove(o);
                if (o.unload)
                {
                    var s = scenes.FirstOrDefault(x => x.loaded && x.name == o.name);
                    if (s != null) UnloadScene(s);
                }
                else LoadScene(o.name, o.mode);
                if (o.op != null) o.op.m_isDone = true;
            }
        }

        static void UnloadScene(SceneData s)
        {
            DestroyScene(s);
            scenes.Remove(s);
            if (activeScene == s) activeScene = scenes.FirstOrDefault(x => x.loaded);
            if (lastLoaded == s) lastLoaded = scenes.LastOrDefault(x => x.loaded);
            SceneManager.RaiseUnloaded(new Scene(s));
        }

        static void LoadScene(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var old in scenes.ToArray()) UnloadScene(old);
            // No scene asset is read. Whatever the name, the new scene holds one generated root
            // carrying either SceneMain or the built-in CharacterIntro timeline and its script,
            // where Unity would load the objects authored in that scene.
            var s = new SceneData { name = name };
            scenes.Add(s);
            lastLoaded = s;
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = s;
            // CharacterIntro is driven by its timeline, not by SceneMain, so its root is not "MainScript".
            var main = new GameObject(name == "CharacterIntro" ? "Timeline" : "MainScript", true) { sceneAuthored = true };
            AddRoot(main, s);
            if (name == "CharacterIntro")
            {
                var director = (PlayableDirector)main.AddComponent(typeof(PlayableDirector));
                director.playableAsset = TimelineAsset.CharacterIntro();
                var type = FindType("CharacterIntroScript");
                var script = (Component)Activator.CreateInstance(type, true);
                Attach(main, script, false);
                type.GetField("director").SetValue(script, director);
                Register(script);
            }
            else main.AddComponent(FindType("SceneMain"));
            SceneManager.RaiseLoaded(new Scene(s), mode);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        /// <summary>A component type by its simple name, the game's (Assembly-CSharp) before the engine's.</summary>
        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            foreach (var asm in new[] { Assembly.Load("Assembly-CSharp"), engineAssembly })
            {
                t = asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (!ReferenceEquals(t, null)) break;
            }
            typeCache[name] = t;
            return t;
        }

        // ---- frame ----

        internal static void Frame()
        {
            frameCount++;
            inFrame = true;
            InputState.BeginFrame();
            try
            {
                foreach (var mb in behaviours.ToArray())
                {
                    if (mb.started || mb.destroyed || !mb.m_enabled || ReferenceEquals(mb.go, null) || !mb.go.ActiveInHierarchy) continue;
                    mb.started = true;
                    InvokeMessage(mb, "Start");
                }
                foreach (var mb in behaviours.ToArray())
                {
                    if (!mb.started || mb.destroyed || !mb.m_enabled || ReferenceEquals(mb.go, null) || !mb.go.ActiveInHierarchy) continue;
                    InvokeMessage(mb, "Update");
                }
                Coroutines.RunDue();
                foreach (var a in animators.ToArray()) a.Tick();
                foreach (var d in directors.ToArray()) d.Tick();
                inEndOfFrame = true;
                Coroutines.RunEndOfFrame();
                RunSceneOps();
                RunDestroys();
            }
            finally
            {
                inEndOfFrame = false;
                inFrame = false;
                time += FrameTime;
            }
        }
    }
}
