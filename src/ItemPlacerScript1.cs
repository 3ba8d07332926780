/*
 * Number keys 1 to 9 and F1 to F9 load a prefab from Resources and clone it. The clone follows the
 * mouse over hit surfaces and turns with the wheel until a click drops it. Unlike
 * ItemPlacerScript, there is no confirm menu and nothing is saved.
 */
using UnityEngine;

public class ItemPlacerScript1 : MonoBehaviour
{
    public GameObject player;

    private bool isPlacing = false;
    private Transform lastPlace = null;
    private GameObject activeItem = null;
    private float mouseWheelRotation;

    public void placeItem(GameObject obj)
    {
        /************************************
         * Instantiate the given GameObject in the world.
         * Make it the active item and start following the mouse.
         ***********************************/

        obj.layer = 9;
        // Layer 9 is set on the loaded prefab so the clone inherits it, and the name is copied to
        // drop the clone suffix.
        activeItem=Instantiate(obj);
        activeItem.name = obj.name;
        isPlacing = true;
    }
    private void rotateObjectByMouse(GameObject activeObj)
    {
        // The wheel total accumulates across frames; two notches give a 20 degree turn about the
        // item's own up axis after the surface alignment.
        mouseWheelRotation += Input.mouseScrollDelta.y;

        activeObj.transform.Rotate(Vector3.up, mouseWheelRotation * 10f);
    }

    public void sureButton()
    {
        // Only returns the clone to the default layer; nothing is recorded.
        activeItem.layer = 0;
    }
    private void moveObject()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        LayerMask placeMask = 9;

        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, placeMask))
        {
            activeItem.transform.position = hit.point;
            activeItem.transform.rotation = Quaternion.FromToRotation(Vector3.up
                , hit.normal);
        }
        // Off a surface the last wheel turn is taken back first, so the item holds its angle.
        else activeItem.transform.Rotate(Vector3.up, -mouseWheelRotation * 10f);

        rotateObjectByMouse(activeItem);

        // The click ends placement at once; the dropped clone stays in the scene and remains
        // referenced until the next key is pressed.
        if (Input.GetMouseButtonDown(0)) isPlacing = false;
    }

    void Update()
    {
        // Each key is tested on its own, so several keys pressed in one frame each spawn a clone
        // and only the last one stays active. A key pressed while placing leaves the previous
        // clone where it stands.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            placeItem(Resources.Load<GameObject>("Hard/11"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            placeItem(Resources.Load<GameObject>("Hard/22"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            placeItem(Resources.Load<GameObject>("Hard/1"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            placeItem(Resources.Load<GameObject>("Hard/2"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            placeItem(Resources.Load<GameObject>("Objects/55"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            placeItem(Resources.Load<GameObject>("Objects/66"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            placeItem(Resources.Load<GameObject>("Objects/77"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            placeItem(Resources.Load<GameObject>("Objects/88"));
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            placeItem(Resources.Load<GameObject>("Objects/99"));
        }

        if (Input.GetKeyDown(KeyCode.F1))
        {
            placeItem(Resources.Load<GameObject>("Objects/1"));
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            placeItem(Resources.Load<GameObject>("Objects/2"));
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            placeItem(Resources.Load<GameObject>("Objects/3"));
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            placeItem(Resources.Load<GameObject>("Objects/4"));
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            placeItem(Resources.Load<GameObject>("Objects/5"));
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            placeItem(Resources.Load<GameObject>("Objects/6"));
        }
        if (Input.GetKeyDown(KeyCode.F7))
        {
            placeItem(Resources.Load<GameObject>("Objects/7"));
        }
        if (Input.GetKeyDown(KeyCode.F8))
        {
            placeItem(Resources.Load<GameObject>("Objects/8"));
        }
        if (Input.GetKeyDown(KeyCode.F9))
        {
            placeItem(Resources.Load<GameObject>("Objects/9"));
        }
        // Movement runs after the key checks, so a clone spawned this frame already follows the
        // mouse.
        if (isPlacing)
        {
            moveObject();
        }
    }
}
