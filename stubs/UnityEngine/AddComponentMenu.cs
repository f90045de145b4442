// Stand-in for UnityEngine.AddComponentMenu (Unity engine): an editor menu place for a component; no effect here.
using System;

namespace UnityEngine
{
    public sealed class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;
        public readonly int componentOrder;
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
    }
}
