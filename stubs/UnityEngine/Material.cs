// Stand-in for UnityEngine.Material (Unity engine): shader values and keywords kept by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [NonSerialized] readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>
        /// Unity's Material constructors are public and take a shader or another material, but
        /// these are internal and no shader is involved.
        /// </summary>
        internal Material() { }
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color
        {
            get { Color value; return colors.TryGetValue("_Color", out value) ? value : Color.white; }
            set { colors["_Color"] = value; }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
    }
}
