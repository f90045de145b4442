// Stand-in for UnityEngine.UI.Text (Unity engine): a label's string and font settings, kept as state.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        static Font builtinFont;

        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font = BuiltinFont();
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        static Font BuiltinFont()
        {
            if ((object)builtinFont == null) builtinFont = new Font { name = "Arial", isAsset = true };
            return builtinFont;
        }

        /// <summary>
        /// Setters here only store; Unity's Text also marks its mesh and layout dirty on a change.
        /// </summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }
}
