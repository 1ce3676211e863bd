/*
 * Drives the player's token on the global map: clicks set a NavMeshAgent destination, and
 * travelled distance triggers random encounter prompts. Position and rotation are saved and
 * restored through PlayerSaveManager. EncounterHolder trigger volumes it enters are kept in a list
 * sorted by hierarchy depth, and the deepest one supplies the encounter scene. Accepting a prompt
 * hands a Transfer to ApplicationManager, while scene-change events warp the agent to the NavMesh
 * point nearest the incoming Transfer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class GlobalMapCharacter : MonoBehaviour
{
    [SerializeField]
    private LayerMask mask;

    [HeaderAttribute("Movement:")]
    [SerializeField]
    private float speedFactor = 4f;

	[SerializeField]
	private float encounterDistance = 5f;
	[Range(0f, 1f), SerializeField]
	private float encounterChance = 0.1f;

	[HeaderAttribute("Encounters:")]
    [SerializeField]
    private Localization.LocalizedStringBundle encounterText;
    [SerializeField]
    private GameObject encounterCanvas;
    private GameObject instantiatedEncounterCanvas;

	private List<EncounterHolder> holders = new List<EncounterHolder>();

	/// <summary>
	/// Distance walked since the last encounter roll; Update resets it each time it reaches
	/// encounterDistance.
	/// </summary>
	private float distanceWithoutEncounter;

    /// <summary>
    /// Save key shared by SaveGame and LoadSavedPosition.
    /// </summary>
    private static readonly string key = "Globalmap character info";

    private static readonly int MovementSpeedHash = Animator.StringToHash("Movement speed");

    private Light[] lights;
    private Animator animator;

    private bool isLocked;
    
    private NavMeshAgent agent;

	private AudioSource footstepSource;

    private TimeCounter counter;

    private bool isReadyToTransfer;
    public bool IsReadyToTransfer
    {
        get
        {
            return isReadyToTransfer;
        }
    }

    /// <summary>
    /// Snapshot of the transform, written to and read from the save under key.
    /// </summary>
    [System.Serializable]
    public class CharacterInfo
    {
        [JsonProperty]
        public Vector3 position;
        [JsonProperty]
        public Quaternion rotation;

        public CharacterInfo() { }

        public CharacterInfo(GlobalMapCharacter character)
        {
            position = character.transform.position;
            rotation = character.transform.rotation;
        }
    }

    private static GlobalMapCharacter character;

    /// <summary>
    /// Found lazily and cached in a static field; the search repeats while the cached reference is
    /// null or destroyed.
    /// </summary>
    public static GlobalMapCharacter Instance
    {
		get
        {
            if (character == null)
            {
                character = FindObjectOfType<GlobalMapCharacter>();
            }
			return character;
        }
    }

	private void Awake()
    {
        lights = GetComponentsInChildren<Light>();
        animator = GetComponentInChildren<Animator>();
        counter = FindObjectOfType<TimeCounter>();

        EventManager.Instance.OnSaveGame += SaveGame;
        LoadSavedPosition();

        isReadyToTransfer = true;
    }
	private void OnDestroy()
	{
        EventManager.Instance.OnSaveGame -= SaveGame;
	}

	private void SaveGame()
    {
        PlayerSaveManager.AddSave(key, new CharacterInfo(this));
    }

    public void LoadSavedPosition()
    {
        if (!PlayerSaveManager.HasKey(key))
        {
            return;
        }

        var saveInfo = PlayerSaveManager.LoadSave<CharacterInfo>(key);

        // Uses GetComponent because the agent field is only assigned in OnEnable, which runs after
        // Awake calls this; Warp moves the agent itself so agent and transform agree on the new
        // spot.
        GetComponent<NavMeshAgent>().Warp(saveInfo.position);
        transform.rotation = saveInfo.rotation;
    }

    /// <summary>
    /// Stops the agent and blocks click-to-move until RestoreMovement is called; animation and
    /// light updates keep running.
    /// </summary>
    public void OnEnterEntryPoint()
    {
        agent.isStopped = true;
        isLocked = true;
    }
    public void RestoreMovement()
    {
        agent.isStopped = false;
        isLocked = false;
    }

	private void OnEnable()
    {
        agent = GetComponent<NavMeshAgent>();
        EventManager.Instance.OnSceneChanged += OnSceneChanged;
    }
    private void OnDisable()
    {
        EventManager.Instance.OnSceneChanged -= OnSceneChanged;
    }

    private void OnSceneChanged(Transfer point)
    {
        // SamplePosition with an unlimited radius snaps the transfer position to the nearest
        // NavMesh point, and the player object is moved there too. Nothing happens without a
        // Player instance or a NavMesh hit.
        if (Singleton<Player>.Instance && NavMesh.SamplePosition(point.Position, out NavMeshHit hitInfo, float.MaxValue, NavMesh.AllAreas))
        {
            agent.Warp(hitInfo.position);
            transform.rotation = point.Rotation;
            Singleton<Player>.Instance.transform.position = hitInfo.position;
        }
    }

	private void Update()
    {
		// Distance is integrated from the agent's actual speed, so a stopped agent adds nothing.
		distanceWithoutEncounter += agent.velocity.magnitude * Time.deltaTime;

		// No roll happens while a prompt is open. The counter is reset before the roll, so a
		// failed roll or an encounter suppressed below still uses up a full encounterDistance.
		if (instantiatedEncounterCanvas == null && distanceWithoutEncounter >= encounterDistance)
		{
			distanceWithoutEncounter = 0f;

			float random = UnityEngine.Random.value;
			// With encounterChance 0.1, roughly one roll in ten succeeds.
			if (random <= encounterChance) // encounter!
			{
				if (Singleton<UIManager>.Instance.ShopActive || Inventory.Instance.isActive)
				{
					return;
				}

                if (holders.Count == 0)
                {
                    return;
                }
				// Holders are sorted by Layer ascending, so the last one is the most deeply nested
				// volume the character is inside.
				EncounterHolder currentHolder = holders[holders.Count - 1];
                if (currentHolder == null)
                {
                    return;
                }

				var randomEnc = currentHolder.Random;
                if (randomEnc == null)
                {
                    return;
                }

                instantiatedEncounterCanvas = Instantiate(encounterCanvas);

				var modal = instantiatedEncounterCanvas.GetComponent<Link.ModalWindow>();
                
                modal.TextField.text = encounterText;

                // The agent stays stopped until the player declines; accepting leaves it stopped
                // while the encounter loads.
                agent.isStopped = true;
                modal.YesButton.onClick.AddListener(() =>
                {
                    Destroy(instantiatedEncounterCanvas);
                    instantiatedEncounterCanvas = null;
                    // The player object is moved to the map position before the encounter scene is
                    // loaded with this position and rotation.
                    Singleton<Player>.Instance.transform.position = transform.position;
                    Singleton<ApplicationManager>.Instance.LoadEncounter(new Transfer(randomEnc.Scene, transform.position, transform.rotation));
                });
                modal.NoButton.onClick.AddListener(() =>
                {
                    agent.isStopped = false;
                    Destroy(instantiatedEncounterCanvas);
                    instantiatedEncounterCanvas = null;
                });
            }
		}

        // Animator speed is actual speed over the agent's top speed, times speedFactor; moving at
        // 2 with agent.speed 4 and speedFactor 4 gives 2.
        animator.SetFloat(MovementSpeedHash, agent.velocity.magnitude / agent.speed * speedFactor);

        // Lights on this object and its children are on only at night, as reported by TimeCounter.
        bool isNight = counter.IsNight;
        for(int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = isNight;
        }

        // Checked after animation and lights, so a locked character still animates and follows day
        // and night.
        if (isLocked)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A click that hits any UI element under the cursor is ignored, so pressing buttons
            // does not also move the character.
            PointerEventData pointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            pointerEventData.position = Input.mousePosition;
            
            List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>(); 

            UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointerEventData, results);

            if (results.Count > 0)
            {
                return;
            }

            Camera camera = GlobalMapCamera.Instance.Camera;
            // The target texture is cleared for the ray and restored right after, so
            // ScreenPointToRay works in screen pixels rather than in the texture's size.
            RenderTexture currentTexture = camera.targetTexture;
            camera.targetTexture = null;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			camera.targetTexture = currentTexture;

            // Only colliders in mask are hit and triggers are ignored; a miss leaves the
            // destination unchanged.
            if (!Physics.Raycast(ray, out RaycastHit hit, float.MaxValue, mask.value, QueryTriggerInteraction.Ignore))
            {
                return;
            }

            agent.destination = hit.point;
        }
	}

	private void OnTriggerEnter(Collider other)
	{
        var holder = other.GetComponent<EncounterHolder>();
		if (holder == null)
        {
            return;
        }
        if (!holders.Contains(holder))
        {
            holders.Add(holder);
        }

		// Sorting by Layer puts deeper holders last; with one holder at depth 1 and another at
		// depth 3, the depth 3 holder is used for encounters.
		holders.Sort((x, y) =>
        {
			return x.Layer - y.Layer;
		});
	}

    private void OnTriggerExit(Collider other)
    {
		var holder = other.GetComponent<EncounterHolder>();
		if (holder == null)
		{
			return;
		}
        // Removing a holder that was never added changes nothing.
        holders.Remove(holder);
    }
}
