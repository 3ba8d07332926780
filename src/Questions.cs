/*
 * Runs a three-room quiz. On start it restores saved progress and picks one unsolved question
 * group from a difficulty tier, chosen by how many levels are already solved. It then deals each
 * room's question sprite and three shuffled answers onto scene objects. Each mouse click raycasts
 * for an answer label: a right answer in rooms 1 and 2 swings the next door open and advances
 * currentRoom, a right answer in room 3 records the level as solved and shows the reward menu, and
 * a wrong one saves the room for a retry and shows the lose menu. Progress lives in static
 * NewBehaviourScript1 fields that Inventory.Load and Inventory.Save read and write, and trigger
 * contacts decide which room screens stay visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Questions : MonoBehaviour
{
    /// <summary>
    /// Each tier's arrays hold three blocks of three: indices i, i+3 and i+6 are rooms 1, 2 and 3
    /// of question group i, and wrong answers sit at twice the question index and the slot after
    /// it, so a tier needs 9 sprites, 9 answers and 18 wrong answers.
    /// </summary>
    public Sprite[] basicQuestions;
    public Sprite[] mediumQuestions;
    public Sprite[] hardQuestions;
    public string[] basicAnswers;
    public string[] basicWrongAnswers;
    public string[] mediumAnswers;
    public string[] mediumWrongAnswers;
    public string[] hardAnswers;
    public string[] hardWrongAnswers;
    public GameObject wonMenu;
    public Image wonImage1;
    public Image wonImage11;
    public GameObject chest;
    public GameObject gift;
    public GameObject Player;
    public GameObject timer;
    public GameObject escMenu;
    public GameObject loseMenu;

    /// <summary>
    /// 1, 2 or 3 for the tier in use; 0 when nine or more levels are solved and no quiz is shown.
    /// </summary>
    int questionSet;
    /// <summary>
    /// Room of the last wrong answer, copied from and saved back to NewBehaviourScript1.lastRoom so
    /// the next run resumes there.
    /// </summary>
    int lostRoom = 1;
    int currentRoom = 1;

    GameObject[] objects;

    public AudioSource doorOpenSound;


    public GameObject s1,s2,s3,d1,d2;
    public SpriteRenderer Q1, Q2, Q3;
    public TextMesh A1, B1, C1, A2, B2, C2, A3, B3, C3;

    public string currentAnswer;
    /// <summary>
    /// Static, so the list is shared by every Questions instance and is not cleared when this
    /// component is destroyed.
    /// </summary>
    public static List<Collider> enteringColliders = new List<Collider>();


    public GameObject[] objToDisable;

    public string ANSWER1;
    public string ANSWER2;
    public string ANSWER3;
    /// <summary>
    /// One more than the chosen question-group index; Win stores LEVEL-1 as solved and the reward
    /// prefabs are named after LEVEL. Stays 0 when no tier is chosen.
    /// </summary>
    int LEVEL;

    /// <summary>
    /// Linear search by name; logs an error and returns null when nothing matches, and callers use
    /// the result directly.
    /// </summary>
    GameObject findObj(GameObject [] list, string name)
    {
        foreach(GameObject _obj in list)
        {
            if(_obj.name == name)
            {
                return _obj;
            }
        }
        Debug.LogError(name + " not found!");
        return null;
    }

    public void ResetButton()
    {
    }
    /// <summary>
    /// Each saved item is instantiated from the same-named prefab under Resources/Objects, placed
    /// with its stored position and raw quaternion components, and moved with all children to layer
    /// 0. The objects array loaded here is also what Win and both win buttons search for rewards.
    /// </summary>
    void activateObjects()
    {
        Inventory.Load();
        try
        {
            objects = Resources.LoadAll<GameObject>("Objects");
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        Debug.Log(objects.Length);
        foreach (Inventory.objectToSave item in NewBehaviourScript1.items)
        {
            var prefab = Instantiate(findObj(objects, item.name));
            Vector3 position = new Vector3(item.x, item.y, item.z);
            Quaternion rotation = new Quaternion(item.x1, item.y1, item.z1, item.w1);
            prefab.transform.position = position;
            prefab.transform.rotation = rotation;
            prefab.layer = 0;
            var objectsList = prefab.GetComponentsInChildren<Transform>();
            foreach (Transform child in objectsList)
            {
                if (child.gameObject != null)
                {
                    child.gameObject.layer = 0;
                }
            }
        }
        // Nine solved levels is where chooseQuestions reaches tier 0; only then are the final
        // items restored and the finishedGameObjects entry at birdNO + 3 attached under the
        // player.
        if(NewBehaviourScript1.level.Count == 9)
        {
            foreach (Inventory.objectToSave item in NewBehaviourScript1.finalItems)
            {
                var prefab = Instantiate(getGameObject(item.name));
                Vector3 position = new Vector3(item.x, item.y, item.z);
                Quaternion rotation = new Quaternion(item.x1, item.y1, item.z1, item.w1);
                prefab.transform.position = position;
                prefab.transform.rotation = rotation;
                prefab.layer = 0;
                var objectsList = prefab.GetComponentsInChildren<Transform>();
                foreach (Transform child in objectsList)
                {
                    if (child.gameObject != null)
                    {
                        child.gameObject.layer = 0;
                    }
                }
            }
            Instantiate(Camera.main.GetComponent<ItemPlacerScript>().finishedGameObjects[NewBehaviourScript1.birdNO + 3], Player.transform);
        }
    }
    /// <summary>
    /// Searches only indices 0 to 3 of finishedGameObjects; returns null when no name matches.
    /// </summary>
    GameObject getGameObject(string nameX)
    {
        for(int index = 0; index <= 3; index++)
        {
            if(Camera.main.GetComponent<ItemPlacerScript>().finishedGameObjects[index].name == nameX)
            {
                return Camera.main.GetComponent<ItemPlacerScript>().finishedGameObjects[index];
            }
        }
        return null;
    }
    /// <summary>
    /// Each pick removes the chosen string from helper, so no answer repeats across the three
    /// labels. Font size is 1500 divided by text length, capped at 500: a 5-character answer gets
    /// 300, anything up to 3 characters gets 500.
    /// </summary>
    void addElements(TextMesh t1, TextMesh t2, TextMesh t3, string a1, string a2, string a3) {
        List<string> helper = new List<string>();
        helper.Add(a1);
        helper.Add(a2);
        helper.Add(a3);

        t1.text = helper[UnityEngine.Random.Range(0, helper.Count)];
        helper.Remove(t1.text);
        t1.fontSize = Mathf.Min(500, 1500 / t1.text.Length);
        t2.text = helper[UnityEngine.Random.Range(0, helper.Count)];
        helper.Remove(t2.text);
        t2.fontSize = Mathf.Min(500, 1500 / t2.text.Length);
        t3.text = helper[UnityEngine.Random.Range(0, helper.Count)];
        helper.Remove(t3.text);
        t3.fontSize = Mathf.Min(500, 1500 / t3.text.Length);
        // When the correct answer is a single letter a, b or c (or x, y, z), the shuffle is
        // overwritten so the labels read in fixed order and each letter sits on its own label; the
        // font sizes above are kept.
        if(a1 == "a" || a1 == "b" || a1 == "c")
        {
            t1.text = "a";
            t2.text = "b";
            t3.text = "c";
        }
        if(a1 == "x" || a1 == "y" || a1 == "z")
        {
            t1.text = "x";
            t2.text = "y";
            t3.text = "z";
        }
    }
    /// <summary>
    /// Example: with questionSet 2 the candidates are 3, 4 and 5, minus solved indices; picking 4
    /// gives LEVEL 5 and randomIndex 1, so the rooms show sprites 1, 4 and 7 with wrong answers at
    /// 2–3, 8–9 and 14–15.
    /// </summary>
    void setQuestions(Sprite[] sQuests, string[] iWrongAnswers, string[] iAnswers){
        List<int> helper = new List<int>();
        for(int i = (questionSet - 1) * 3; i < questionSet*3; i++)
        {
            helper.Add(i);
        }
        for(int i = 0; i < NewBehaviourScript1.level.Count; i++)
        {
            helper.Remove(NewBehaviourScript1.level[i]);
        }
        // In tier 1, level.Count is at most 2, so at most two of the three candidates are removed
        // and one remains.
        int randomIndex = helper[UnityEngine.Random.Range(0, helper.Count)];
        LEVEL = randomIndex + 1;
        // Reduces the tier-wide index to 0, 1 or 2, the position inside the tier's arrays.
        while(randomIndex >= 3)
        {
            randomIndex -= 3;
        }
        Q1.sprite = sQuests[randomIndex];
        Q2.sprite = sQuests[randomIndex + 3];
        Q3.sprite = sQuests[randomIndex + 6];
        ANSWER1 = iAnswers[randomIndex];
        ANSWER2 = iAnswers[randomIndex +3];
        ANSWER3 = iAnswers[randomIndex +6];
        addElements(A1, B1, C1, iAnswers[randomIndex], iWrongAnswers[randomIndex*2], iWrongAnswers[randomIndex*2+1]);
        addElements(A2, B2, C2, iAnswers[randomIndex + 3], iWrongAnswers[(randomIndex+3) * 2], iWrongAnswers[(randomIndex+3) * 2 + 1]);
        addElements(A3, B3, C3, iAnswers[randomIndex+6], iWrongAnswers[(randomIndex+6) * 2], iWrongAnswers[(randomIndex+6) * 2 + 1]);
    }

    /// <summary>
    /// Tiers follow the solved count: 0–2 basic, 3–5 medium, 6–8 hard, 9 or more none.
    /// </summary>
    void chooseQuestions()
    {
        Inventory.Load();
        if (NewBehaviourScript1.level.Count <= 2)
        {
            questionSet = 1;
        }
        else if (NewBehaviourScript1.level.Count <= 5)
        {
            questionSet = 2;
        }
        else if (NewBehaviourScript1.level.Count <= 8)
        {
            questionSet = 3;
        }
        else
        {
            questionSet = 0;
        }
        if (questionSet == 1)
        {
            setQuestions(basicQuestions, basicWrongAnswers, basicAnswers);
        }
        else if (questionSet == 2)
        {
            setQuestions(mediumQuestions, mediumWrongAnswers, mediumAnswers);
        }
        else if (questionSet == 3)
        {
            setQuestions(hardQuestions, hardWrongAnswers, hardAnswers);
        }
        else
        {
            // Tier 0 hides all screens and both doors, overriding the s1 activation done in Start.
            s1.SetActive(false);
            s2.SetActive(false);
            s3.SetActive(false);
            d1.SetActive(false);
            d2.SetActive(false);
        }
    }

    /// <summary>
    /// Opens door 1 and hides room 1's screen; for room 3 it also opens door 2, and both door
    /// coroutines run at once. Relies on chooseQuestions having set ANSWER2 and ANSWER3.
    /// </summary>
    void goToLastRoom()
    {
        Debug.Log(lostRoom);
        StartCoroutine(openDoorLost(1));
        currentAnswer = ANSWER2;
        s1.SetActive(false);
        if (lostRoom == 3)
        {
            currentAnswer = ANSWER3;
            StartCoroutine(openDoorLost(2));
            s2.SetActive(false);
        }
        currentRoom = lostRoom; 
    }
    /// <summary>
    /// Order matters: chooseQuestions fills ANSWER1–3 and may hide the screen shown above,
    /// activateObjects fills objects for reward lookups, and goToLastRoom needs the answers.
    /// </summary>
    void Start()
    {
        Inventory.Load();
        lostRoom = NewBehaviourScript1.lastRoom;
        Camera.main.GetComponent<ItemPlacerScript>().enabled = false;
        s1.SetActive(true);
        s2.SetActive(false);
        s3.SetActive(false);
        chooseQuestions();
        activateObjects();
        if (lostRoom > 1)
        {
            goToLastRoom();
        }
    }
    void changeComponents(bool tf) {
        Camera.main.GetComponent<TimeScript>().enabled = tf;
        timer.SetActive(tf);
        s1.SetActive(tf);
        s2.SetActive(tf);
        s3.SetActive(tf);
        d1.SetActive(tf);
        d2.SetActive(tf);
        foreach(var x in objToDisable)
        {
            x.SetActive(tf);
        }
    }
    /// <summary>
    /// The door is picked from currentRoom when the coroutine starts. Code up to the first yield
    /// runs inside StartCoroutine, so checkAnswer can increment currentRoom right afterwards and
    /// the right door still moves.
    /// </summary>
    IEnumerator openDoor() {
        doorOpenSound.Play();
        GameObject d;
        if (currentRoom == 1)
        {
            d = d1;
        }
        else
        {
            d = d2;
        }
        for (int i = 1; i <= 84; i++)
        {
            // Step i turns the door i/24 degrees around its local back axis; steps 1 to 84 sum to
            // 3570/24 = 148.75 degrees over at least 84 × 0.017 ≈ 1.4 seconds.
            d.transform.Rotate(Vector3.back * i / 4 / 5 / 1.2f);
            yield return new WaitForSeconds(.017f);
        }
    }

    /// <summary>
    /// Same swing as openDoor, but x picks the door: 1 means d1, anything else d2.
    /// </summary>
    IEnumerator openDoorLost(int x)
    {
        Debug.Log("Opening door " + x.ToString() + " soon!");
        doorOpenSound.Play();
        GameObject d;
        if (x == 1)
        {
            d = d1;
        }
        else
        {
            d = d2;
        }
        for (int i = 1; i <= 84; i++)
        {
            d.transform.Rotate(Vector3.back * i / 4 / 5 / 1.2f);
            yield return new WaitForSeconds(.017f);
        }
        Debug.Log("Door number " + x.ToString() + " opened!");
    }



    /// <summary>
    /// Hands placeItem the reward prefab named LEVEL (for LEVEL 5, "5"); winButton11 uses LEVEL
    /// written twice ("55").
    /// </summary>
    public void winButton1()
    {
        wonMenu.SetActive(false);
        Camera.main.GetComponent<EscMenuScript>().enabled = true;
        Camera.main.GetComponent<ItemPlacerScript>().enabled = true;
        Camera.main.GetComponent<ItemPlacerScript>().placeItem(findObj(objects, LEVEL.ToString()));
    }
    public void winButton11()
    {
        wonMenu.SetActive(false);
        Camera.main.GetComponent<EscMenuScript>().enabled = true;
        Camera.main.GetComponent<ItemPlacerScript>().enabled = true;
        Camera.main.GetComponent<ItemPlacerScript>().placeItem(findObj(objects, LEVEL.ToString()+LEVEL.ToString()));
    }

    /// <summary>
    /// With player movement, rendering and camera logic off, lifts the gift 50 steps of 0.03 units
    /// (1.5 units) while tilting 0.15 degrees per step (7.5 degrees), then shows the reward menu a
    /// second later.
    /// </summary>
    IEnumerator openChest()
    {
        chest.GetComponent<Animation>().Play();
        Player.transform.LookAt(chest.transform);
        Player.GetComponent<SimpleCharacterControl>().enabled = false;
        Player.GetComponentInChildren<Renderer>().enabled = false;
        Camera.main.GetComponent<CameraLogic>().enabled = false;
        Camera.main.transform.LookAt(chest.transform);
        yield return new WaitForSeconds(2);
        for(int i = 1; i <= 50; i++)
        {
            gift.transform.Translate(Vector3.up*0.03f);
            gift.transform.Rotate(Vector3.right*0.15f);
            yield return new WaitForSeconds(.03f);
        }
        yield return new WaitForSeconds(1);
        wonMenu.SetActive(true);
    }

    /// <summary>
    /// Stores LEVEL-1, the same index setQuestions removes from its candidates, then shows the
    /// sprites from the Image component of the prefabs named LEVEL and LEVEL twice.
    /// </summary>
    void Win() {
        NewBehaviourScript1.level.Add(LEVEL-1);
        Inventory.Save();
        changeComponents(false);
        Camera.main.GetComponent<EscMenuScript>().enabled = false;
        wonMenu.SetActive(true);
        wonImage1.sprite = findObj(objects, LEVEL.ToString()).GetComponent<Image>().sprite;
        wonImage11.sprite = findObj(objects, LEVEL.ToString() + LEVEL.ToString()).GetComponent<Image>().sprite;
        Debug.Log(LEVEL);
    }

    void checkAnswer() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            // The current room's screen is hidden as soon as any answer label is hit, right or
            // wrong.
            if (hit.collider.tag == "Quest")
            {
                if(currentRoom == 1)
                {
                    s1.SetActive(false);
                }
                if(currentRoom == 2)
                {
                    s2.SetActive(false);
                }
                if(currentRoom == 3)
                {
                    s3.SetActive(false);
                }
                if (currentRoom == 1)
                {
                    currentAnswer = ANSWER1;
                }
                else if(currentRoom == 2)
                {
                    currentAnswer = ANSWER2;
                }
                else
                {
                    currentAnswer = ANSWER3;
                }
                if (hit.collider.GetComponent<TextMesh>().text == currentAnswer)
                {
                    if (currentRoom != 3)
                    {
                        StartCoroutine(openDoor());
                        currentRoom += 1;
                    }
                    else
                    {
                        // Win already saved before lastRoom is reset, so a second save persists
                        // the reset.
                        Win();
                        lostRoom = 1;
                        NewBehaviourScript1.lastRoom = lostRoom;
                        Inventory.Save();
                    }
                }
                else
                {
                    // A wrong answer records the current room so the next Start resumes there
                    // through goToLastRoom.
                    lostRoom = currentRoom;
                    NewBehaviourScript1.lastRoom = lostRoom;
                    Inventory.Save();
                    loseMenu.SetActive(true);
                    
                }
            }
        }
    }

    /// <summary>
    /// Enter and exit keep enteringColliders in step with the triggers this object currently
    /// overlaps.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        enteringColliders.Remove(other);
    }

    void OnTriggerEnter(Collider other)
    {
        enteringColliders.Add(other);
    }


    void Update()
    {
        // Holding R and pressing Delete marks indices 0 to 7 solved and saves; from an empty
        // record the next run uses the hard tier with only index 8 left.
        if ((Input.GetKey(KeyCode.R))&&(Input.GetKeyDown(KeyCode.Delete)))
        {
            for(int i = 0; i <= 7; i++)
            {
                NewBehaviourScript1.level.Add(i);
            }
            LEVEL = 8;
            Inventory.Save();
            Debug.Log("Done!");
        }
        if (Input.GetMouseButtonDown(0))
        {
            checkAnswer();
        }

        // With exactly one overlapping trigger, its name decides the screens: "12" hides 2 and 3,
        // "22" hides 3, "21" shows 3 only in room 3, "11" shows 2 only in room 2.
        if (enteringColliders.Count == 1)
        {
            if (enteringColliders[0].transform.name == "12")
            {
                s2.SetActive(false);
                s3.SetActive(false);
            }
            if (enteringColliders[0].transform.name == "22")
            {
                s3.SetActive(false);
            }
            if ((enteringColliders[0].transform.name == "21")
                && (currentRoom == 3))
            {
                s3.SetActive(true);
            }
            if ((enteringColliders[0].transform.name == "11")
                && (currentRoom == 2))
            {
                s2.SetActive(true);
            }


        }

        // Two overlapping triggers at once hide every screen.
        if (enteringColliders.Count == 2)
        {
            s2.SetActive(false);
            s1.SetActive(false);
            s3.SetActive(false);
        }
    }
}
