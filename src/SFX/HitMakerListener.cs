using UnityEngine;
using Weaponry;

namespace SFX
{
    /// <summary>
    /// Base of effects that follow the shots of the HitMaker above them (the player's): while
    /// enabled, every shot it makes is raised on OnShootEvent.
    /// </summary>
    public abstract class HitMakerListener : MonoBehaviour
    {
        protected readonly ShootingEvent OnShootEvent = new ShootingEvent();

        private HitMaker hitMaker;

        protected virtual void OnEnable()
        {
            hitMaker = GetComponentInParent<HitMaker>();
            if (hitMaker != null)
            {
                hitMaker.OnMakeShoot += OnShootEvent.Invoke;
            }
        }

        protected virtual void OnDisable()
        {
            if (hitMaker != null)
            {
                hitMaker.OnMakeShoot -= OnShootEvent.Invoke;
            }
        }
    }
}
