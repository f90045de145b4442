// Stand-in for UnityEngine.AudioClip (Unity engine): a sound asset with its length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;

        internal AudioClip() { }

        public float length { get { return m_Length; } set { m_Length = value; } }
    }
}
