// Stand-in for UnityEngine.Renderer (Unity engine): enabled and materials as state; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [NonSerialized] bool ownMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; ownMaterial = false; }
        }

        public Material material
        {
            get
            {
                if (!ownMaterial || m_SharedMaterial == null)
                {
                    m_SharedMaterial = m_SharedMaterial == null ? new Material() : new Material(m_SharedMaterial);
                    ownMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; ownMaterial = false; }
        }
    }
}
