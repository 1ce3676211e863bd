using UnityEngine;

namespace SFX
{
    /// <summary>
    /// The hit effect of a surface: a copy of its effect appears where a bullet hits it, facing out
    /// of the surface, stays on the hit object and is removed after effectLifeTime seconds.
    /// </summary>
    public class SFXHitManager : MonoBehaviour
    {
        [SerializeField] private GameObject hitEffect;
        [SerializeField] private float effectLifeTime = 2f;

        public void OnHit(RaycastHit hit)
        {
            if (hitEffect == null)
                return;
            var effect = Instantiate(hitEffect, hit.point, Quaternion.LookRotation(hit.normal));
            effect.transform.SetParent(hit.collider.transform, true);
            effect.SetActive(true);
            Destroy(effect, effectLifeTime);
        }
    }
}
