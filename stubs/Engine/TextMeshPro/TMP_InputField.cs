// Stand-in for TMPro.TMP_InputField (TextMesh Pro): its text is shown by its text component, inside its
// viewport.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] protected RectTransform m_TextViewport;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = "";

        public string text
        {
            get { return m_Text; }
            // This only stores the text and shows it, whereas TextMesh Pro's setter also raises
            // onValueChanged.
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
            }
        }

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public RectTransform textViewport
        {
            get { return m_TextViewport; }
            set { m_TextViewport = value; }
        }
    }
}
