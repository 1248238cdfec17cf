// Stand-in for the Unity engine: Animator keeps its parameters and the state Play sets.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash => fullPathHash;
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public bool IsName(string name) => Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        AnimatorStateInfo m_State;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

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
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public int GetInteger(string name) => m_Ints.TryGetValue(StringToHash(name), out int v) ? v : 0;
        public void SetInteger(string name, int value) => m_Ints[StringToHash(name)] = value;
        public void SetTrigger(string name) => m_Bools[StringToHash(name)] = true;
        public void ResetTrigger(string name) => m_Bools[StringToHash(name)] = false;

        /// <summary>Enters the state: "Name" (full path "Base Layer.Name") or a full path.</summary>
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            string full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
            string shortName = full.Substring(full.LastIndexOf('.') + 1);
            m_State = new AnimatorStateInfo { fullPathHash = StringToHash(full), shortNameHash = StringToHash(shortName), normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime };
        }

        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime) => m_State = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => m_State;
    }
}
