/*
 * Holds the game's character, weapon, upgrade and loot-crate tables as inspector-filled arrays,
 * and serves lookups, per-character runtime state and save/load arrays from them. Initialise must
 * run before any upgrade method, because it builds the character-by-upgrade grid from the shared
 * upgrade templates. Characters are looked up by their stored characterIndex value rather than by
 * array position, and the per-character save methods emit arrays ordered by that value. Crate
 * counts live in each LootCrate's lootAmount; CrateBackup snapshots them so ResetCrates can
 * restore them, and AddCrate also refreshes the crate counter on the run's UI canvas.
 */
using UnityEngine;
using System;
 
public class ItemDB : MonoBehaviour{

    public Character[] characterIndex;
    /// <summary>
    /// Unlock flags by array position; Save stores this array as is, Load replaces it with the
    /// saved one, and CharacterFound sets one entry.
    /// </summary>
    public bool[] charactersStatus;

    public Weapon[] weaponIndex;

    /// <summary>
    /// Upgrade templates, one per grid column; Initialise copies each one into every character's
    /// row.
    /// </summary>
    public Upgrade[] upgrades;
    /// <summary>
    /// Grid indexed [character, upgrade]; it is null until Initialise runs, so every upgrade getter
    /// below throws if called earlier.
    /// </summary>
    public Upgrade[,] upgradeIndex;
    public bool[] upgradeStatus;

    public LootCrate[] lootIndex;
    /// <summary>
    /// Crate counts captured by CrateBackup; ResetCrates copies them back, so it needs a snapshot
    /// at least as long as lootIndex.
    /// </summary>
    public int[] lootIndexAtStart;
    public bool[] lootStatus;
    public float characterProbability;

//character number and then upgrade number

    [Serializable]
    public class Character{
        public string name;
        public int characterIndex;
        public string menuDescription;

        public float healthMax;
        public float healthBase;
        public float speedStealth;
        public float speedAttack;
        public float detectionStealth;
        public float detectionAttack;

        public float rarity;
        public int unlockCost;

        public int ammoStart;

        /// <summary>
        /// Runtime state per character, written out by SaveCurrentLevels, SaveCurrentHealth and
        /// SaveCurrentAmmo and restored by the matching Load methods.
        /// </summary>
        public int currentLevel;
        public float currentHealth;
        public int currentAmmo;

        public GameObject selectionVisual;
        public GameObject gamePrefab;

        public float flashlightAngle;

        public float dogTime;
        public float dogDmg;
        /// <summary>
        /// When false, LevelGenerator replaces power-up index 1 with index 2 for this character.
        /// </summary>
        public bool dogTemp;
        public float speedBonus;
        public float speedBonusTime;

        /// <summary>
        /// LevelDB adds timeBonus after clamping the day time, so it can push past dayTimeMax; it
        /// multiplies crate and power-up counts by the other two, so 1 leaves them unchanged and 0
        /// removes them.
        /// </summary>
        public float timeBonus;
        public float crateNumberBonus;
        public float powerUpBonus;

    }

    [Serializable]
    public class Weapon{
        public string name;
        public int weaponIndex;
        public float shootRange;
        public float shootCooldownMax;
        public int projectilesPerShot;
        public int rangeArcAngle;

        public int ammoMax;
        public float damageAdd;

        public GunScript.RangeType rangeType;

        public bool homingMissiles;

        public bool shootCooldown;
        public bool reloadCooldown;

        public GameObject bulletObject;

    }

    [Serializable]
    public class Upgrade{
        public int upgradeIndex;
        public int characterIndex;
        public string name;
        public string menuDescription;

        public int unlockCost;
        /// <summary>
        /// Cost of the next level, indexed by currentLevel in GetUpgradeUseCosts, so it needs at
        /// least maxLevel entries.
        /// </summary>
        public int[] useCost;
        public int maxLevel;

        public int currentLevel;
        public GameObject selectionVisual;

        /// <summary>
        /// Field-by-field copy; useCost is an array, so the copy and its template share one array
        /// instance and a change to its elements shows in both.
        /// </summary>
        public Upgrade(Upgrade copyClass){
            this.upgradeIndex = copyClass.upgradeIndex;
            this.characterIndex = copyClass.characterIndex;
            this.name = copyClass.name;
            this.menuDescription = copyClass.menuDescription;
            this.unlockCost = copyClass.unlockCost;
            this.useCost = copyClass.useCost;
            this.maxLevel = copyClass.maxLevel;
            this.currentLevel = copyClass.currentLevel;
            this.selectionVisual =  copyClass.selectionVisual;
        }   
    }

