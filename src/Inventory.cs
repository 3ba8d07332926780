/*
 * Saves the shared state of NewBehaviourScript1 into one file under Application.persistentDataPath
 * and loads it back; Load leaves the state as it is while there is no save.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Inventory
{
    [System.Serializable]
    public class objectToSave
    {
        public string name;
        public float x, y, z, x1, y1, z1, w1;

        public objectToSave(string name, float x, float y, float z, float x1, float y1, float z1, float w1)
        {
            this.name = name;
            this.x = x;
            this.y = y;
            this.z = z;
            this.x1 = x1;
            this.y1 = y1;
            this.z1 = z1;
            this.w1 = w1;
        }
    }

    /// <summary>
    /// It mirrors the six static fields of NewBehaviourScript1, which Save and Load copy one to
    /// one.
    /// </summary>
    [System.Serializable]
    class SaveData
    {
        public bool firstEntered;
        public List<int> level;
        public List<objectToSave> items;
        public int lastRoom;
        public int birdNO;
        public List<objectToSave> finalItems;
    }

    static string path
    {
        // The path is read on each use, so the save goes wherever persistentDataPath points at
        // that moment.
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    public static void Save()
    {
        SaveData data = new SaveData();
        data.firstEntered = NewBehaviourScript1.firstEntered;
        data.level = NewBehaviourScript1.level;
        data.items = NewBehaviourScript1.items;
        data.lastRoom = NewBehaviourScript1.lastRoom;
        data.birdNO = NewBehaviourScript1.birdNO;
        data.finalItems = NewBehaviourScript1.finalItems;
        // Each call rewrites the whole file, so there is a single save.
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static void Load()
    {
        // Without a save file, every static value keeps what it had.
        if (!File.Exists(path))
        {
            return;
        }
        SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
        NewBehaviourScript1.firstEntered = data.firstEntered;
        // The lists here and below are replaced by new ones read from the file, so code still
        // holding the old list objects won't see the loaded entries.
        NewBehaviourScript1.level = data.level;
        NewBehaviourScript1.items = data.items;
        NewBehaviourScript1.lastRoom = data.lastRoom;
        NewBehaviourScript1.birdNO = data.birdNO;
        NewBehaviourScript1.finalItems = data.finalItems;
    }
}
