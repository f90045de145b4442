// Stand-in for UnityEngine.AudioSource (Unity engine): what would play, as state; no audio engine.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [NonSerialized] bool playing;
        [NonSerialized] public AudioClip lastOneShot;
        [NonSerialized] float startTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool isPlaying
        {
            get
            {
                if (!playing || m_Clip == null || !isActiveAndEnabled) return false;
                return m_Loop || Time.unscaledTime - startTime < m_Clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Only records the clip and ignores volumeScale; Unity would play it over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
