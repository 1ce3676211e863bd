/*
 * First-person controller run from Update each frame: it applies mouse look, then moves the body,
 * then handles clicks. Space toggles between a locked, hidden cursor for looking around and a
 * free, visible cursor. Look is applied only while the cursor is locked, and clicks reach
 * interactables only while it is free.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 10;
    [SerializeField] private float sensitivity = 2;
    [SerializeField] private Camera viewCamera;

    private bool isMouseLocked = true;
    private Vector2 viewAngle = Vector2.zero;
    private CharacterController characterController;
    /// <summary>
    /// Fetched from this GameObject on first use and cached, so Move needs a CharacterController on
    /// the same object.
    /// </summary>
    private CharacterController CharacterController
    {
        get
        {
            if (characterController == null)
            {
                characterController = GetComponent<CharacterController>();
            }
            return characterController;
        }
    }

    private void Update()
    {
        UpdateView();
        UpdateMovement();
        UpdateMouseInput();
    }

    private void UpdateView()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isMouseLocked = !isMouseLocked;
        }
        Cursor.lockState = isMouseLocked ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !isMouseLocked;
        if(!isMouseLocked)
        {
            return;
        }
        float mouseX = Input.GetAxis("Mouse X");
        float mouseY = Input.GetAxis("Mouse Y");
        viewAngle.x += mouseX * sensitivity;
        // Subtracted so the pitch angle moves opposite to vertical mouse motion; yaw keeps
        // accumulating without wrapping.
        viewAngle.y -= mouseY * sensitivity;
        // This allows to set the vertical clamping
        viewAngle.y = Mathf.Clamp(viewAngle.y, -90, 90);

        // Yaw turns the whole body around world up, while pitch goes only on the camera's local
        // right axis, so the forward and right vectors used for movement stay level.
        transform.rotation = Quaternion.AngleAxis(viewAngle.x, Vector3.up);
        viewCamera.transform.localRotation = Quaternion.identity;
        viewCamera.transform.localRotation = Quaternion.AngleAxis(viewAngle.y, Vector3.right);
    }

    private void UpdateMovement()
    {
        // Gravity is added before scaling, so it is multiplied by moveSpeed too: with speed 10,
        // gravity -9.81 and a 60 fps frame, the downward step is about 1.6 units.
        Vector3 movement = (transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal") + Physics.gravity) * moveSpeed * Time.deltaTime;
        CharacterController.Move(movement);
    }

    private void UpdateMouseInput()
    {
        if(isMouseLocked)
        {
            return;
        }
        if (!Input.GetMouseButtonDown(0))
        {
            return;
        }
        RaycastHit hit;
        if (!Physics.Raycast(CameraExtention.GetDisabledMainCamera().ScreenPointToRay(Input.mousePosition), out hit, 10))
        {
            return;
        }
        IInteractable interactable = hit.collider.GetComponentInChildren<IInteractable>();
        if(interactable == null)
        {
            return;
        }
        interactable.StartInteraction();
    }
}
