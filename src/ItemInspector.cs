/*
 * Shows one item as a rotatable 3D preview with paged description text. SetVisible reads the
 * item's pickup prefab, records each mesh renderer's geometry, materials and pose relative to the
 * prefab root, and fills the text pages. While the view is visible, Update redraws those meshes
 * every frame with Graphics.DrawMesh through a camera that renders into a RenderTexture shown by a
 * RawImage. Drags from the child swipe panel rotate the model, and after a pause without input it
 * spins on its own. Hide, which also runs on the player's death, switches the view off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Localization;

public class ItemInspector : MonoBehaviour
{
    /// <summary>
    /// After autoRotationDelay real-time seconds without a drag, the model turns around the
    /// vertical axis at autoRotationSpeed degrees per second.
    /// </summary>
    [SerializeField] private float autoRotationSpeed = 5f, autoRotationDelay = 3f;
    [SerializeField] private float sensitivity = 0.2f;
    /// <summary>
    /// The model is drawn this many times its largest bounds dimension in front of the camera.
    /// </summary>
    [SerializeField] private float drawingShift = 10f;
    [SerializeField] private float weaponFov = 5f, defaultFov = 10f;
    /// <summary>
    /// When assigned, this material replaces every material of every drawn mesh.
    /// </summary>
    [SerializeField] private Material testMaterial;
    [SerializeField] private RawImage image;
    [SerializeField] private Camera cameraToRender;
    [SerializeField] private CanvasGroup textGroup;
    [SerializeField] private Button showTextButton, nextButton, previousButton;
    [SerializeField] private Transform disablable;
    [SerializeField] private Text text, itemName;

    private List<RenderInfo> infos = new List<RenderInfo>();
    private List<KeyValuePair<Mesh, Material[]>> renderers = new List<KeyValuePair<Mesh, Material[]>>();
    private BaseItem itemToShow;
    private int currentPage;
    private string[] pages;
    private bool isVisible;
    private Quaternion rotation;
    private Vector3 shift;
    private RenderTexture texture;

    /// <summary>
    /// Real time of the last drag. A value of 0 makes the delay count from application start, so a
    /// freshly shown item usually starts spinning at once.
    /// </summary>
    private float lastInputUpdate;

    private void Start()
    {
        // The render texture takes the RawImage's rect size at Start, truncated to whole pixels,
        // with a 32-bit depth buffer.
        int width = (int)image.rectTransform.rect.width;
        int height = (int)image.rectTransform.rect.height;
        texture = new RenderTexture(width, height, 32);
        image.texture = texture;
        cameraToRender.targetTexture = texture;
        image.color = Color.white;

        GetComponentInChildren<ItemInspectorSwipePanel>().OnDragEvent.AddListener(OnDrag);

        // The text toggle uses the text group's current interactable flag as the state to invert.
        showTextButton.onClick.AddListener(() => { SetTextState(!textGroup.interactable); });
        nextButton.onClick.AddListener(() => { SetPage(currentPage + 1); });
        previousButton.onClick.AddListener(() => { SetPage(currentPage - 1); });

        // This subscription is removed in OnDestroy.
        EventManager.Instance.OnPlayerDie += OnPlayerDie;

        lastInputUpdate = 0f;
    }

    private void OnPlayerDie(Player player)
    {
        Hide();
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnPlayerDie -= OnPlayerDie;
    }

    private void OnDrag(Vector3 delta)
    {
        // A horizontal drag turns the model around the up axis and a vertical drag around the
        // right axis. Both are applied before the existing rotation, which Update later puts
        // behind the camera rotation. With sensitivity 0.2, a 50-pixel horizontal drag turns the
        // model 10 degrees.
        delta *= sensitivity;
        rotation = (Quaternion.AngleAxis(-delta.x, Vector3.up) * Quaternion.AngleAxis(delta.y, Vector3.right)) * rotation;
        rotation = Quaternion.Euler(rotation.eulerAngles);
        lastInputUpdate = Time.realtimeSinceStartup;
    }

    public void SetVisible(BaseItem item)
    {
        itemToShow = item;
        itemName.text = LocalizationManager.GetLocalized(item.Name);
        disablable.gameObject.SetActive(true);
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.interactable = true;
        group.blocksRaycasts = true;
        group.alpha = 1f;
        isVisible = true;

        // The rotation is reset before the prefab parameters can override it, so an item opens at
        // identity orientation unless its prefab sets one.
        rotation = Quaternion.identity;

        infos.Clear();
        renderers.Clear();

        GameObject prefab = ObjectManager.Instance.GetPrefab(item.PickUpPath);
        Renderer[] all = prefab.GetComponentsInChildren<Renderer>();


        ItemInspectorInitialParameters parameters = prefab.GetComponent<ItemInspectorInitialParameters>();
        if (parameters != null)
        {
            rotation = parameters.InitialRotation;
            shift = parameters.Shift;
            cameraToRender.fieldOfView = parameters.FOW;
        }
        else
        {
            if (item is WeaponItem)
            {
                cameraToRender.fieldOfView = weaponFov;
            }
            else
            {
                cameraToRender.fieldOfView = defaultFov;
            }
        }

        foreach (Renderer renderer in all)
        {
            PickupAttachment attachment = renderer.GetComponent<PickupAttachment>();
            // A renderer that carries a PickupAttachment is shown only when the attachment says it
            // belongs on this particular item.
            if (attachment == null || attachment.ShouldBeActiveOnItem(item))
            {
                renderers.Add(new KeyValuePair<Mesh, Material[]>(renderer.GetComponent<MeshFilter>().sharedMesh, renderer.sharedMaterials));
                infos.Add(new RenderInfo(renderer, prefab.transform));
            }
        }
        
        // The Preview pages are copied into a new array, so the formatting below never writes back
        // into the item's own array.
        pages = item.Preview != null ? new List<string>(item.Preview).ToArray() : new string[] { item.Description };

        var providers = prefab.GetComponents<IDescriptionStringProvider>();

        try
        {
            // Each provider value fills the placeholder with its component index. For example, a
            // page "Damage {0}" with first provider value "12" becomes "Damage 12".
            string[] values = System.Array.ConvertAll(providers, x => x.Value);

            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = string.Format(pages[i], values);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error filling description " + e.Message + " " + e.StackTrace); 
        }

        // Every item opens with the text hidden, on the first page.
        SetTextState(false);
        SetPage(0);

        bool textReadingAllowed = true;
        // Text can always be read on an item the player owns and that is not in the bag. In any
        // other case, a TextReadDisallower on the prefab blocks reading.
        if (!item.IsOwnedByPlayer || item.IsInTheBag)
        {
            textReadingAllowed = prefab.GetComponent<TextReadDisallower>() == null;
        }

        showTextButton.gameObject.SetActive(pages != null && textReadingAllowed);
        
        // The navigation buttons appear only when there is more than one page.
        bool pagesButtonsShouldBeEnabled = pages != null && pages.Length > 1;
        nextButton.gameObject.SetActive(pagesButtonsShouldBeEnabled);
        previousButton.gameObject.SetActive(pagesButtonsShouldBeEnabled);

        lastInputUpdate = 0f;

        EventManager.Instance.SetCameraRenderingState(true);
        EventManager.Instance.SendPreviewStateChanged(true);
        SetState(true);
    }

    private void SetState(bool enable)
    {
        Disabler.SetState(gameObject, enable);
    }

    private void SetTextState(bool state)
    {
        textGroup.alpha = state ? 1 : 0;
        textGroup.interactable = state;
        textGroup.blocksRaycasts = state;

        if (state == false)
        {
            return;
        }

        // Read handlers are notified each time the text is shown, never when it is hidden.
        var handlers = ObjectManager.Instance.GetPrefab(itemToShow.PickUpPath).GetComponents<IReadHandler>();
        foreach (var handler in handlers)
        {
            try
            {
                handler.OnStartReading();
            }
            catch(System.Exception e)
            {
                Debug.LogError("Error invoking handler " + e.Message + " " + e.StackTrace);
            }
        }
    }

    private void SetPage(int page)
    {
        if (pages == null)
        {
            return;
        }

        // The page is clamped to the valid range. With 3 pages, a request for -1 gives page 0 and
        // a request for 5 gives page 2.
        currentPage = Mathf.Clamp(page, 0, pages.Length - 1);
        text.text = LocalizationManager.GetLocalized(pages[currentPage]);

        previousButton.interactable = currentPage != 0;
        nextButton.interactable = !(currentPage == pages.Length - 1);
    }

    public void Hide()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.interactable = false;
        group.blocksRaycasts = false;
        group.alpha = 0f;
        isVisible = false;
        disablable.gameObject.SetActive(false);

        EventManager.Instance.SetCameraRenderingState(false);
        EventManager.Instance.SendPreviewStateChanged(false);
    }

    private void Update()
    {
        if (!isVisible)
        {
            return;
        }

        // Auto-rotation works on real time, so it is not affected by the time scale.
        if (Time.realtimeSinceStartup - lastInputUpdate > autoRotationDelay)
        {
            // At speed 5 and 60 frames per second, this adds about 0.083 degrees per frame.
            rotation = (Quaternion.Euler(0, autoRotationSpeed * Time.deltaTime, 0)) * rotation;
            rotation = Quaternion.Euler(rotation.eulerAngles);
        }

        // The union starts as a zero-size box at the origin, so it always contains the prefab
        // root's origin as well as every mesh.
        Bounds bounds = new Bounds();
        for(int i = 0; i < infos.Count; i++)
        {
            RenderInfo info = infos[i];
            Bounds meshBounds = info.mesh.bounds;
            // Each mesh's local box has its extents scaled by the renderer's scale and is moved by
            // its root-relative position. The box is not rotated.
            meshBounds.extents = Vector3.Scale(meshBounds.extents, info.scale);
            meshBounds.center += info.position;
            bounds.Encapsulate(meshBounds);
        }

        Vector3 center = bounds.center;
        // The largest dimension sets the drawing distance. For example, with a largest size of 0.5
        // and drawingShift 10, the model is drawn 5 units in front of the camera.
        float scale = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z));

        Vector3 drawingPosition = cameraToRender.transform.position + cameraToRender.transform.forward * scale * drawingShift;
        // Composing the camera rotation first makes the drag and auto-rotation act relative to the
        // view.
        Quaternion initialRotation = cameraToRender.transform.rotation * rotation;

        for (int i = 0; i < infos.Count; i++)
        {
            RenderInfo info = infos[i];

            for (int j = 0; j < info.materials.Count; j++)
            {
                // The rotated bounds center is subtracted, so the model's center sits at the
                // drawing point, offset by the prefab's shift.
                Vector3 newPosition = drawingPosition - (rotation * Vector3.Scale(center, info.scale)) + shift;
                MaterialInfo materialInfo = info.materials[j];
                Matrix4x4 matrix = new Matrix4x4();
                matrix.SetTRS(newPosition + rotation * info.position, initialRotation * info.rotation, info.scale);
                // Layer 20 and the camera argument mean these meshes are drawn only for the
                // preview camera. The submesh index from MaterialInfo keeps each material on its
                // own submesh.
                Graphics.DrawMesh(info.mesh, matrix, testMaterial ? testMaterial : materialInfo.material, 20, cameraToRender, materialInfo.index);
            }
        }
    }

    /// <summary>
    /// Snapshot of one renderer: its mesh, its materials and its pose relative to the prefab root.
    /// </summary>
    private class RenderInfo
    {
        public Mesh mesh;
        public List<MaterialInfo> materials;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        public RenderInfo(Renderer renderer, Transform root)
        {
            mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
            Material[] originalMaterials = renderer.sharedMaterials;

            materials = new List<MaterialInfo>();
            for(int i = 0; i < originalMaterials.Length; i++)
            {
                materials.Add(new MaterialInfo { index = i, material = originalMaterials[i] });
            }

            // Materials are sorted by render queue so lower queues are drawn first, while each one
            // keeps its original submesh index.
            materials.Sort(
                (MaterialInfo x, MaterialInfo y) =>
                {
                    return x.material.renderQueue - y.material.renderQueue;
                }
            );

            // The position is the renderer's point in root space, scaled by the root's lossy
            // scale.
            position = Vector3.Scale(root.lossyScale, root.InverseTransformPoint(renderer.transform.position));
            // The rotation is taken relative to the root's rotation, so the root's own orientation
            // is removed.
            rotation = renderer.transform.rotation * Quaternion.Inverse(root.rotation);
            scale = renderer.transform.lossyScale;
        }
    }

    /// <summary>
    /// Pairs a material with the submesh index it belongs to.
    /// </summary>
    private class MaterialInfo
    {
        public int index; 
        public Material material;
    }
}
