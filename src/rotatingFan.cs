using UnityEngine;

public class rotatingFan : MonoBehaviour
{
    public Transform point;
    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(point.position, Vector3.up, 8f);
    }
}
