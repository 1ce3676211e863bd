/*
 * Holds one Unity layer index and exposes it as a bit mask.
 */
using UnityEngine;

[System.Serializable]
public class SingleUnityLayer  {
    [SerializeField]
    int m_LayerIndex;
    public int LayerIndex
    {
        get { return m_LayerIndex; }
    }

    public void Set(int _layerIndex)
    {
        // Only 1 through 31 are accepted; other values, including 0, leave the index unchanged.
        if(_layerIndex>0 && _layerIndex<32)
        {
            m_LayerIndex = _layerIndex;
        }
    }

    public int Mask
    {
        get
        {
            // Index 8 gives mask 256.
            return 1 << m_LayerIndex;
        }
    }
}
