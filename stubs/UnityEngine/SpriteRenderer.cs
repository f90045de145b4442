// Stand-in for UnityEngine.SpriteRenderer (Unity engine): the renderer of a sprite, keeping the sprite.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }
}
