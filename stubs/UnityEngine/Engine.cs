// Stand-in for the Unity player loop (Unity engine): lifetime, script calls in order, coroutines, scene loading, Instantiate, the serializer's defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool quitRequested { get; private set; }
        internal static string activeScene = "";

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int suspended;
        static List<Component> pending = new List<Component>();
        static string buildingScene;
        static bool buildingAsset;

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        public static void SetExecutionOrder(Type type, int order) { executionOrder[type] = order; }
        public static bool IsPlaceholder(GameObject go) { return go.isPlaceholder; }

        public static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        public static GameObject[] LiveObjects()
        {
            var all = new List<GameObject>();
            foreach (var go in live) if (!go.destroyed) all.Add(go);
            return all.ToArray();
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Scene building and prefabs

        public static void LoadSceneNow(string name, bool additive = false) { Build(name, additive); }

        public static GameObject Prefab(Func<GameObject> build)
        {
            bool wasAsset = buildingAsset;
            buildingAsset = true;
            var created = Suspended(() => build());
            buildingAsset = wasAsset;
            return created.Key;
        }

        static KeyValuePair<GameObject, List<Component>> Suspended(Func<GameObject> build)
        {
            var outer = pending;
            pending = new List<Component>();
            suspended++;
            GameObject result = null;
            try
            {
                result = build();
                FillSerializedFields(pending);
            }
            finally { suspended--; }
            var created = pending;
            pending = outer;
            return new KeyValuePair<GameObject, List<Component>>(result, created);
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation { sceneName = name, additive = additive };
            loads.Add(op);
            return op;
        }

        static void Build(string name, bool additive)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Report(new InvalidOperationException("Scene '" + name + "' is not registered by the host"));
                return;
            }
            if (!additive)
            {
                foreach (var go in LiveObjects())
                    if (go.transform.parent == null && go.scene != DontDestroyOnLoadScene) DestroyNow(go);
                activeScene = name;
            }
            var outerScene = buildingScene;
            buildingScene = name;
            List<Component> created;
            try { created = Suspended(() => { builder(); return null; }).Value; }
            finally { buildingScene = outerScene; }
            AwakeAll(created);
        }

        static void AwakeAll(List<Component> created)
        {
            var ordered = new List<Component>(created);
            var index = new Dictionary<Component, int>();
            for (int i = 0; i < ordered.Count; i++) index[ordered[i]] = i;
            ordered.Sort((a, b) => { int c = OrderOf(a).CompareTo(OrderOf(b)); return c != 0 ? c : index[a].CompareTo(index[b]); });
            foreach (var c in ordered)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && !mb.awoken && mb.attachedTo.activeInHierarchy) Awaken(mb);
            }
        }

        static int OrderOf(Component c)
        {
            int order;
            return executionOrder.TryGetValue(c.GetType(), out order) ? order : 0;
        }

        // Lifetime

        internal static void Created(GameObject go)
        {
            if (buildingAsset) { go.isAsset = true; return; }
            go.scene = buildingScene ?? activeScene;
            live.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.attachedTo.isAsset) { c.isAsset = true; pending.Add(c); return; }
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                int order = OrderOf(mb), at = behaviours.Count;
                while (at > 0 && OrderOf(behaviours[at - 1]) > order) at--;
                behaviours.Insert(at, mb);
            }
            if (suspended > 0) { pending.Add(c); return; }
            if (mb != null && mb.attachedTo.activeInHierarchy) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.attachedTo.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || suspended > 0 || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivated(go);
            else Activated(go);
        }

        static void Activated(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (!mb.awoken) Awaken(mb);
                else if (mb.enabled) Call(mb, "OnEnable");
            }
            foreach (var child in go.transform.children.ToArray()) Activated(child.gameObject);
        }

        static void Deactivated(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivated(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.destroyed || suspended > 0 || !mb.attachedTo.activeInHierarchy) return;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivated(go);
                DestroyTree(go);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                return;
            }
            var c = obj as Component;
            // Unity refuses to destroy a Transform and logs an error; here destroying a Transform
            // destroys its whole GameObject instead.
            if (c is Transform) { DestroyNow(c.attachedTo); return; }
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.attachedTo.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            live.Remove(go);
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            var built = Suspended(() =>
            {
                var root = CloneTree(source, map);
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                root.name = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (place) { root.transform.position = position; root.transform.rotation = rotation; }
                return root;
            });
            buildingAsset = wasAsset;
            AwakeAll(built.Value);
            return original is GameObject ? built.Key : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(target, CloneValue(f.GetValue(source), map));
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            // Any struct and any delegate count as serialized here, so Instantiate copies them
            // into the clone; Unity's serializer skips delegate fields and custom structs that
            // lack [Serializable].
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string) return value;
            var o = value as Object;
            if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var d = value as Delegate;
            if (d != null)
            {
                Delegate result = null;
                foreach (var single in d.GetInvocationList())
                {
                    var target = single.Target as Object;
                    Object mapped;
                    var copy = target != null && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(single.GetType(), mapped, single.Method) : single;
                    result = Delegate.Combine(result, copy);
                }
                return result;
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (t.IsArray)
            {
                var source = (Array)value;
                var copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(CloneValue(item, map));
                return copy;
            }
            if (t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine")) return value;
            if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        // The serializer's defaults: what a scene leaves empty in a serialized field

        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();

        static void FillSerializedFields(List<Component> created)
        {
            foreach (var c in created.ToArray())
            {
                if ((c.GetType().Namespace ?? "").StartsWith("UnityEngine")) continue;
                FillFields(c, c.GetType(), c.isAsset);
            }
        }

        static void FillFields(object target, Type type, bool asset)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var ft = f.FieldType;
                    var value = f.GetValue(target);
                    // An empty reference of a UnityEngine type is filled with a placeholder object
                    // here, where Unity's serializer leaves the field unassigned; references to
                    // types outside UnityEngine stay null.
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        // A field hidden from the inspector is one the scene could not fill: it stays empty.
                        if ((Object)value == null && (ft.Namespace ?? "").StartsWith("UnityEngine") && !f.IsDefined(typeof(HideInInspector), true))
                            f.SetValue(target, Placeholder(ft, f.Name, asset));
                    }
                    else if (value != null) continue;
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(ft))
                    {
                        var instance = Activator.CreateInstance(ft);
                        FillFields(instance, ft, asset);
                        f.SetValue(target, instance);
                    }
                }
        }

        internal static Object Placeholder(Type type, string name, bool asset)
        {
            if (type.IsAbstract) type = Concrete(type);
            if (type == null) return null;
            bool wasAsset = buildingAsset;
            buildingAsset = asset;
            try
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    var go = new GameObject(name, true) { isPlaceholder = true };
                    if (type == typeof(GameObject)) return go;
                    return typeof(Transform).IsAssignableFrom(type) ? (Object)go.transform : go.AddComponent(type);
                }
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
                blank.isAsset = true;
                return blank;
            }
            finally { buildingAsset = wasAsset; }
        }

        static Type Concrete(Type type)
        {
            Type found;
            if (concrete.TryGetValue(type, out found)) return found;
            foreach (var t in type.Assembly.GetTypes())
                if (!t.IsAbstract && type.IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    && (found == null || t.Name.Length < found.Name.Length)) found = t;
            return concrete[type] = found;
        }

        // Script calls

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = type.FullName + ":" + name + ":" + parameters;
            MethodInfo method;
            if (methods.TryGetValue(key, out method)) return method;
            for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition) { method = m; break; }
            return methods[key] = method;
        }

        static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var method = FindMethod(mb.GetType(), name, args.Length);
            if (method == null) return null;
            try { return method.Invoke(mb, args.Length == 0 ? null : args); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.attachedTo.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            running.Add(c);
            c.Step();
            return c;
        }

        // The frame

        public static void Frame()
        {
            Time.Advance();
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    var routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null && !mb.destroyed) StartCoroutine(mb, routine, "Start");
                }
            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as whole
            // fixed timesteps have elapsed, which can be zero or several in one frame.
            foreach (var name in new[] { "FixedUpdate", "Update" })
            {
                if (name == "Update") Collide();
                foreach (var mb in behaviours.ToArray())
                    if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, name);
            }
            StepCoroutines(false);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            StepCoroutines(true);
            foreach (var item in toDestroy.ToArray())
                if (item.Value <= Time.time) { toDestroy.Remove(item); DestroyNow(item.Key); }
            while (loads.Count > 0 && loads[0].allowSceneActivation)
            {
                var op = loads[0];
                loads.RemoveAt(0);
                Build(op.sceneName, op.additive);
                op.isDone = true;
            }
            Input.EndFrame();
        }

        // Collisions: two colliders that are not triggers begin to overlap (their boxes in the ground plane), one of
        // them on a body that physics moves; each side gets OnCollisionEnter once for the contact. No forces.
        static void Collide()
        {
            var colliders = new List<Collider>();
            var bodies = new List<Rigidbody>();
            foreach (var o in FindLive(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.enabled || c.isTrigger) continue;
                colliders.Add(c);
                bodies.Add(c.GetComponentInParent<Rigidbody>());
            }
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    if (bodyA == bodyB || !(bodyA != null && !bodyA.isKinematic || bodyB != null && !bodyB.isKinematic) || !Overlap(a, b)) continue;
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    // The contact point is the midpoint of the two transforms' positions and the
                    // normal is their horizontal direction; Unity takes both from the real contact
                    // between the surfaces.
                    Vector3 pa = a.transform.position, pb = b.transform.position, point = (pa + pb) * 0.5f;
                    Vector3 normal = new Vector3(pa.x - pb.x, 0f, pa.z - pb.z).normalized;
                    // Collide sends only OnCollisionEnter: no OnCollisionStay, OnCollisionExit or
                    // trigger messages, all of which Unity sends.
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision(b, new ContactPoint(point, normal)), SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision(a, new ContactPoint(point, -normal)), SendMessageOptions.DontRequireReceiver);
                }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector2 ea = Extent(a), eb = Extent(b);
            Vector3 d = a.transform.position - b.transform.position;
            // Height is ignored, unlike in Unity: two unit boxes with no scale or turn at x 0 and
            // x 0.9 overlap here, since 0.9 < 0.5 + 0.5, even when one sits at y 0 and the other
            // at y 10.
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.z) < ea.y + eb.y;
        }

        // The half size in x and z of the box, turned with its transform, that holds the collider.
        static Vector2 Extent(Collider c)
        {
            var box = c as BoxCollider;
            // Any collider other than a BoxCollider is sized as a unit box, and only rotation
            // about y counts; Unity uses each collider's real shape and its full rotation.
            Vector3 half = Vector3.Scale(box != null ? box.size : Vector3.one, c.transform.lossyScale) * 0.5f;
            double yaw = c.transform.eulerAngles.y * Mathf.Deg2Rad;
            float cos = (float)Math.Abs(Math.Cos(yaw)), sin = (float)Math.Abs(Math.Sin(yaw));
            return new Vector2(cos * half.x + sin * half.z, sin * half.x + cos * half.z);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool stepped = false;
                foreach (var c in running.ToArray())
                    if (c.Ready(endOfFrame)) { c.Step(); stepped = true; }
                running.RemoveAll(c => c.done);
                if (!stepped || endOfFrame) break;
            }
        }

        public static void Frames(int count) { for (int i = 0; i < count && !quitRequested; i++) Frame(); }
        public static void Wait(float seconds) { Frames(Math.Max(1, (int)Math.Ceiling(seconds / Time.frameDelta))); }

        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.attachedTo.activeInHierarchy) Call(mb, "OnApplicationPause", paused);
        }

        internal static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.attachedTo.activeInHierarchy) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            quitRequested = true;
        }

        public static void Reset()
        {
            // Objects made while the others are torn down (a singleton asked for in OnDestroy) go too.
            for (int pass = 0; pass < 10 && live.Count > 0; pass++)
                foreach (var go in LiveObjects()) if (go.transform.parent == null) DestroyNow(go);
            live.Clear(); behaviours.Clear(); running.Clear(); touching.Clear(); toDestroy.Clear(); loads.Clear(); scenes.Clear();
            executionOrder.Clear(); Errors.Clear(); pending.Clear();
            activeScene = ""; quitRequested = false; Time.timeScale = 1f;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
