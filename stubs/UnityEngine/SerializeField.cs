// Stand-in for UnityEngine.SerializeField (Unity engine): marks a private field as saved: Instantiate copies it, a scene's defaults fill it.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
