// Stand-in for UnityEngine.ParticleSystem (Unity engine): playing, emission and colour as state; no particles are simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.m_EmissionEnabled; }
                set { system.m_EmissionEnabled = value; }
            }
        }

        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] Color m_StartColor = Color.white;
        [NonSerialized] bool playing;
        [NonSerialized] int emitted;

        public bool isPlaying { get { return playing; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        /// <summary>
        /// Play affects this system only, whereas Unity's Play also plays child systems by default.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { emitted = 0; }
        public void Emit(int count) { emitted += Math.Max(0, count); }
    }
}
