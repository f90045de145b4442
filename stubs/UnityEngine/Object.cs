// Stand-in for UnityEngine.Object (Unity engine): Unity's null rule, Destroy, Instantiate and the object finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] string objectName = "";

        public string name
        {
            get { var c = this as Component; return c != null && c.attachedTo != null ? c.attachedTo.name : objectName; }
            set { var c = this as Component; if (c != null && c.attachedTo != null) c.attachedTo.name = value; else objectName = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// Unity's text gives the full type name with its namespace, as in "Cube
        /// (UnityEngine.GameObject)"; GetType().Name leaves the namespace out.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return this == (other as Object) && (other == null || other is Object); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a != null && (object)b != null) return ReferenceEquals(a, b);
            return IsNull(a) && IsNull(b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity logs a warning when the object is not a root; this stub moves that object's
            // root without one.
            if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyOnLoadScene;
        }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindLive(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        // The array is of the type asked for, as Unity's is, so that callers may cast it to that type's array.
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>(Engine.FindLive(type));
            var array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var o in Engine.FindLive(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            copy.isAsset = false;
            return copy;
        }
    }
}
