// Plain stand-in for TextMesh Pro's TMPro types (engine package not on any registry): members the game calls only.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_SpriteAsset : ScriptableObject {}

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_parseCtrlCharacters = true;
        [SerializeField] protected TMP_SpriteAsset m_spriteAsset;

        public virtual string text
        {
            get { return m_text; }
            // This only marks vertices dirty; TextMesh Pro also marks layout dirty, so layout
            // groups resize to the new text.
            set { if (m_text == value) return; m_text = value; SetVerticesDirty(); }
        }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; SetVerticesDirty(); } }
        public bool parseCtrlCharacters { get { return m_parseCtrlCharacters; } set { m_parseCtrlCharacters = value; SetVerticesDirty(); } }
        public TMP_SpriteAsset spriteAsset { get { return m_spriteAsset; } set { m_spriteAsset = value; SetVerticesDirty(); } }
    }

    public class TextMeshProUGUI : TMP_Text {}
}
