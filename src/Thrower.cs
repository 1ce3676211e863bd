/*
 * Runs a hold-to-charge throw of a pooled object, driven from Update by the T key or an on-screen
 * ThrowButton. A press moves the state from None to Waiting, plays the start animations and
 * parents a pooled instance at the anchor. While the input is held, elapsed unscaled time is fed
 * into speedOverTime to set the launch speed. Release switches to Throwing and schedules the end
 * animation. A later call to Throw then launches the instance, spends one inventory item and
 * returns the state to None.
 */
using System.Collections;
using UnityEngine;

public class Thrower : MonoBehaviour
{
    /// <summary>
    /// Animator names hashed once; IdleHash is compared with state tags, not state names.
    /// </summary>
    static int HidingHash       = Animator.StringToHash("Hiding");
    static int IdleHash         = Animator.StringToHash("Idle");
    static int ThrowEndHash     = Animator.StringToHash("Throw end");
    static int ThrowHash        = Animator.StringToHash("Throw");
    static int StartThrowHash   = Animator.StringToHash("Start throw");

    /// <summary>
    /// Unscaled time when the held instance was created; Waiting measures elapsedTime from it.
    /// </summary>
    float startThrowTime;

    Animator animator;
    ThrowButton throwButton;

    [SerializeField]
    float delayAfterThrow;

    [SerializeField]
    AnimationCurve speedOverTime;
    [SerializeField]
    float fillSpeed = 2.5f;
    float elapsedTime;
    [SerializeField]
    float minRotation;
    [SerializeField]
    float maxRotation;

    [SerializeField]
    Animator weaponHolderAnimator;
    [SerializeField]
    Transform anchor;
    [SerializeField]
    GameObject objectToThrow;

    GameObject objectToThrowInstance;

    IconItem item;
    private enum State
    {
        None,
        Waiting,
        Throwing,
    }
    /// <summary>
    /// None is idle, Waiting is charging while held, Throwing is released and waiting for Throw to
    /// launch.
    /// </summary>
    State state;

    public bool IsBlockingShoots
    {
        get
        {
            // Shots are blocked during any base-layer transition, in any state not tagged Idle,
            // and in an Idle-tagged state until its normalized time reaches 5, that is five
            // lengths played.
            if (animator.IsInTransition(0))
            {
                return true;
            }
            AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
            return animatorStateInfo.tagHash != IdleHash || animatorStateInfo.tagHash == IdleHash && animatorStateInfo.normalizedTime < 5;
        }
    }

    /// <summary>
    /// -1 marks the maximum as not yet computed; it is computed on first read and cached.
    /// </summary>
    float max = -1;
    public float Max
    {
        get
        {
            // Only keyframe values are scanned, so keys valued 0, 3 and 2 give 3.
            if (max < 0)
            {
                max = 0;
                for (int i = 0; i < speedOverTime.length; i++)
                {
                    var keyframe = speedOverTime[i];
                    max = Mathf.Max(keyframe.value, max);
                }
            }
            return max;
        }
    }

    public float CurrentThrowSpeed
    {
        get
        {
            // Zero outside Waiting and Throwing; elapsedTime stops updating after release, so the
            // speed stays at its release value.
            if(state == State.Throwing || state == State.Waiting)
                return speedOverTime.Evaluate(elapsedTime * fillSpeed);
            return 0;
        }
    }

    public bool IsThrowing
    {
        get
        {
            return state != State.None;
        }
    }

    bool StartThrowing
    {
        get
        {
            // A throw starts only from None, on the frame T goes down or the button reports a
            // start.
            return state == State.None && (Input.GetKeyDown(KeyCode.T) || throwButton.StartThrow);
        }
    }
    bool DoThrow
    {
        get
        {
            // Release is detected while charging once neither T nor the button is held.
            return state == State.Waiting && (!Input.GetKey(KeyCode.T) && !throwButton.Wait);
        }
    }

    public IconItem Item { set { item = value; } }
    public bool Active { get { return objectToThrow != null; } }
    public GameObject ObjectToThrow 
    {
        set
        {
            objectToThrow = value;
            // Ten instances are reserved in the pool whenever a non-null prefab is assigned.
            if(objectToThrow != null)
            {
                Pool.Instance.Reserve(objectToThrow, 10);
            }
        }
    }

    void Start()
    {
        throwButton = FindObjectOfType<ThrowButton>();
        animator = GetComponent<Animator>();
        // Entering binoculars cancels the throw; OnDestroy unsubscribes unless the Player is
        // already gone.
        Player.Instance.FPPlayer.Binoculars.StartCallbacks += OnBinocularEnter;
    }

