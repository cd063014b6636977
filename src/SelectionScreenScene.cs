using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectionScreenScene : MonoBehaviour
{
    public int slotTotal;
    public Vector3[] slots;
    public float camOffsetZ;

    public int slotCurrent;

    public GameObject[] slotVisuals;
    public GameObject[] objectVisuals;
    public GameObject slotVisual;
    public GameObject cam;



    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Places one model per slot two units apart along x and turns each to face the camera.
    /// </summary>
    public void SetupSelection(int slotTot, bool[] unlocked, int startPosition, GameObject[] objectVisuals)
    {
        slotTotal = slotTot;
        slots = new Vector3[slotTotal];
        slotVisuals = new GameObject[slotTotal];

        for (int i = 0; i < slotTotal; i++)
        {
            // Slot i sits at x = 2i; e.g. slot 3 is at x = 6.
            slots[i] = new Vector3(i * 2, 0, 0);

            //instantiate the character stage models
            
            GameObject newObject = Instantiate(objectVisuals[i], slots[i], Quaternion.identity);
            newObject.transform.RotateAround(newObject.transform.position, Vector3.up, -180);
            newObject.transform.RotateAround(newObject.transform.position, Vector3.right, -90);
            slotVisuals[i] = newObject;
        }


        // The first move steps up to 10 units a frame, so the camera reaches a nearby starting slot
        // at once.
        MoveToSlot(startPosition, 10f);
    }




    public void MoveToSlot(int slot, float moveSpeed)
    {
        slotCurrent = slot;
        // The camera sits one unit above the slot and camOffsetZ in front of it.
        cam.GetComponent<MenuCamera>().MoveToPosition(new Vector3(slots[slot].x, slots[slot].y+1, -camOffsetZ), moveSpeed);
    }



}
