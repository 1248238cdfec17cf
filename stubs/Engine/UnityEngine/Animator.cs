// Stand-in for the Unity engine: Animator keeps its parameters and the state Play sets.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        AnimatorStateInfo m_State;

        /// <summary>CRC-32 of the name, like Unity's hashes.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out bool v) && v;
        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(StringToHash(name), out float v) ? v : 0f;
        public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
        /// <summary>
        /// A trigger stays true here until ResetTrigger; in Unity, a transition that uses the
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => m_Bools[StringToHash(name)] = true;
        public void ResetTrigger(string name) => m_Bools[StringToHash(name)] = false;

        /// <summary>Enters the state: "Name" (full path "Base Layer.Name") or a full path.</summary>
        public void Play(string stateName)
        {
            string full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
            string shortName = full.Substring(full.LastIndexOf('.') + 1);
            m_State = new AnimatorStateInfo { fullPathHash = StringToHash(full), shortNameHash = StringToHash(shortName) };
        }

        public void Play(int stateNameHash) => m_State = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash };

        /// <summary>
        /// layerIndex is ignored, and the state that Play sets shows here at once; Unity applies
        /// Play at the next animator update.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => m_State;
    }
}
