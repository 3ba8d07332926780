/*
 * Button handlers for quitting, toggling the help panel and restarting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class menuScript : MonoBehaviour
{
    public GameObject helpMenu;
    public void exitGame()
    {
        Application.Quit();
    }

    public void showHelp()
    {
        helpMenu.SetActive(!helpMenu.activeSelf);
    }

    public void restartGame()
    {
        // Restart sets every shared field back to its starting value and saves, but loads no scene
        // itself.
        NewBehaviourScript1.items = new List<Inventory.objectToSave>();
        NewBehaviourScript1.level = new List<int>();
        NewBehaviourScript1.firstEntered = false;
        NewBehaviourScript1.lastRoom = 1;
        NewBehaviourScript1.birdNO = 0;
        NewBehaviourScript1.finalItems = new List<Inventory.objectToSave>();
        Inventory.Save();

    }
}
