// Stand-in for UnityEngine.EventSystems.UIBehaviour (uGUI): the base MonoBehaviour of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
