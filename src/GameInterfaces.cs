/*
 * Declares the contracts that game components implement so other code can reach them by interface.
 * They cover animal behaviour lifecycle and events, damage and flame handling, interaction and
 * item drops, weapon reload and zoom, sound playback, NPC state save and restore, and small value
 * providers. IAnimalBehaviour is the base behaviour contract; IAttack and IAttackHandler extend it
 * with target lists. The sound and damage handlers extend IAnimalBehaviourEvent instead.
 * IDamagable derives from IEventSystemHandler, so it can be reached through Unity's ExecuteEvents
 * dispatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public interface IAdditionalTextProvider
{
    Color AdditionalTextColor { get; }
    string AdditionalText { get; }
}

public interface IAnimalBehaviour
{
    /// <summary>
    /// Init and ContinueBehaviour both receive the behaviour that ran before, and
    /// DoSuspendBehaviour receives the one taking over. Implementations can therefore hand over
    /// between behaviours in either direction.
    /// </summary>
    void Init(Animal animal, IAnimalBehaviour previousBehaviour);
    void DoSuspendBehaviour(IAnimalBehaviour suspendedBy);
    void ContinueBehaviour(Animal animal, IAnimalBehaviour previousBehaviour);
    void LunchBehaviour();
    void Finish();
    void Stop();
}

public interface IAnimalBehaviourSoundHandler : IAnimalBehaviourEvent
{
    void OnLoudSound(Vector3 position, float radius);
}

public interface IAnimalDeathHandler
{
    void OnDeath();
}

public interface IAttack : IAnimalBehaviour
{
    /// <summary>
    /// Unlike IAttackHandler.Initialize, this returns a bool, so the caller learns whether the
    /// attack took the target list.
    /// </summary>
    bool TryInitialize(List<TacticalAI.Target> targets);
    bool IsTargeted(TacticalAI.Target target);
}

public interface IAttackHandler : IAnimalBehaviour
{
    void Initialize(List<TacticalAI.Target> targets);
}

public interface IClosePalmtopHandler
{
    void OnClose();
}

public interface ICodeProvider
{
    string Code { get; }
}

public interface IColorReplacer
{
    Color Color { get; }
}

public interface IConditionalUsageWeapon
{
    bool CanBeUsed();
}

public interface IContinueAnimalBehaviourHandler
{
    void ContinueBehaviour(IAnimalBehaviour previousBehaviour);
}

public interface ICountProvider
{
    int Count { get; }
}

public interface IDamagable : IEventSystemHandler
{
    /// <summary>
    /// Besides the amount, a hit carries the source transform, a damage type and the attacking
    /// TargetScript, which may be used for attribution.
    /// </summary>
    void Damage(float amount, Transform source, DamageInfo.DamageType type, TacticalAI.TargetScript provider);
    bool IsDead { get; }
}

public interface IDamageAnimationListener
{
    void Damage(bool isFinal);
}

public interface IDamageModifier
{
    /// <summary>
    /// WeaponType currently has only Melee, so Type can only be Melee unless a raw number is cast.
    /// </summary>
    WeaponType Type { get; }
    float ModifyDamage(float initialDamage);
}

public interface IDescriptionStringProvider
{
    string Value { get; }
}

public interface IDestroyable
{
    Decorations.OnDecorationDestroyed OnDestroyed { get; }
    Decorations.OnDecorationDamageUnityEvent OnDamage { get; }
    void GetDamage(float damage, Vector3 position, Sensors.DamageSensorDataProvider dataProvider);
}

public interface IDropHandler
{
    void OnItemDrop(IconItem item, bool fromFastSlot);
    bool IsAllowed(IconItem item, bool fromFastSlot);
}

public interface IEjector
{
    void Eject();
}

public interface IEnableAIHandler
{
    void EnableAI();
}

public interface IEnableHandler
{
    void OnObjectEnabled();
}

public interface IFinishableAnimalBehaviour
{
    void FinishBehaviour();
}

public interface IFireEmptyHandler
{
    void OnEmptyFire();
}

public interface IFlamable
{
    void OnFlameHit(Flame flame, Sensors.DamageSensorDataProvider dataProvider);
}

public interface IFlameInteractionHandler
{
    void Interact(Flame flame, Sensors.DamageSensorDataProvider dataProvider);
}

public interface IIDSoundPlayer : ISoundPlayer
{
    /// <summary>
    /// Adds a string-id overload beside the inherited clip overload, with the same delay and volume
    /// parameters.
    /// </summary>
    void PlaySound(string id, float delay, float volume);
}

public interface IInitializable
{
    void Init(GameObject original);
}

public interface IInitializableAnimalBehaviour
{
    void InitializeBehaviour(IAnimalBehaviour previousBehaviour);
}

public interface IInitializableSpecialItem
{
    void Init(SpecialItemHolder holder);
}

public interface IInitializableThrowable
{
    void Init();
}

public interface IInteractable
{
    void StartInteraction();
}

public interface IInteractibleObjectSpriteProvider
{
    Sprite Sprite { get; }
}

public interface IInteractionFinishListener
{
    void OnInteractionFinish();
}

public interface IInteractionStartInfoProvider : IInteractionInfoProvider
{
    /// <summary>
    /// Exposed as a UnityEvent, so listeners subscribe with AddListener rather than by implementing
    /// an interface.
    /// </summary>
    UnityEvent OnStartInteraction { get; }
}

public interface IInteractionStartListener
{
    void OnInteractionStart();
}

public interface IInteractionStopInfoProvider : IInteractionInfoProvider
{
    UnityEvent OnStopInteraction { get; }
}

public interface ILock
{
    Sprite Image { get; }
    bool TryOpen();
}

public interface IMeleeAttackListener
{
    void Attack(string attackName);
}

public interface INPCStateProvider
{
    object GetState();
    /// <summary>
    /// Restoring returns an IEnumerator, so it runs as a coroutine and may span frames. The caller
    /// must start or iterate it for anything to happen.
    /// </summary>
    IEnumerator RestoreState(NPCStateSaver.State state);
}

public interface INPCStateSaver
{
    string Tag { get; }
    /// <summary>
    /// SaveInfo and Restore use object, so each implementer must cast the restored value back to
    /// the type it saved.
    /// </summary>
    object SaveInfo { get; }
    void Restore(object obj);
}

public interface INpcIDProvider
{
    string Id { get; }
}

/// <summary>
/// Internal, so only code in the same assembly can implement or call these bullet handlers.
/// </summary>
internal interface IOnActivateBulletHandler
{
    void Activate(int index, float delay);
}

internal interface IOnDropBulletsHandler
{
    void DropBullets(float delay);
}

public interface IOnSpecialItemCreateHandler
{
    void OnItemCreated(SpecialItemHolder holder);
}

public interface IOnTakeDamage : IAnimalBehaviourEvent
{
    void OnDamage(TacticalAI.TargetScript target);
}

public interface IOnUpdateCameraLayersHandler
{
    void UpdateLayers();
}

public interface IReadHandler
{
    void OnStartReading();
}

public interface IReloadBulletsListener
{
    void OnReload(int count);
}

public interface IReloadableWeapon
{
    void Reload();
    bool CanReload();
}

public interface ISoundPlayer
{
    void PlaySound(AudioClip clip, float delay, float volume);
}

public interface IStartAnimalBehaviourHandler
{
    void StartBehaviour();
}

public interface IStartNPCHandler
{
    void StartNPC();
}

public interface IStateChangeListener
{
    void OnStateUpdated(GalteVel.StateMachine stateMachine, string stateName);
}

public interface IStateRestoredHandler
{
    void OnStateRestored();
}

public interface ISuspendAnimalBehaviourHandler
{
    void SuspendBehaviour(IAnimalBehaviour suspendedBy);
}

public interface ITargetProvider
{
    TacticalAI.TargetScript Target { get; }
}

public interface ITeleport
{
    void Use(Player player);
}

public interface IThrowHandler
{
    void OnThrow();
}

public interface IUnloadHandler
{
    void OnUnload();
}

public interface IUpdatableAnimalBehaviour
{
    float UpdateBehaviour();
}

public interface IZoomableWeapon
{
    void Zoom(bool state);
    bool IsZoomed { get; }
}

public interface InteractionObject
{
    void OnUse(Player player);
    /// <summary>
    /// GetSprite and GetName are properties despite their names, so they are read without
    /// parentheses.
    /// </summary>
    Sprite GetSprite { get; }
    string GetName { get; }
    bool CanInteract(Player player);
    void OnSeenByPlayer();
}
