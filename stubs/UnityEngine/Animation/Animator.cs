// Stand-in for UnityEngine.Animator (Unity's engine is not here). No controller asset or clip is here:
// the parameters are the ones given values (set by name or by hash) and keep them; Play puts a layer in
// the named state, whose normalized time runs with game time as for a state without motion (one second
// long); there are no transitions. StringToHash is the CRC-32 of the name, stable like Unity's.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        private readonly List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();

        private readonly Dictionary<int, float> values = new Dictionary<int, float>();

        private readonly Dictionary<int, KeyValuePair<int, float>> layerStates = new Dictionary<int, KeyValuePair<int, float>>();

        private readonly Dictionary<int, float> layerStartTimes = new Dictionary<int, float>();

        private Vector3 lookAtPosition;

        private float lookAtWeight;

        public AnimatorControllerParameter[] parameters => declared.ToArray();

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        private void Set(string name, int id, float value)
        {
            AnimatorControllerParameter parameter = declared.Find(p => p.nameHash == id);
            if (parameter == null)
            {
                parameter = new AnimatorControllerParameter { nameHash = id };
                declared.Add(parameter);
            }
            if (name != null)
                parameter.name = name;
            values[id] = value;
        }

        private float Get(int id)
        {
            float value;
            return values.TryGetValue(id, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value) => Set(name, StringToHash(name), value);

        public void SetFloat(int id, float value) => Set(null, id, value);

        public float GetFloat(string name) => Get(StringToHash(name));

        public float GetFloat(int id) => Get(id);

        public void SetInteger(string name, int value) => Set(name, StringToHash(name), value);

        public void SetInteger(int id, int value) => Set(null, id, value);

        public void SetBool(string name, bool value) => Set(name, StringToHash(name), value ? 1f : 0f);

        public void SetBool(int id, bool value) => Set(null, id, value ? 1f : 0f);

        public bool GetBool(string name) => Get(StringToHash(name)) != 0f;

        public bool GetBool(int id) => Get(id) != 0f;

        // Nothing consumes a trigger here, so it stays set.
        public void SetTrigger(string name) => Set(name, StringToHash(name), 1f);

        public void SetTrigger(int id) => Set(null, id, 1f);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // Layer -1 is the first layer; an infinite negative time keeps the time of the state already
        // playing, or starts a new state from 0.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
                layer = 0;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                AnimatorStateInfo current = GetCurrentAnimatorStateInfo(layer);
                normalizedTime = current.shortNameHash == stateNameHash ? current.normalizedTime : 0f;
            }
            layerStates[layer] = new KeyValuePair<int, float>(stateNameHash, normalizedTime);
            layerStartTimes[layer] = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            KeyValuePair<int, float> state;
            if (!layerStates.TryGetValue(layerIndex, out state))
                return new AnimatorStateInfo(0, 0f);
            float elapsed = Time.time - layerStartTimes[layerIndex];
            return new AnimatorStateInfo(state.Key, state.Value + elapsed);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
            this.lookAtPosition = lookAtPosition;
        }

        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f)
        {
            lookAtWeight = weight;
        }
    }
}