    [Serializable]
    public class LootCrate{
        public string name;
        public string menuDescription;
        public int lootIndex;
        public int lootAmount;
        public GameObject selectionVisual;
    }


    /// <summary>
    /// Fills the grid with one copy per character-upgrade pair, then overrides the first upgrade's
    /// description and visual for characters 0 to 3. It therefore needs at least four characters,
    /// at least one template, and GetCharacter to find characterIndex values 0 to 3.
    /// </summary>
    public void Initialise(){
        upgradeIndex = new Upgrade[characterIndex.Length, upgrades.Length];
        for(int i=0; i<characterIndex.Length; i++){
            for(int j=0; j<upgrades.Length; j++){
                upgradeIndex[i,j] = new Upgrade(upgrades[j]);
                // Overwrites the indices copied from the template so GetUpgrade can find each copy
                // by its grid position; for example, template 2 copied into row 1 gets
                // characterIndex 1 and upgradeIndex 2.
                upgradeIndex[i,j].characterIndex = i;
                upgradeIndex[i,j].upgradeIndex = j;
            }
        }

        upgradeIndex[0,0].menuDescription = "Noel gets stronger, faster and healthier.";
        upgradeIndex[0,0].selectionVisual = GetCharacter(0).selectionVisual;
        upgradeIndex[0,0].characterIndex = 0;

        upgradeIndex[1,0].menuDescription = "Increased damage, range and faster when escaping.";
        upgradeIndex[1,0].selectionVisual = GetCharacter(1).selectionVisual;
        upgradeIndex[1,0].characterIndex = 1;

        upgradeIndex[2,0].menuDescription = "Faster when attacking, more damage and wider shot.";
        upgradeIndex[2,0].selectionVisual = GetCharacter(2).selectionVisual;
        upgradeIndex[2,0].characterIndex = 2;

        upgradeIndex[3,0].menuDescription = "More health, more damage, faster when attacking.";
        upgradeIndex[3,0].selectionVisual = GetCharacter(3).selectionVisual;
        upgradeIndex[3,0].characterIndex = 3;

    }
//###########################################################
//Loot Gets
    public int[] GetCharacterCosts(){
        // Entry i is the cost of the character whose characterIndex equals i, not of
        // characterIndex[i]; a value with no matching character makes GetCharacter return null and
        // this loop throw.
        int[] output = new int[characterIndex.Length];
        for(int i=0; i<characterIndex.Length; i++){
            output[i] = GetCharacter(i).unlockCost;
        }
        return output;
    }

    /// <summary>
    /// Same ordering rule as GetCharacterCosts.
    /// </summary>
    public GameObject[] GetCharacterSelectionObjects(){
        GameObject[] output = new GameObject[characterIndex.Length];
        for(int i=0; i<characterIndex.Length; i++){
            output[i] = GetCharacter(i).selectionVisual;
        }
        return output;
    }

    /// <summary>
    /// Indexes charactersStatus by position, and clears characterProbability.
    /// </summary>
    public void CharacterFound(int index){
        charactersStatus[index] = true;        
        characterProbability = 0;
    }

    public int[] GetLootAmount(){
        int[] output = new int[lootIndex.Length];
        for(int i=0; i<lootIndex.Length; i++){
            output[i] = lootIndex[i].lootAmount;
        }
        return output;
    }

    public GameObject[] GetLootSelectionObjects(){
        GameObject[] output = new GameObject[lootIndex.Length];
        for(int i=0; i<lootIndex.Length; i++){
            output[i] = lootIndex[i].selectionVisual;
        }
        return output;
    }

    /// <summary>
    /// crateSize selects the lootIndex entry. After the increment, the counter text shows the total
    /// over all crate sizes, and a floating "+1" runs from the canvas position to the counter. This
    /// needs a RunManager on the same GameObject with its canvas set.
    /// </summary>
    public void AddCrate(int crateSize){
        lootIndex[crateSize].lootAmount += 1;

        int cratesOwned = GetCratesOwned();
        GetComponent<RunManager>().canvas.GetComponentInChildren<GameUI>().crateCurrent.text = cratesOwned.ToString();
        GetComponent<RunManager>().canvas.GetComponent<FloatingTextController>().CreateNumber("+1", GetComponent<RunManager>().canvas.GetComponent<RectTransform>().position, 
                                                                                GetComponent<RunManager>().canvas.GetComponentInChildren<GameUI>().crateCurrent.GetComponent<RectTransform>().position);
    }

