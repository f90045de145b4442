// Stand-in for UnityEngine.UI.RawImage (Unity engine): a texture shown in the UI, kept as state.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
