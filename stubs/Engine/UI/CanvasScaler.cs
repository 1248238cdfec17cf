// Stand-in for UnityEngine.UI.CanvasScaler (uGUI, constant pixel size): keeps the UI scale factor.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }
    }
}
