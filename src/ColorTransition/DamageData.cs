namespace ColorTransition
{
    /// <summary>
    /// The damage dealt in a state: damage every delay seconds.
    /// </summary>
    [System.Serializable]
    public class DamageData
    {
        public float damage = 1f;
        public float delay = 1f;
    }
}
