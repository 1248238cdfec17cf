// Stand-in for UnityEngine.UI.InputField (legacy uGUI input): keeps its text and caret; selecting or
// activating it focuses it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = "";

        public int caretPosition { get; set; }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                caretPosition = Mathf.Min(caretPosition, m_Text.Length);
            }
        }

        /// <summary>As Unity, activating the field also selects it.</summary>
        public void ActivateInputField()
        {
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public void MoveTextEnd(bool shift)
        {
            caretPosition = m_Text.Length;
        }
    }
}
