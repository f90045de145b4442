// Stand-in for UnityEngine.HideInInspector (Unity engine): an editor hint; an engine-type field it hides gets no blank placeholder.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
