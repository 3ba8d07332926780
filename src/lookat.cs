/*
 * Turns this object every frame to face the main camera.
 */
using UnityEngine;

public class lookat : MonoBehaviour
{
    private Vector3 lookPoint;
    void Update()
    {
        lookPoint = Camera.main.transform.position;
        this.transform.LookAt(lookPoint);
    }
}
