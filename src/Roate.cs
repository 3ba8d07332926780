/*
 * Smooths raw mouse input, pitches this object around its local right axis within -clampAngle1 to
 * clampAngle2 degrees, and yaws its parent around the parent's up axis; Start locks the cursor.
 */
using UnityEngine;

public class Roate : MonoBehaviour
{
    Vector2 mouseLook;
    Vector2 SmoothV;

    public float clampAngle1 = 15;
    public float clampAngle2 = 30;
    [Range(0.5f, 2.5f)]
    public float inputSensitivity = 1.5f;
    public float smooth = 2.0f;

    GameObject character;



    // Use this for initialization
    void Start()
    {
        character = transform.parent.gameObject;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {

        var mouseInput = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

        mouseInput = mouseInput * inputSensitivity * smooth;

        // Lerping by 1/smooth closes part of the gap each frame (half with smooth 2), so steady
        // input settles at raw × inputSensitivity × smooth.
        SmoothV.x = Mathf.Lerp(SmoothV.x, mouseInput.x, 1f / smooth);
        SmoothV.y = Mathf.Lerp(SmoothV.y, mouseInput.y, 1f / smooth);
        mouseLook += SmoothV;

        mouseLook.y = Mathf.Clamp(mouseLook.y, -clampAngle1, clampAngle2);

        transform.localRotation = Quaternion.AngleAxis(-mouseLook.y, Vector3.right);
        character.transform.localRotation = Quaternion.AngleAxis(mouseLook.x, character.transform.up);
    }
}
