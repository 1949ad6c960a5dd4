/*
 * Moves and steers a first-person player on each OnUpdateGameStarted call. WASD moves along the
 * flattened facing, Shift sprints forward at double speed while endurance lasts, Space jumps
 * through the rigidbody, and the mouse yaws the body and pitches the camera. A new jump is allowed
 * only after a collision with a layer 9 object. OnWin unlocks the cursor, tweens the camera
 * sideways, down and rolled, and fades the light to zero.
 */
using BralaNia.Scripts.FSEvents.SO;
using BralaNia.Scripts.FSUtils.FSGlobalVariables;
using UnityEngine;
using DG.Tweening;

public class PlayerMovement : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;
    [SerializeField] private FSGlobalFloatSO playerMoveSpeed;
    [SerializeField] private FSGlobalFloatSO playerRotateSpeed;

    [SerializeField] private Camera playerCamera;
    [SerializeField] private int enduranceMax = 100;
    /// <summary>
    /// This starts at 100 regardless of what enduranceMax is set to.
    /// </summary>
    private int currentEndurance = 100;
    [SerializeField] private Light light;
    private float cameraRotation = 0;
    private bool isRunning;
    [SerializeField] private Rigidbody playerRigidBody;
    private bool isJumping = false;
    public FSVoidEventSO temp;

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == 9)
        {
            isJumping = false;
        }
    }

    private void Awake()
    {
        myTransform = transform;
    }

    public void OnUpdateGameStarted()
    {
        // Zeroing y keeps the motion horizontal. The vectors are not renormalized afterward.
        Vector3 forward = myTransform.forward;
        forward.y = 0;
        Vector3 right = myTransform.right;
        right.y = 0;

        if (Input.GetKey(KeyCode.W))
        {
            myTransform.position += forward * (playerMoveSpeed.value * Time.deltaTime * (isRunning ? 2 : 1));
        }
        if (Input.GetKey(KeyCode.S))
        {
            isRunning = false;
            myTransform.position -= forward * (playerMoveSpeed.value * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.A))
        {
            myTransform.position -= right * (playerMoveSpeed.value * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {
            myTransform.position += right * (playerMoveSpeed.value * Time.deltaTime);
        }

        if (currentEndurance > 0 && Input.GetKeyDown(KeyCode.LeftShift))
        {
            isRunning = true;
        }
        // Sprinting ends when endurance runs out or W is released, and pressing S also ends it.
        if (currentEndurance == 0 || Input.GetKeyUp(KeyCode.W))
        {
            isRunning = false;
        }
        if (!isJumping && Input.GetKeyDown(KeyCode.Space)) {
            playerRigidBody.AddForce(Vector3.up * 200f);
            isJumping = true;
        }

        RotateCamera();

        // Endurance drains by 1 per call while running and refills by 1 per call up to
        // enduranceMax, so a full 100 lasts 100 calls of sprinting.
        if (!isRunning) {
            currentEndurance += currentEndurance >= enduranceMax ? 0 : 1;
        } else {
            currentEndurance--;
        }
    }

    private void RotateCamera()
    {
        float mouseX = Input.GetAxis("Mouse X") * playerRotateSpeed.value * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * playerRotateSpeed.value * 0.5f * Time.deltaTime;

        cameraRotation -= mouseY;
        // Pitch is accumulated separately and clamped to ±90° so the view cannot flip over, and
        // the camera keeps its current z roll.
        cameraRotation = Mathf.Clamp(cameraRotation, -90f, 90f);
        playerCamera.transform.localRotation = Quaternion.Euler(cameraRotation, 0f, playerCamera.transform.localEulerAngles.z);
        myTransform.Rotate(0, mouseX, 0);
    }

    public void OnWin() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        playerCamera.transform.DOLocalMoveX(0.5f, 1.5f).SetRelative().SetEase(Ease.Linear);
        playerCamera.transform.DOLocalMoveY(-0.5f, 1.5f).SetRelative().SetEase(Ease.Linear);
        playerCamera.transform.DOLocalRotate(Vector3.forward * -90f, 1.5f).SetRelative().SetEase(Ease.Linear);
        light.DOIntensity(0f, 1.5f).SetEase(Ease.Linear);
    }
}