    void OnDestroy()
    {
        if (Player.Instance == null)
        {
            return;
        }
        Player.Instance.FPPlayer.Binoculars.StartCallbacks -= OnBinocularEnter;
    }

    void OnBinocularEnter()
    {
        // Any charge is dropped and the held instance goes back to the pool.
        state = State.None;
        if (objectToThrowInstance)
        {
            Pool.Instance.ReturnToPool(objectToThrowInstance);
            objectToThrowInstance = null;
        }
    }

    public void Throw()
    {
        // Acts only after release; in any other state the call does nothing.
        if (state != State.Throwing)
        {
            return;
        }

        ThrowObject();
        state = State.None;
    }

    void CreateObjectToThrow()
    {
        // No instance is made without stock, outside Waiting, without a prefab, or while one is
        // already held.
        if (item == null || item.Item.Count <= 0)
            return;

        if (state != State.Waiting || objectToThrow == null || objectToThrowInstance != null)
        {
            return;
        }
        startThrowTime = Time.unscaledTime;
        objectToThrowInstance = Pool.Instance.Get(objectToThrow);
        objectToThrowInstance.transform.SetParent(anchor);
        objectToThrowInstance.transform.localPosition = Vector3.zero;
        objectToThrowInstance.transform.localRotation = Quaternion.identity;
        // Pooled throwables implementing IInitializableThrowable are re-initialized each time they
        // are taken out.
        IInitializableThrowable initializableThrowable = objectToThrowInstance.GetComponent<IInitializableThrowable>();
        if (initializableThrowable != null)
        {
            initializableThrowable.Init();
        }
    }

    void ThrowObject()
    {
        if (state != State.Throwing || objectToThrowInstance == null)
        {
            return;
        }

        Rigidbody rb = objectToThrowInstance.GetComponent<Rigidbody>();
        if (!rb)
        {
            return;
        }

        float throwSpeed = CurrentThrowSpeed;

        // Made non-kinematic so physics moves it along the parent's forward at the charged speed.
        rb.isKinematic = false;
        rb.velocity = transform.parent.forward * throwSpeed;

        // Spin has a random axis and a magnitude between minRotation and maxRotation.
        rb.angularVelocity = Random.insideUnitSphere * UnityEngine.Random.Range(minRotation, maxRotation);

        objectToThrowInstance.transform.SetParent(null);

        IThrowHandler throwHandler = rb.GetComponent<IThrowHandler>();
        if (throwHandler != null)
        {
            throwHandler.OnThrow();
        }

        // The last item is unequipped and destroyed; otherwise one item's weight is removed from
        // the inventory.
        item.Item.Count--;
        if (item.Item.Count == 0)
        {
            IconItem icon = item;
            ItemActions.EqupmentTakeOff(icon, false, false);
            ItemActions.DestroyItem(icon);
        }
        else
        {
            Inventory.Instance.RemoveWeightOf(item.Item, 1);
        }

        // Clearing the reference lets the next press create a fresh instance.
        objectToThrowInstance = null;
    }

    private void Update()
    {
        // Input is ignored during binoculars or reloading, and when there is neither a prefab nor
        // a held instance.
        if (Player.Instance.FPPlayer.Binoculars.Active)
        {
            return;
        }

        if (Player.Instance.FPPlayer.Reload.Active)
        {
            return;
        }

        if (objectToThrow == null && objectToThrowInstance == null)
        {
            return;
        }

        if(objectToThrowInstance)
        {
            // Keeps the held instance pinned to the anchor every frame.
            objectToThrowInstance.transform.localPosition = Vector3.zero;
            objectToThrowInstance.transform.localRotation = Quaternion.identity;
        }

        if (StartThrowing)
        {
            elapsedTime = 0;
            animator.SetTrigger(StartThrowHash);
            state = State.Waiting;
            // Stops a pending SetEndThrow from an earlier throw so its end animation cannot play
            // over this one.
            StopAllCoroutines();
            weaponHolderAnimator.Play(ThrowHash);
            CreateObjectToThrow();
        }

        if(state == State.Waiting)
        {
            elapsedTime = Time.unscaledTime - startThrowTime;
        }

        if (DoThrow)
        {
            StopAllCoroutines();
            // The weapon holder plays the end animation delayAfterThrow seconds after release.
            StartCoroutine(SetEndThrow());
            state = State.Throwing;
            animator.SetTrigger(ThrowHash);
        }
    }

    IEnumerator SetEndThrow()
    {
        yield return new WaitForSeconds(delayAfterThrow);
        weaponHolderAnimator.Play(ThrowEndHash);
    }
}
