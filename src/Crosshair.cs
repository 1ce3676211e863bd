/*
 * Drives a UI crosshair image: every frame it sphere-casts from the first-person camera and tints
 * the image with the colour of whichever configured layer it hits. It also reports whether an
 * enemy is in weapon range. EventManager events feed in the rest: a weapon-specific sprite and
 * size (UpdateView), the level reload end (OnReloadEnd), and an interaction object whose sprite
 * temporarily replaces the crosshair (SetSprite). The STATE field, lastSetup and selectedLayer are
 * shared by these paths. While an item is shown, the sphere cast is skipped and weapon setups are
 * only stored, so they can be applied when the item goes away. Awake must run before the events
 * arrive, because it captures the default sprite, colour and size and builds the layer mask.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Runs this component's Unity messages after those of scripts with a lower execution order.
/// </summary>
[DefaultExecutionOrder(int.MaxValue)]
[RequireComponent(typeof(Image))]
public class Crosshair : MonoBehaviour
{
    /// <summary>
    /// Lazily finds the first Crosshair in the scene if Awake has not yet stored one.
    /// </summary>
    public static Crosshair CurrentCrosshair 
    { 
        get 
        { 
            if (crosshair == null)
            { 
                crosshair = FindObjectOfType<Crosshair>(); 
            }
            return crosshair; 
        } 
    }
    static Crosshair crosshair;

    /// <summary>
    /// Inspector entry that ties a layer name to a tint colour and an enemy flag.
    /// </summary>
    [Serializable]
    private class LayerSetup
    {
        [SerializeField]
        private string layerName;

        [SerializeField]
        private Color layerColor = Color.black;

        [SerializeField]
        private bool isEnemy;

        public bool IsEnemy => isEnemy;

        /// <summary>
        /// Resolves the layer name once and caches the index. NameToLayer returns -1 for an unknown
        /// name, so the cache stays -1 and the lookup repeats on every access.
        /// </summary>
        public int Layer
        { 
            get 
            { 
                if (layer >= 0)
                {
                    return layer;
                }
                else
                { 
                    layer = LayerMask.NameToLayer(layerName);
                    return layer;
                }
                 
            } 
        }
        private int layer = -1;

        public string LayerName => layerName;

        public void Setup(Image image)
        {
            image.color = layerColor;
        }
    }
    /// <summary>
    /// The names here also build the sphere-cast mask, so every layer the cast can hit has a
    /// matching entry.
    /// </summary>
    [SerializeField]
    private LayerSetup[] layerView;

    [SerializeField]
    private Vector2 itemImageSize = new Vector2(30, 30);

    private UnityEngine.UI.Image m_image;
    /// <summary>
    /// Bit mask from LayerMask.GetMask over all layerView names, which limits the sphere cast to
    /// those layers.
    /// </summary>
    private int mask;
    /// <summary>
    /// Layer index whose colour is currently applied, or -1 when none is applied. Resetting it to
    /// -1 makes the next hit reapply a colour.
    /// </summary>
    private int selectedLayer;

    private STATE state;

    private enum STATE
    { 
        None = 0,
        ItemSelected = 1,
    }

    private Color defaultColor;
    private Sprite defaultSprite;
    private Vector2 defaultRectSize;

    private CrosshairSetup lastSetup;
    private bool aimingEnemy;
    /// <summary>
    /// Reads as false whenever input is frozen, whatever was last computed.
    /// </summary>
    public bool AimingEnemy
    {
        get
        {
            return !EventManager.Instance.IsInputFreezed && aimingEnemy;
        }
    }

    /// <summary>
    /// Shared 1x1 fully transparent sprite, used when a crosshair setup supplies no sprite. Being
    /// static, it is built only once for all instances.
    /// </summary>
    static Sprite alpha;
    private void Awake()
    {
        crosshair = this;

        if (alpha == null)
        {
            var texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, new Color(0,0,0,0));
            texture.Apply();
            alpha = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.one * 0.5f);
        }

        m_image = GetComponent<UnityEngine.UI.Image>();

        // These captured values are what SetDefault restores later.
        defaultRectSize = m_image.rectTransform.sizeDelta;
        defaultSprite = m_image.sprite;
        defaultColor = m_image.color;

        if (!m_image.enabled)
        {
            m_image.enabled = true;
        }


        CreateMask();
        selectedLayer = -1;
    }

    private void CreateMask()
    {
        var layers = new string[layerView.Length];
        for (int i = 0; i < layerView.Length; i++)
        {
            layers[i] = layerView[i].LayerName;
        }

        mask = LayerMask.GetMask(layers);
    }

    /// <summary>
    /// Reapplies the current weapon's crosshair view. With no weapon, it passes null, which
    /// restores the defaults.
    /// </summary>
    private void OnReloadEnd()
    {
        UpdateView(Player.Instance.UsedWeapon != null ? Player.Instance.UsedWeapon.CrosshairView : null);
    }

    /// <summary>
    /// The crosshair is hidden while either zoom or binoculars is active.
    /// </summary>
    private bool ShouldBeVisible
    {
        get
        {
            var fPPlayerEventHandler = Player.Instance.FPPlayer;
            return (!fPPlayerEventHandler.Zoom.Active &&
                    !fPPlayerEventHandler.Binoculars.Active);
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.OnUpdateCrosshair += UpdateView;
        EventManager.Instance.OnLevelReloadEnd += OnReloadEnd;
        EventManager.Instance.OnGetInteractionObject += SetSprite;
    }

    private void OnDisable()
    {
        EventManager.Instance.OnUpdateCrosshair -= UpdateView;
        EventManager.Instance.OnLevelReloadEnd -= OnReloadEnd;
        EventManager.Instance.OnGetInteractionObject -= SetSprite;
    }


    private void LateUpdate()
    {
        // Visibility is re-applied every frame through the renderer alpha, so it hides the image
        // while zoom or binoculars are active and leaves the enabled flag set by UpdateView,
        // SetSprite and SetImageEnabled untouched.
        m_image.canvasRenderer.SetAlpha(ShouldBeVisible ? 1f : 0f);

        // With input frozen or an item sprite showing, the tint and aimingEnemy keep their last
        // values.
        if(EventManager.Instance.IsInputFreezed)
        {
            return;
        }

        if (state == STATE.ItemSelected)
        {
            return;
        }
        
        var cam = Player.Instance.FPCamera.Camera;

        // Casts a sphere of radius 0.2 along the camera's forward direction, up to
        // Config.crosshairViewDistance, against the layer mask only.
        if (Physics.SphereCast(cam.transform.position, 0.2f, cam.transform.TransformDirection(Vector3.forward), out var hit, Config.crosshairViewDistance, mask))
        {
            var layer = hit.collider.gameObject.layer;

            if (layer != selectedLayer)
            {
                for (int i = 0; i < layerView.Length; i++)
                {
                    if (layerView[i].Layer == layer)
                    {
                        layerView[i].Setup(m_image);
                        selectedLayer = layerView[i].Layer;

                        // Enemy aiming also needs a weapon whose range covers the hit: for
                        // example, a hit at 12 units with EffectiveDistance 10 gives false.
                        aimingEnemy = layerView[i].IsEnemy
                            && Player.Instance.UsedWeapon != null
                            && Player.Instance.UsedWeapon.EffectiveDistance >= hit.distance;
                        return;
                    }
                }
            }
        }
        else
        {
            // On a miss, the default colour is restored only if a layer colour was applied.
            if (selectedLayer >= 0)
            {
                m_image.color = defaultColor;
                selectedLayer = -1;
            }

            aimingEnemy = false;
        }
    }

    /// <summary>
    /// In item mode, the setup is only remembered, so SetSprite can apply it once the item goes
    /// away. A setup without a sprite shows the transparent sprite and disables the image.
    /// </summary>
    private void UpdateView(CrosshairSetup setup)
    {
        if (setup != null)
        {
            if (state == STATE.None)
            {
                m_image.sprite = setup.Sprite == null ? alpha : setup.Sprite;
                m_image.rectTransform.sizeDelta = setup.Size;

                if (setup.Sprite != null)
                {
                    if (!m_image.enabled)
                    {
                        m_image.enabled = true;
                    }
                }
                else
                {
                    if (m_image.enabled)
                    {
                        m_image.enabled = false;
                    }
                }

                lastSetup = setup;
            }
            else
            {
                lastSetup = setup;
            }
        }
        else
        {
            if (state == STATE.None)
            {
                SetDefault();
            }
        }

        // Forces the next sphere-cast hit to reapply its layer colour over whatever this call
        // changed.
        selectedLayer = -1;
    }


    /// <summary>
    /// Re-enabling rebuilds the view from lastSetup, or from the defaults when there is none. It
    /// acts only when the image is currently disabled.
    /// </summary>
    public void SetImageEnabled(bool enable)
    {
        if (enable)
        {
            if (!m_image.enabled)
            {
                if (lastSetup != null)
                {
                    UpdateView(lastSetup);
                }
                else
                {
                    SetDefault();
                }
            }
        }
        else
        {
            if (m_image.enabled)
            {
                m_image.enabled = false;
            }
        }
    }

    /// <summary>
    /// An object with a sprite switches to item mode, showing that sprite in white at
    /// itemImageSize. Anything else leaves item mode and restores the last weapon setup, or the
    /// defaults if none is stored.
    /// </summary>
    private void SetSprite(InteractionObject interactionObject)
    {
        if (interactionObject != null && interactionObject.GetSprite != null)
        {
            state = STATE.ItemSelected;

            if (!m_image.enabled)
            {
                m_image.enabled = true;
            }

            m_image.sprite = interactionObject.GetSprite;
            m_image.color = Color.white;
            m_image.rectTransform.sizeDelta = itemImageSize;
            selectedLayer = -1;
        }
        else
        {
            state = STATE.None;
            UpdateView(lastSetup);
        }
    }

    private void SetDefault()
    {
        m_image.color = defaultColor;
        m_image.sprite = defaultSprite;
        m_image.rectTransform.sizeDelta = defaultRectSize;

        if (!m_image.enabled)
        {
            m_image.enabled = true;
        }

        // Clearing lastSetup means later re-enables and item exits fall back to these defaults.
        lastSetup = null;
    }
}
