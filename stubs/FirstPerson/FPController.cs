// Stand-in for the first-person package's character controller: it moves the player along the
// direction that input sets (plain motion, no physics beyond a CharacterController's Move), serves
// the velocity, stops on the Stop message and keeps its states ("Freeze", "Stuck", "Zoom"...).
using UnityEngine;

public class FPController : FPComponent
{
    [SerializeField]
    float speed = 4f;

    CharacterController characterController;
    Terrain terrain;

    /// <summary>The wished direction of motion, set by the input (length up to 1).</summary>
    public Vector3 MoveDirection { get; set; }

    public Vector3 Velocity { get; private set; }

    public bool Grounded { get; private set; } = true;

    /// <summary>The terrain of the scene, if there is one.</summary>
    public Terrain Terrain
    {
        get
        {
            if (terrain == null)
                terrain = FindObjectOfType<Terrain>();
            return terrain;
        }
    }

    void Awake()
    {
        characterController = GetComponent<CharacterController>();
        FPPlayerEventHandler handler = EventHandler;
        if (handler != null)
        {
            handler.Stop.Callbacks += Stop;
            handler.Velocity.Get = () => Velocity;
        }
    }

    void Update()
    {
        // Frozen, stuck or dead, the player does not walk.
        Vector3 motion = StateEnabled("Freeze") || StateEnabled("Stuck") || StateEnabled("Dead") ? Vector3.zero : MoveDirection * speed;
        if (characterController != null)
        {
            characterController.Move(motion * Time.deltaTime);
            Velocity = characterController.velocity;
            Grounded = characterController.isGrounded;
        }
        else
        {
            transform.position += motion * Time.deltaTime;
            Velocity = motion;
        }
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void Stop()
    {
        MoveDirection = Vector3.zero;
        Velocity = Vector3.zero;
    }
}
