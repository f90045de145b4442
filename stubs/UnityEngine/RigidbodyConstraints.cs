// Stand-in for UnityEngine.RigidbodyConstraints (Unity engine): the axes a rigidbody is held on, with Unity's values.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
    }
}
