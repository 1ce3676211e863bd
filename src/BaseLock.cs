/*
 * Abstract lock component whose subclasses supply two sprites and decide whether opening succeeds.
 */
using UnityEngine;

public abstract class BaseLock : MonoBehaviour, ILock, IInteractibleObjectSpriteProvider
{
    public abstract Sprite Image { get; }
    public abstract Sprite Sprite { get; }

    public abstract bool TryOpen();
}
