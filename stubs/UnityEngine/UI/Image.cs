// Stand-in for UnityEngine.UI.Image (Unity engine): a picture's sprite and fill, kept as state.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite stand-in carries no pixel size, so the rect keeps the size it has.
        public void SetNativeSize()
        {
        }
    }
}
