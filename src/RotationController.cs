/*
 * Produces a look delta from the screen region covered by this component's RectTransform,
 * combining a dragged touch or simulated mouse, the device gyroscope and gamepad look input.
 * Update tracks one finger, or the left mouse button, that started inside the rect. It scales that
 * pointer's movement this frame to a 1920-wide reference screen and divides it by the rect size
 * times sensitivity; the combined value is exposed as Input. InputMobile's look-axis callback
 * reads that value through GetLook, which returns zero while EventManager has frozen input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A component to handle touch input
/// </summary>
public class RotationController : MonoBehaviour
{   
    [SerializeField] private float gyrosocopeScaler = 0.01f;
    private Vector2 gyroscopeValue = Vector2.zero;
    
    private Vector3 previousMousePosition = Vector3.zero;
    private bool mouseIsPressed;

    /// <summary>
    /// False when there is no UIManager, so touch handling is the default.
    /// </summary>
    public bool SimulateWithMouse => UIManager.Instance == null ? false : UIManager.Instance.SimulateTouchWithMouse;

    private bool wasDraggingThisFrame = false;

    [SerializeField] private Vector2 accelerometerFactor = Vector2.one;

    [SerializeField] private Vector2 sensitivity = Vector2.one;

    bool locked;

    private Vector2 lastDelta = Vector2.zero;

    /// <summary>
    /// A value of -1 means no finger is being tracked.
    /// </summary>
    private int fingerID = -1;

    private GamepadController gamepadController;
    private GamepadController GamepadController
    {
        get 
        {
            if(gamepadController == null)
            {
                gamepadController = Player.Instance.GetComponent<GamepadController>();
            }
            return gamepadController;
        }
    }

    /// <summary>
    /// This sum does not check locked; the lock is applied in GetLook.
    /// </summary>
    public Vector2 Input => lastDelta + gyroscopeValue + Vector2.Scale(sensitivity, GamepadController.LookInput);
    
    void UpdateTouch()
    {
        RectTransform rectTransform = transform as RectTransform;
        if (rectTransform == null)
        {
            return;
        }

        for (int i = 0; i < UnityEngine.Input.touchCount; i++)
        {
            Touch touch = UnityEngine.Input.GetTouch(i);
            // A touch is captured only if it begins inside the rect while no finger is tracked, so
            // a drag that starts outside never turns the view.
            if (fingerID == -1 && touch.phase == TouchPhase.Began && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position))
            {
                fingerID = touch.fingerId;
                break;
            }
            else if (fingerID == touch.fingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                // Releasing the tracked finger clears the stored delta so the view stops at once.
                fingerID = -1;
                lastDelta = Vector2.zero;
                break;
            }
        }
    }

    void UpdateMouse()
    {
        RectTransform rectTransform = transform as RectTransform;
        if (rectTransform == null)
        {
            return;
        }

        if (UnityEngine.Input.GetMouseButtonDown(0) && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, UnityEngine.Input.mousePosition))
        {
            previousMousePosition = UnityEngine.Input.mousePosition;
            mouseIsPressed = true;
        }
        else if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            lastDelta = Vector2.zero;
            mouseIsPressed = false;
        }
    }

    Vector2 GetTouchDelta()
    {
        if (fingerID == -1)
        {
            return Vector2.zero;
        }

        // If the tracked finger is not found this frame, the default Touch gives a zero delta.
        Touch touch = new Touch();
        for (int i = 0; i < UnityEngine.Input.touchCount; i++)
        {
            if(fingerID == UnityEngine.Input.GetTouch(i).fingerId)
            {
                touch = UnityEngine.Input.GetTouch(i);
                break;
            }
        }

        return touch.deltaPosition;
    }

    private void OnEnable()
    {
        // A new delegate is created on each subscribe. Removing an equal one in OnDisable still
        // works because C# delegates compare by target and method.
        InputMobile.LookAxisCallback += new eg_RawAxisEventHandler(this.GetLook);
        EventManager.Instance.OnFreezeInput += SetLock;
    }

    private void OnDisable()
    {
        InputMobile.LookAxisCallback -= new eg_RawAxisEventHandler(this.GetLook);
        EventManager.Instance.OnFreezeInput -= SetLock;
    }

    void SetLock(bool isLocked)
    {
        locked = isLocked;
    }


    protected float GetLook(string id)
    {
        if (locked)
        {
            return 0f;
        }
        if (id == "Mouse X" || id == "Look Horizontal")
        {
            return Input.x;
        }
        if (id == "Mouse Y" || id == "Look Vertical")
        {
            return Input.y;
        }
        return 0;
    }

    Vector2 GetMouseDelta()
    {
        if (locked)
        {
            return Vector2.zero;
        }
        if (!mouseIsPressed)
        {
            return Vector2.zero;
        }
        return UnityEngine.Input.mousePosition - previousMousePosition;
    }



    private void Update()
    {
        RectTransform rectTransform = transform as RectTransform;
        if (rectTransform == null)
        {
            return;
        }

        if(!SimulateWithMouse)
        {
            UpdateTouch();
        }
        else
        {
            UpdateMouse();
        }

        // Normalised to a 1920-pixel-wide screen: a 96-pixel drag on a 960-wide screen counts as
        // 192.
        Vector2 currentDelta = (SimulateWithMouse ? GetMouseDelta() : GetTouchDelta()) / Screen.width * 1920;      
        if(SystemInfo.supportsGyroscope)
        {
            // The first frame only enables the gyroscope, and readings are used from the next
            // frame on. Whenever this branch is not taken, gyroscopeValue keeps its last value.
            if(!UnityEngine.Input.gyro.enabled)
            {
                UnityEngine.Input.gyro.enabled = true;
            }
            else
            {
                var rate = UnityEngine.Input.gyro.rotationRate;
                // Rotation rate around y drives horizontal look (negated) and rate around x drives
                // vertical look. Each is scaled by accelerometerFactor, then by the player's
                // gyroscope sensitivity and gyrosocopeScaler.
                gyroscopeValue = new Vector2(-rate.y * accelerometerFactor.x, rate.x * accelerometerFactor.y);
                gyroscopeValue = gyroscopeValue * Singleton<Player>.Instance.GyroscopeSensivity * gyrosocopeScaler;
            }
        }

        // Dividing by the rect size makes the delta a fraction of the rect. For example, 192 over
        // a 960-wide rect with sensitivity 1 gives 0.2.
        lastDelta = Vector2.Scale(currentDelta, new Vector2(sensitivity.x / rectTransform.rect.width, sensitivity.y / rectTransform.rect.height));

        // Stored every frame, so GetMouseDelta measures movement since the previous frame rather
        // than since the press.
        previousMousePosition = UnityEngine.Input.mousePosition;
    }
}
