/*
 * Lets the player set a prefab into the room: placeItem clones it, Update keeps the clone on the
 * surface under the mouse and turned by the wheel, and a click opens the confirm menu. sureButton
 * saves the pose into the shared lists of NewBehaviourScript1, and unSureButton resumes moving the
 * same clone. After all levels, each confirm offers a reward pair on b1 and b2, and finalWonB1 and
 * finalWonB2 handle the pick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPlacerScript : MonoBehaviour
{
    public GameObject continueMenu;
    public GameObject player;
    public GameObject sureMenu;

    private bool isPlacing = false;
    private Transform lastPlace = null;
    private GameObject activeItem = null;

    public GameObject finishImg;
    public GameObject[] finishedGameObjects;
    public GameObject finishedWonMenu;
    public Image b1;
    public Image b2;

    /// <summary>
    /// Counts confirmed picks once all levels are done; 0 sends confirmed items to items, 1 and 2
    /// to finalItems, and it selects the reward pair at index (n - 1) * 2.
    /// </summary>
    private int finalItemsPlaced = 0;
    private float mouseWheelRotation;

    public void disableObj()
    {
        this.finishImg.SetActive(false);
    }
    private void Start()
    {
        player.GetComponent<Questions>().enabled = false;
    }
    public void placeItem(GameObject obj)
    {
        /************************************
         * Instantiate the given GameObject in the world.
         * Make it the active item and start following the mouse.
         ***********************************/

        obj.layer = 9;
        // Layer 9 is set on the source before cloning so the clone inherits it; the name is copied
        // to drop the clone suffix and is the name that gets saved.
        activeItem = Instantiate(obj);
        activeItem.name = obj.name;
        isPlacing = true;
    }
    private void rotateObjectByMouse(GameObject activeObj)
    {
        // The wheel total is kept across frames, so after three notches the item turns 30 degrees
        // about its own up axis on top of the surface alignment.
        mouseWheelRotation += Input.mouseScrollDelta.y;

        activeObj.transform.Rotate(Vector3.up, mouseWheelRotation * 10f);
    }

    public void finalWonB1()
    {
        this.finishedWonMenu.SetActive(false);
        // The nth pick uses the pair at indices (n - 1) * 2 and (n - 1) * 2 + 1, so the third pick
        // reads index 4 here and 5 in finalWonB2.
        this.activeItem = this.finishedGameObjects[(this.finalItemsPlaced - 1) * 2];
        if (this.finalItemsPlaced != 3)
            this.placeItem(this.activeItem);
        else
        {
            // On the third pick the choice number is stored and saved, and the item is parented to
            // the player instead of being placed.
            NewBehaviourScript1.birdNO = 1;
            Inventory.Save();
            Instantiate(this.activeItem, player.transform);
            
        }

    }

    public void finalWonB2()
    {
        this.finishedWonMenu.SetActive(false);
        this.activeItem = this.finishedGameObjects[(this.finalItemsPlaced - 1) * 2 + 1];
        if (this.finalItemsPlaced != 3)
            this.placeItem(this.activeItem);
        else
        {
            NewBehaviourScript1.birdNO = 2;
            Inventory.Save();
            Instantiate(this.activeItem, player.transform);
            
        }

    }

    public void FINSIHGAME()
    {
        this.finishedWonMenu.SetActive(true);
        this.finishImg.SetActive(true);
    }
    public void sureButton()
    {
        activeItem.layer = 0;
        Inventory.objectToSave item = new Inventory.objectToSave(activeItem.name
           , activeItem.transform.position.x
           , activeItem.transform.position.y
           , activeItem.transform.position.z
           , activeItem.transform.rotation.x
           , activeItem.transform.rotation.y
           , activeItem.transform.rotation.z
           , activeItem.transform.rotation.w);
        if (finalItemsPlaced == 0) NewBehaviourScript1.items.Add(item);
        else if (finalItemsPlaced == 1 || finalItemsPlaced == 2) NewBehaviourScript1.finalItems.Add(item);
        Inventory.Save();
        sureMenu.SetActive(false);
        // Nine entries in level mark all levels as done; from then on each confirm leads to the
        // reward choice instead of the continue menu.
        if (NewBehaviourScript1.level.Count == 9)
        {
            finalItemsPlaced += 1;

            b1.sprite = finishedGameObjects[(finalItemsPlaced - 1) * 2].GetComponent<Image>().sprite;
            b2.sprite = finishedGameObjects[(finalItemsPlaced - 1) * 2 + 1].GetComponent<Image>().sprite;
            if (finalItemsPlaced == 0) FINSIHGAME();
            else if (finalItemsPlaced == 1 || finalItemsPlaced == 2 || finalItemsPlaced == 3) finishedWonMenu.SetActive(true);
        }
        else continueMenu.SetActive(true);

    }
    public void unSureButton()
    {
        sureMenu.SetActive(false);
        isPlacing = true;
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

        if (Input.GetMouseButtonDown(0))
        {
            isPlacing = false;
            sureMenu.SetActive(true);
        }
    }

    void Update()
    {
        if (isPlacing)
        {
            moveObject();
        }
    }
}