    /// <summary>
    /// Sum of lootAmount over every crate size; 0 when lootIndex is empty.
    /// </summary>
    public int GetCratesOwned(){
        int cratesOwned = 0;
        foreach(LootCrate crate in lootIndex){
            cratesOwned += crate.lootAmount;
        }
        return cratesOwned;
    }



//###########################################################
//Save/Load

    public int[] SaveCurrentLevels(){
        // Entry i belongs to the character whose characterIndex is i, which lets Load read
        // currentLevels[characterSelected] directly.
        int[] current = new int[characterIndex.Length];
        for(int i=0; i<characterIndex.Length; i++){
            current[i] = GetCharacter(i).currentLevel;
        }
        return current;
    }
    public float[] SaveCurrentHealth(){
        float[] current = new float[characterIndex.Length];
        for(int i=0; i<characterIndex.Length; i++){
            current[i] = GetCharacter(i).currentHealth;      
        }
        return current;
    }
    public int[] SaveCurrentAmmo(){
        int[] current = new int[characterIndex.Length];
        for(int i=0; i<characterIndex.Length; i++){
            current[i] = GetCharacter(i).currentAmmo;
        }
        return current;
    }

    /// <summary>
    /// Positional by lootIndex order, so LoadCrates puts each count back on the same crate.
    /// </summary>
    public int[] SaveCrates(){
        int[] amounts = new int[lootIndex.Length];
        for(int i=0; i<lootIndex.Length; i++){
            amounts[i] = lootIndex[i].lootAmount;
        }
        return amounts;
    }

    /// <summary>
    /// Allocates a fresh array, so later changes to lootIndex do not alter the snapshot.
    /// </summary>
    public void CrateBackup(){
        lootIndexAtStart = new int[lootIndex.Length];
        for(int i=0; i<lootIndexAtStart.Length; i++){
            lootIndexAtStart[i] = lootIndex[i].lootAmount;
        }
    }

    /// <summary>
    /// Before restoring each entry, it prints the index, the crate and the snapshot value to the
    /// console.
    /// </summary>
    public void ResetCrates(){
        for(int i=0; i<lootIndex.Length; i++){
            print(i);
            print(lootIndex[i]);
            print(lootIndexAtStart[i]);
            lootIndex[i].lootAmount = lootIndexAtStart[i];
        }
    }

    /// <summary>
    /// Writes only as many characters as the saved array holds, so the rest keep their values; an
    /// entry whose index matches no characterIndex throws.
    /// </summary>
    public void LoadCurrentLevels(int[] levels){
        for(int i=0; i<levels.Length; i++){
            GetCharacter(i).currentLevel = levels[i];
        }
    }
    
    public void LoadCurrentAmmo(int[] ammo){
        for(int i=0; i<ammo.Length; i++){
            GetCharacter(i).currentAmmo = ammo[i];
        }
    }

    public void LoadCurrentHealth(float[] health){
        for(int i=0; i<health.Length; i++){
            GetCharacter(i).currentHealth = health[i];
        }
        // Load calls this after LoadCrates, so the backup holds the saved crate counts.
        CrateBackup();
    }

    /// <summary>
    /// Positional: a saved array longer than lootIndex throws, and a shorter one leaves the
    /// remaining counts unchanged.
    /// </summary>
    public void LoadCrates(int[] amounts){
        for(int i=0; i<amounts.Length; i++){
            lootIndex[i].lootAmount = amounts[i];
        }
    }

    /// <summary>
    /// Zeroes the live counts only; the snapshot in lootIndexAtStart is kept.
    /// </summary>
    public void WipeLoot(){
        for(int i=0; i<lootIndex.Length; i++){
            lootIndex[i].lootAmount = 0;
        }
    }



//Getters

    public Character GetCharacter(int index){
        // Scans the whole array without stopping, so with duplicate characterIndex values the last
        // match wins; it returns null when none match.
        Character output = null;
        foreach(Character character in characterIndex){
            if(character.characterIndex == index){
                output = character;
            }
        }
        return output;
    }

