// Stand-in for UnityEngine.HideInInspector (Unity engine): an editor hint; no effect here.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
