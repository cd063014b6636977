/*
 * Runs the selection scenes as one of three shops, chosen from the run's currentScreen: 2 for
 * characters, 4 for loot and 5 for upgrades. SetupShop copies status, costs and levels from ItemDB
 * into its arrays and hands them to the UI and the 3D slot scene. A purchase adds its cost to
 * money and is refused when the sum would fall below zero, so the check expects costs as negative
 * amounts. Leaving moves loot to upgrades and upgrades to characters, and a character pick goes to
 * screen 3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectionScreenManager : MonoBehaviour
{
    public RunManager run;
    public SelectionScreenScene sceneManager;
    public SelectionUI ui;
    public ItemDB items;
    public UpgradeScript upgradeScript;

    public GameObject canvas;

    public string shopType;
    public int money;
    public int slotTotal;
    public int slotCurrent;

    //character data
    public bool[] unlockedStatus;
    public int[] costToUnlock;
    public int[] costToUse;

    public int[] levelMax;
    public int[] levelCurrent;

    GameObject[] allItems;
    GameObject itemSelected;    

    // Start is called before the first frame update
    void Start()
    {
        // RunManager is found by object name; giving it this scene's canvas lets it place floating
        // money, ammo and health numbers.
        run = GameObject.Find("RunManager").GetComponent<RunManager>();
        
        run.canvas = canvas;
        items = GameObject.Find("RunManager").GetComponent<ItemDB>();
        
        if (run.currentScreen == 2)
        {
            SetupShop(run, items, "Character");
        }
        if (run.currentScreen == 4)
        {
            SetupShop(run, items, "Loot");
        }
        if (run.currentScreen == 5)
        {
            SetupShop(run, items, "Upgrade");
        }
    }

    //inject dependencies from the RunManager into this class
    //populate all fields with respective values from the items database
    public void SetupShop(RunManager _run, ItemDB _items, string _shopType)
    {
        money = _run.currentMoney;

        if (_shopType == "Character")
        {
            slotTotal = _items.characterIndex.Length;
        }
        if (_shopType == "Loot")
        {
            slotTotal = _items.lootIndex.Length;
        }
        if (_shopType == "Upgrade")
        {
            slotTotal = _items.upgradeIndex.Length;
        }

        // slotTotal first sizes this array; each branch below then replaces both.
        GameObject[] selectionObjects = new GameObject[slotTotal];



        if (_shopType == "Character")
        {
            shopType = "Character";
            slotTotal = _items.characterIndex.Length;
            unlockedStatus = _items.charactersStatus;
            costToUnlock = _items.GetCharacterCosts();
            slotCurrent = _run.characterSelected;
            allItems = _items.GetCharacterSelectionObjects();
            selectionObjects = items.GetCharacterSelectionObjects();
        }
        if (_shopType == "Loot")
        {
            shopType = "Loot";
            slotTotal = _items.lootStatus.Length;
            unlockedStatus = _items.lootStatus;
            costToUse = _items.GetLootAmount();
            slotCurrent = 0;
            allItems = _items.GetLootSelectionObjects();
            selectionObjects = items.GetLootSelectionObjects();
        }
        else if(_shopType == "Upgrade")
        {
            shopType = "Upgrade";
            // upgradeIndex is two-dimensional; the slot count is the length of its second
            // dimension, while the Length read above counted every element.
            slotTotal = _items.upgradeIndex.GetLength(1);
            unlockedStatus = _items.upgradeStatus;
            costToUnlock = _items.GetUpgradeCosts(run.characterSelected);
            costToUse = _items.GetUpgradeUseCosts(run.characterSelected);
            slotCurrent = 0;
            allItems = _items.GetUpgradeSelectionObjects(run.characterSelected);
            selectionObjects = _items.GetUpgradeSelectionObjects(run.characterSelected);
            levelMax = _items.GetUpgradeMaxLevels(run.characterSelected);
            levelCurrent = _items.GetUpgradeCurrentLevels(run.characterSelected);
        }
        // The UI gets the database first because AdjustInfoToSlot reads it; the panel is refreshed
        // again after the scene builds the slots.
        ui.SetupSelectionUI(_items, slotCurrent, shopType);
        sceneManager.SetupSelection(slotTotal, unlockedStatus, slotCurrent, selectionObjects);
        ui.AdjustInfoToSlot(slotCurrent);
    }

    public void MakeSelection(int slot)
    {
        itemSelected = allItems[slot];

        if (shopType == "Character")
        {
            run.CharacterSelected(slot);
            run.currentScreen = 3;
            run.SaveRun();
            SceneManager.LoadScene(3);
        }
        if (shopType == "Loot")
        {
            // Loot is spent only while its amount is above zero; each use applies the upgrade
            // named after that loot to the selected character.
            if (run.items.lootIndex[slot].lootAmount > 0)
            {
                run.items.lootIndex[slot].lootAmount -= 1;
                run.upgrades.ExecuteUpgrade(items.lootIndex[slot].name, run.characterSelected);
                ui.AdjustInfoToSlot(slotCurrent);

            }
        }
        if (shopType == "Upgrade")
        {
            // Levels and costs are indexed by slotCurrent, which the UI keeps in step with the
            // scene; e.g. level 2 of 5 with money 50 and cost -30 passes and leaves 20.
            if (levelCurrent[slotCurrent] < levelMax[slotCurrent])
            {
                
                // Only when the money left after the (negative) cost stays at or above zero.
                if (0 <= money + costToUse[slotCurrent])
                {
                    ItemDB.Upgrade item = items.GetUpgrade(run.characterSelected, slot);

                    canvas.GetComponent<SoundScript>().PlayAudioClip("upgrade");

                    // Both the local copy and the run's money are changed, the run's with a
                    // floating number.
                    money = money + costToUse[slotCurrent];
                    run.UpdateMoney(costToUse[slotCurrent], true);

                    levelCurrent[slotCurrent] += 1;
                    item.currentLevel = levelCurrent[slotCurrent];

                    if (slotCurrent == 0)
                    {
                        item.currentLevel = levelCurrent[slotCurrent];
                    }

                    run.upgrades.ExecuteUpgrade(item.name, run.characterSelected);

                    // Costs are re-read after each level gain unless the max level has been
                    // reached.
                    if (levelCurrent[slotCurrent] < levelMax[slotCurrent])
                    {
                        costToUse = items.GetUpgradeUseCosts(run.characterSelected);
                    }

                    ui.AdjustInfoToSlot(slotCurrent);

                    run.SaveRun();
                }

            }
        }
    }

    public void CheckOut()
    {
        // The character shop has no checkout here; its selection loads screen 3 directly.
        if (shopType == "Upgrade")
        {
            run.currentScreen = 2;
            run.SaveRun();
            SceneManager.LoadScene(2);
        }
        if (shopType == "Loot")
        {
            run.currentScreen = 5;
            run.SaveRun();
            SceneManager.LoadScene(5);
        }
    }

    public void UnlockCharacter ()
    {
        slotCurrent = sceneManager.slotCurrent;

        // For example, money 100 with cost -80 unlocks and leaves 20, while cost -120 is refused;
        // the run is saved either way.
        if (0 <= money + costToUnlock[slotCurrent])
        {
            unlockedStatus[slotCurrent] = true;

            money = money + costToUnlock[slotCurrent];

            run.UpdateMoney(costToUnlock[slotCurrent], false);

            items.charactersStatus[slotCurrent] = true;

            ui.AdjustInfoToSlot(slotCurrent);
        }


        run.SaveRun();


    }




}
