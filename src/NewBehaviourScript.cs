/*
 * Opens a pair of gates: clicking a collider tagged "Quest" starts Gate1 sliding down and Gate2
 * up, slowing as they go.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    /************************************
     * MovementScript
     * Purpose: moves the gates up and down
     *
     * Explanation:
     * function Start() - sets the position of the gate
     *
     * function Update() - makes the gates move
     ***********************************/
    public GameObject Gate1;
    public GameObject Gate2;
    Vector3 gate1Start;

    float movedDist;
    bool move = false;
    float dist = 5;


    void Start()
    {
        Debug.Log(this.gameObject.name);

        gate1Start = Gate1.transform.position;

    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // movedDist is 0 only before the first moving frame, so later clicks cannot restart
            // the gates.
            if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Quest" && movedDist == 0)
            {
                move = true;
                Debug.Log("Moving!");
            }
        }

        if (move)
        {
            movedDist = Vector3.Distance(gate1Start, Gate1.transform.position);
            // Speed is (5 minus the distance moved) / 8 units per second, 0.625 at the start and
            // 0.125 after 4 units, so the gates ease toward 5 units.
            Gate1.transform.Translate(Vector3.down * Time.deltaTime * (dist - movedDist) / 8);
            Gate2.transform.Translate(Vector3.up * Time.deltaTime * (dist - movedDist) / 8);
        }
    }
}
