// Stand-in for UnityEngine.LayerMask: a bit mask of the 32 layers, and the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's: "Weapon" is asked for by name (Player);
        // Item, Friend, PlayerTrigger and Player sit at the indices LayerHelper fixes.
        private static readonly string[] LayerNames = CreateLayerNames();

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        private static string[] CreateLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Item";
            names[9] = "Weapon";
            names[10] = "Friend";
            names[15] = "PlayerTrigger";
            names[30] = "Player";
            return names;
        }

        // Index of the named layer, -1 for a name with no layer.
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(LayerNames, layerName);
        }

        // Mask of the named layers; names with no layer add nothing.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
