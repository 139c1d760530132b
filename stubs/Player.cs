// Stand-in for the Unity engine's player loop and scene loading (UnityEngine): a scene is built by
// the host's registered builder, the empty serialized fields are filled the way the engine's
// serializer does, then every frame runs Start, FixedUpdate with the physics step, Update,
// coroutines, end of frame and destroys. What the host would show besides the screen is reported
// as one line each through Player.Output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public const string PersistentScene = "DontDestroyOnLoad";
        public const string PrefabScene = "(prefabs)";
        public const float FrameTime = 0.02f;

        /// <summary>Receives each line the host reports: scene loads, sounds, URLs, ads, purchases.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static bool Verbose;
        public static int ErrorCount;
        public static bool QuitRequested;

        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static string s_activeScene = "";
        static string s_buildingScene;
        static string s_pendingScene;
        static float s_fixedAccumulator;

        public static string ActiveScene { get { return s_activeScene; } }
        internal static string SceneForNewObjects { get { return s_buildingScene ?? s_activeScene; } }

        public static void Report(string line) { Output?.Invoke(line); }

        public static void RegisterScene(string name, Action build) { s_builders[name] = build; }

        /// <summary>Forgets every object and scene, as a fresh start of the app.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects = new List<GameObject>();
            s_builders.Clear();
            s_destroyQueue.Clear();
            s_activeScene = "";
            s_pendingScene = null;
            s_buildingScene = null;
            s_fixedAccumulator = 0;
            QuitRequested = false;
            ErrorCount = 0;
            Time.Reset();
            Input.Reset();
        }

        /// <summary>A reference the scene leaves at None on purpose: it gets no placeholder.</summary>
        public static void LeaveEmpty(Object target, string field) { Serializer.Empty.Add((target, field)); }

        /// <summary>Keeps the object and its children out of the running scene, as a prefab asset.</summary>
        public static void MakePrefab(GameObject go) { go.m_scene = PrefabScene; }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        static string SceneOf(GameObject go) { return go.transform.root.gameObject.m_scene; }

        internal static bool IsLive(GameObject go)
        {
            if (go.m_destroyed) return false;
            string scene = SceneOf(go);
            return scene != s_buildingScene && (scene == s_activeScene || scene == PersistentScene);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(IsLive).ToList(); }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.ToList()).OfType<Behaviour>().ToList();
        }

        public static void LoadScene(string name) { s_pendingScene = name; }

        public static void LoadSceneNow(string name)
        {
            if (!s_builders.ContainsKey(name))
            {
                Debug.LogError("no scene named '" + name + "' is registered with the host");
                return;
            }
            foreach (GameObject go in s_objects.Where(g => !g.m_destroyed && g.transform.parent == null && SceneOf(g) != PersistentScene).ToList())
            {
                DestroyNow(go);
            }
            s_objects = s_objects.Where(g => !g.m_destroyed).ToList();
            Serializer.Empty.Clear();
            int first = s_objects.Count;
            s_buildingScene = name;
            s_builders[name]();
            foreach (GameObject go in s_objects.Skip(first).ToList())
            {
                foreach (Component c in go.m_components.ToList()) Serializer.Fill(c, name);
            }
            s_buildingScene = null;
            s_activeScene = name;
            Report("scene loaded: " + name);
            foreach (GameObject go in s_objects.Skip(first).ToList())
            {
                if (!IsLive(go) || !go.activeInHierarchy) continue;
                foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToList()) Activate(b);
            }
        }

        internal static void Activate(Behaviour b)
        {
            if (b.m_destroyed) return;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.m_destroyed)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.m_awoken && b.enabled) Send(b, "OnDisable");
            foreach (Coroutine c in b.m_coroutines) c.m_done = true;
            b.m_coroutines.Clear();
        }

        static MethodInfo Find(Type type, string method, int args)
        {
            string key = type.FullName + "." + method + "/" + args;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args);
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name, as the engine does; an exception is logged, not thrown.</summary>
        internal static void Send(Behaviour b, string method, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), method, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>One frame of FrameTime seconds, scaled by Time.timeScale.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            float dt = FrameTime * Time.timeScale;
            Time.time += dt;
            Time.deltaTime = dt;

            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.m_awoken && !b.m_started && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            }

            s_fixedAccumulator += dt;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in LiveBehaviours()) if (b.m_started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime, LiveObjects().Where(g => g.activeInHierarchy).ToList());
                Time.deltaTime = dt;
            }

            foreach (Behaviour b in LiveBehaviours()) if (b.m_started && b.isActiveAndEnabled) Send(b, "Update");
            RunCoroutines(false);
            foreach (Behaviour b in LiveBehaviours()) if (b.m_started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            // Animation is advanced after LateUpdate here. Unity updates animation before
            // LateUpdate, so a LateUpdate in this stub sees the pose from the previous tick rather
            // than the current one.
            foreach (Animation a in LiveBehaviours().OfType<Animation>()) a.Tick(dt);
            RunCoroutines(true);
            Input.EndFrame();

            foreach (Object o in s_destroyQueue.ToList()) DestroyNow(o);
            s_destroyQueue.Clear();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in LiveBehaviours().OfType<MonoBehaviour>())
            {
                foreach (Coroutine c in b.m_coroutines.ToList())
                {
                    if (c.m_done || c.m_endOfFrame != endOfFrame || c.m_startFrame == Time.frameCount && !endOfFrame) continue;
                    if (c.m_resumeAt >= 0 && Time.time < c.m_resumeAt) continue;
                    c.Step();
                }
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void SetApplicationPause(bool paused)
        {
            foreach (Behaviour b in LiveBehaviours()) Send(b, "OnApplicationPause", paused);
        }

        internal static void QueueDestroy(Object o) { if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o); }

        static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                Component c = (Component)o;
                if (c is Behaviour && IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Deactivate((Behaviour)c);
                if (c is Behaviour && ((Behaviour)c).m_awoken) Send((Behaviour)c, "OnDestroy");
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
                return;
            }
            bool live = IsLive(go);
            List<GameObject> subtree = go.Subtree().ToList();
            foreach (GameObject g in subtree)
            {
                foreach (Behaviour b in g.m_components.OfType<Behaviour>().ToList())
                {
                    if (live && g.activeInHierarchy) Deactivate(b);
                    if (b.m_awoken) Send(b, "OnDestroy");
                }
            }
            if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
            foreach (GameObject g in subtree)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components) c.m_destroyed = true;
            }
        }
    }

    /// <summary>
    /// Fills what a scene or prefab left empty, as the engine's serializer does: serializable
    /// classes, arrays and lists are created, strings are empty, and an object reference gets a
    /// blank placeholder of the field's type.
    /// </summary>
    static class Serializer
    {
        internal static readonly HashSet<(object, string)> Empty = new HashSet<(object, string)>();

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (IsEngineType(f.DeclaringType)) return true;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        internal static void Fill(object target, string scene)
        {
            if (IsEngineType(target.GetType())) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                // Fields marked HideInInspector are skipped here, but Unity still serializes them.
                // A null string, array, list or serializable class in such a field stays null in
                // this stub, where Unity would give an empty or new one.
                if (f.GetCustomAttribute<HideInInspector>() != null || Empty.Contains((target, f.Name))) continue;
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = Create(t, f.Name, scene);
                    f.SetValue(target, value);
                }
                else if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null && !IsEngineType(t) && !t.IsArray)
                {
                    Fill(value, scene);
                }
            }
        }

        static object Create(Type t, string name, string scene)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            // Unity leaves an unassigned object reference null, shown as None in the Inspector.
            // This stub instead builds a blank GameObject, Transform, component or placeholder
            // object of the field's type, named after the field and placed in the loading scene,
            // unless LeaveEmpty listed that field.
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (Player.Verbose) Debug.Log("placeholder " + t.Name + " for " + name);
                GameObject go = new GameObject(name, t == typeof(RectTransform) ? new[] { typeof(RectTransform) } : new Type[0]);
                go.m_scene = scene;
                if (t == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                if (t == typeof(Renderer)) t = typeof(MeshRenderer);
                if (t == typeof(Collider)) t = typeof(BoxCollider);
                if (typeof(Component).IsAssignableFrom(t)) return go.AddComponent(t);
                Object blank = (Object)Activator.CreateInstance(t, true);
                blank.name = name;
                blank.m_placeholder = true;
                return blank;
            }
            if (t.IsClass && t.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o, scene);
                return o;
            }
            return null;
        }
    }

    /// <summary>
    /// Instantiate: clones a hierarchy with its components' serialized values, pointing references
    /// inside the hierarchy at the clones.
    /// </summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                return (Object)CopyObject(original, map);
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                foreach (FieldInfo f in Serializer.Fields(pair.Key.GetType()))
                {
                    f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map));
                }
            }
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (Player.IsLive(root))
            {
                foreach (GameObject g in root.Subtree().ToList())
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Behaviour b in g.m_components.OfType<Behaviour>().ToList()) Player.Activate(b);
                }
            }
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.SetActiveRaw(src.activeSelf);
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if (src.transform is RectTransform)
            {
                ((RectTransform)t).sizeDelta = ((RectTransform)src.transform).sizeDelta;
                ((RectTransform)t).anchorMin = ((RectTransform)src.transform).anchorMin;
            }
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (Component c in src.m_components.Skip(1).Where(c => !c.m_destroyed))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.m_children)
            {
                CloneObject(child.gameObject, t, map, pairs);
            }
            return go;
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            // The map makes every reference to one serializable object share a single copy. Unity
            // serializes plain serializable classes inline, so after Instantiate such shared
            // references become separate objects there.
            if (map.TryGetValue(value, out mapped)) return mapped;
            Type t = value.GetType();
            if (value is Object || t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Delegate)
            {
                Delegate result = null;
                foreach (Delegate d in ((Delegate)value).GetInvocationList())
                {
                    object target = d.Target != null && map.ContainsKey(d.Target) ? map[d.Target] : d.Target;
                    result = Delegate.Combine(result, target == null ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
                }
                return result;
            }
            if (value is Array)
            {
                Array a = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)value) copy.Add(Copy(o, map));
                return copy;
            }
            if (t.IsValueType) return value;
            if (t.GetCustomAttribute<SerializableAttribute>() != null || Serializer.IsEngineType(t)) return CopyObject(value, map);
            return value;
        }

        static object CopyObject(object value, Dictionary<object, object> map)
        {
            object copy = Activator.CreateInstance(value.GetType(), true);
            map[value] = copy;
            foreach (FieldInfo f in Serializer.Fields(value.GetType()))
            {
                f.SetValue(copy, Copy(f.GetValue(value), map));
            }
            return copy;
        }
    }
}