    /// <summary>
    /// Returns the array position of the character with that characterIndex, or 0 when none match,
    /// which is the same result as a match at position 0.
    /// </summary>
    public int GetCharPosition(int index){
        int output = 0;
        for(int i=0; i<characterIndex.Length; i++){
            if(characterIndex[i].characterIndex == index){
                output = i;
            }
        }
        return output;
    }

    /// <summary>
    /// Same rule as GetCharacter: the last match wins, and null is returned when none match.
    /// </summary>
    public Weapon GetWeapon(int index){
        Weapon output = null;
        foreach(Weapon weapon in weaponIndex){
            if(weapon.weaponIndex == index){
                output = weapon;
            }
        }
        return output;
    }

    /// <summary>
    /// Scans the whole grid instead of indexing it. After Initialise, the match sits at [character,
    /// upgrIndex], and out-of-range indices give null rather than throwing.
    /// </summary>
    public Upgrade GetUpgrade(int character, int upgrIndex){
        Upgrade output = null;
        for(int i=0; i<upgradeIndex.GetLength(0); i++){
            for(int j=0; j<upgradeIndex.GetLength(1); j++){
                if(upgradeIndex[i,j].characterIndex == character && upgradeIndex[i,j].upgradeIndex == upgrIndex){
                    output = upgradeIndex[i,j];
                }
            }
        }
        return output;
    }

    /// <summary>
    /// The parameter is a grid row and hides the field of the same name.
    /// </summary>
    public int[] GetUpgradeMaxLevels(int characterIndex){
        int[] output = new int[upgradeIndex.GetLength(1)];

        for(int i=0; i<output.Length; i++){
            output[i] = upgradeIndex[characterIndex,i].maxLevel;
        }

        return output;
    }

    public int[] GetUpgradeCurrentLevels(int characterIndex){
        int[] output = new int[upgradeIndex.GetLength(1)];

        for(int i=0; i<output.Length; i++){
            output[i] = upgradeIndex[characterIndex,i].currentLevel;
        }

        return output;
    }

    /// <summary>
    /// Flattens row by row, so entry i*columns+j holds [i, j]; with 4 characters and 3 upgrades,
    /// [1,2] lands at position 5 of 12.
    /// </summary>
    public int[] SaveUpgradeLevels(){
        int index = 0;
        int[] levels = new int[upgradeIndex.Length];

        for(int i=0; i<upgradeIndex.GetLength(0); i++){
            for(int j=0; j<upgradeIndex.GetLength(1); j++){
                levels[index] = upgradeIndex[i,j].currentLevel;
                index++;
            }
        }
        return levels;
    }

    public void LoadUpgradeLevels(int[] levels){
        for(int i=0; i<levels.Length; i++){
            // Integer division floors; e.g. i=5 with 3 columns gives row 1, column 2. A
            // save longer than the grid throws.
            int charIndex = i / upgradeIndex.GetLength(1);
            int upgIndex = i - (charIndex * upgradeIndex.GetLength(1));
            upgradeIndex[charIndex, upgIndex].currentLevel = levels[i];
        }
    }

    public GameObject[] GetUpgradeSelectionObjects(int characterIndex){
        GameObject[] output = new GameObject[upgradeIndex.GetLength(1)];

        for(int i=0; i<output.Length; i++){
            output[i] = upgradeIndex[characterIndex, i].selectionVisual;
        }

        return output;
    }

    public int[] GetUpgradeCosts(int characterIndex){
        int[] output = new int[upgradeIndex.GetLength(1)];

        for(int i=0; i<output.Length; i++){
            output[i] = upgradeIndex[characterIndex,i].unlockCost;
        }
        return output;
    }

    /// <summary>
    /// A maxed upgrade reports 99999999 instead of indexing useCost. For example, currentLevel 2
    /// with maxLevel 3 gives useCost[2], while currentLevel 3 gives 99999999.
    /// </summary>
    public int[] GetUpgradeUseCosts(int characterIndex){
        int[] output = new int[upgradeIndex.GetLength(1)];

        for(int i=0; i<output.Length; i++){
            if(upgradeIndex[characterIndex,i].currentLevel < upgradeIndex[characterIndex,i].maxLevel){
                output[i] = upgradeIndex[characterIndex,i].useCost[upgradeIndex[characterIndex,i].currentLevel];
            }else{
                output[i] = 99999999;
            }
        }
        return output;
    }
}
