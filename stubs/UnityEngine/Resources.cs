// Stand-in for UnityEngine.Resources (Unity engine): the assets that the host registers, else a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            // A missing path, or an asset of the wrong type, gives a cached placeholder in this
            // stub, unlike Unity, where Load returns null.
            var blank = Engine.Placeholder(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, path, true);
            assets[path] = blank;
            return blank;
        }
    }
}
