/*
 * Static game state shared across scenes and scripts; menuScript's restartGame resets it, and
 * Inventory.Save is called after changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class NewBehaviourScript1
{
    public static bool firstEntered = false;

    public static List<int> level = new List<int>();
    public static List<Inventory.objectToSave> items = new List<Inventory.objectToSave>();
    public static int lastRoom;
    public static int birdNO = 0;
    public static List<Inventory.objectToSave> finalItems = new List<Inventory.objectToSave>();
}
