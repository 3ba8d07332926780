/*
 * Moves the character controller every physics step, with input steering it only while grounded.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    /************************************
     * A movement of character using W,A,S,D,Space
     ***********************************/
    private float distToGround;
    public float range = 3;


    public float speed = 7.5f;
    public float jumpHeight = 20f;
    public float gravity = 8.9f;

    private Vector3 moveDirection = Vector3.zero;


    void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.Escape))
            Application.Quit();


        CharacterController controller = GetComponent<CharacterController>();
        // Input is read only on the ground, so the character keeps its horizontal velocity while
        // in the air.
        if (controller.isGrounded)
        {
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;

            if (Input.GetButton("Jump"))
                moveDirection.y = jumpHeight;

        }
        // Gravity is subtracted every step, even when grounded; at 8.9 with a 0.02 step, y drops
        // by 0.178 per step.
        moveDirection.y -= gravity * Time.deltaTime;

        controller.Move(moveDirection * Time.deltaTime);
    }

}
