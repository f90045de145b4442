// Stand-in for UnityEngine.SerializeField (Unity engine): marks a field as saved; no effect here.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
