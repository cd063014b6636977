/*
 * Drives the selection screen's interface. It shows the panel for the current shop, steps the
 * selected slot left or right with wrap-around, moves the camera and keeps the manager's slot in
 * step, and fills in name, description, costs and levels for the slot shown. The money label is
 * refreshed every frame from the RunManager, and MakeSelection passes the scene's current slot to
 * the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectionUI : MonoBehaviour
{
    //references
    public SelectionScreenManager manager;
    public SelectionScreenScene scene;
    public float animationTime;

    public ItemDB items;

    public Text moneyAmount;
    public Text healthAmount;
    public Text ammoAmount;
    public Text itemName;
    public Text itemDescription;

    public Text itemCostUnlock;
    public Text itemCostUse;
    public Text currentLevel;
    public Button unlockBtn;
    public Button selectBtn;

    public GameObject charSelection;
    public GameObject upgradeSelection;
    public GameObject lootSelection;
    public GameObject gameUI;
    public Slider upgradeLevel;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void Update()
    {
        // RunManager is found by object name on every frame, so money changes made anywhere appear
        // at once.
        moneyAmount.text = GameObject.Find("RunManager").GetComponent<RunManager>().currentMoney.ToString();
    }

    public void SetupSelectionUI(ItemDB _items, int _slotCurrent, string shopType)
    {
        items = _items;

        if (shopType == "Character")
        {
            charSelection.SetActive(true);
            upgradeSelection.SetActive(false);
            lootSelection.SetActive(false);
        }
        if (shopType == "Upgrade")
        {
            charSelection.SetActive(false);
            upgradeSelection.SetActive(true);
            lootSelection.SetActive(false);
        }
        if (shopType == "Loot")
        {
            charSelection.SetActive(false);
            upgradeSelection.SetActive(false);
            lootSelection.SetActive(true);
        }

        // The in-game UI is hidden whatever the shop type; an unknown type leaves the three panels
        // as they were.
        gameUI.SetActive(false);

        AdjustInfoToSlot(_slotCurrent);
    }

    public void SelectionToLeft()
    {
        int current = scene.slotCurrent;
        int max = scene.slotTotal;

        if (current == 0)
        {
            current = max - 1;
        }
        else
        {
            current--;
        }

        // The camera's step per frame scales with the slots crossed, so a wrap takes about as long
        // as a one-slot move; e.g. 5 slots wrapping 0 to 4 step four times animationTime a frame.
        float counter = Mathf.Abs(scene.slotCurrent - current);

        

        // counter is taken from scene.slotCurrent before MoveToSlot overwrites it; computed
        // afterwards, it would be 0 and give a move speed of 0.
        scene.MoveToSlot(current, animationTime * counter);

        // The manager indexes upgrade levels and costs by its own slotCurrent, so it is updated
        // alongside the scene.
        manager.slotCurrent = current;

        AdjustInfoToSlot(current);
    }

    public void SelectionToRight()
    {
        int current = scene.slotCurrent;
        int max = scene.slotTotal;

        if (current == max-1)
        {
            current = 0;
        }
        else
        {
            current++;
        }


        
        // Wrapping from the last slot to the first, e.g. 4 to 0 with five slots, gives a counter
        // of 4.
        float counter = Mathf.Abs(scene.slotCurrent - current);

        scene.MoveToSlot(current, animationTime * counter);
        manager.slotCurrent = current;

        AdjustInfoToSlot(current);
    }



    public void AdjustInfoToSlot(int slot)
    {
        if (manager.shopType == "Character")
        {
            itemName.text = items.GetCharacter(slot).name;
            itemDescription.text = items.GetCharacter(slot).menuDescription;
            itemCostUnlock.text = items.GetCharacter(slot).unlockCost.ToString();
            currentLevel.text = "Day " + items.GetCharacter(slot).currentLevel.ToString();
            // An unlocked character shows the select button, and a locked one shows the unlock
            // button.
            if (items.charactersStatus[slot])
            {
                unlockBtn.gameObject.SetActive(false);
                selectBtn.gameObject.SetActive(true);
            }
            else
            {
                unlockBtn.gameObject.SetActive(true);
                selectBtn.gameObject.SetActive(false);
            }
        }
        if (manager.shopType == "Upgrade")
        {
            ItemDB.Upgrade item = items.GetUpgrade (manager.run.characterSelected, slot);
            itemName.text = item.name;
            itemDescription.text = item.menuDescription;
            itemCostUnlock.text = item.unlockCost.ToString();
            // The float cast keeps the fraction, e.g. level 2 of 5 sets the slider to 0.4 rather
            // than 0 from integer division.
            upgradeLevel.value = (float)item.currentLevel / item.maxLevel;
            // The use cost shown is useCost at the current level's index, which is read only below
            // maxLevel; at max, the label is blanked.
            if (item.currentLevel < item.maxLevel)
            {
                itemCostUse.text = item.useCost[item.currentLevel].ToString();
            }
            else
            {
                itemCostUse.text = " ";
            }
        }
        if (manager.shopType == "Loot")
        {
            itemName.text = items.lootIndex[slot].name;
            itemDescription.text = items.lootIndex[slot].menuDescription;
            itemCostUse.text = items.lootIndex[slot].lootAmount.ToString();
            // The loot panel also shows the run's current ammo and health.
            ammoAmount.text = manager.run.currentAmmo.ToString();
            healthAmount.text = manager.run.currentHealth.ToString();
        }

    }

    public void MakeSelection()
    {
        manager.MakeSelection(scene.slotCurrent);

    }
}
