/*
 * Escape shows and hides the escape menu. Questions switches this script off while the won menu
 * shows and on again once a reward is picked.
 */
using UnityEngine;

public class EscMenuScript : MonoBehaviour
{
    public GameObject escMenu;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            escMenu.SetActive(!escMenu.activeSelf);
        }
    }
}
