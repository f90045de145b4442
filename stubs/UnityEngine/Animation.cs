// Stand-in for UnityEngine.Animation (Unity engine): a legacy clip that plays for its length of simulated time.
using System;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [SerializeField] float m_Length = 0.5f;
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        public float length { get { return m_Length; } set { m_Length = value; } }
        public bool isPlaying { get { return playing && Time.time - startTime < m_Length; } }

        public bool Play()
        {
            playing = true;
            startTime = Time.time;
            return true;
        }

        public void Stop() { playing = false; }
    }
}
