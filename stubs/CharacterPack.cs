/*
 * Stand-ins for the two classes of the outside character pack that Questions names; the scripts use
 * only their enabled flag.
 */
using UnityEngine;

public class SimpleCharacterControl : MonoBehaviour
{
}

public class CameraLogic : MonoBehaviour
{
}
