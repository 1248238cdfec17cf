// Stand-in for the Unity engine: UnityEvent and UnityAction (listeners added at run time).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<System.Delegate> m_Calls = new List<System.Delegate>();

        public void RemoveAllListeners() => m_Calls.Clear();
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in m_Calls.ToArray()) a();
        }
    }
}
