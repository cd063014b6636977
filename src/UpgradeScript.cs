/*
 * Applies purchased upgrades to the run. LoadUpgrades walks every character and upgrade slot in
 * run.items and replays ExecuteUpgrade once per owned level. ExecuteUpgrade maps an upgrade name
 * to one of three things: a direct edit of that character's stats, UpgradeCharacter's
 * per-character table, or CrateLottery. CrateLottery rolls random rewards and hands the totals to
 * RunManager. Everything goes through the shared run reference, so Start must find it before any
 * upgrade method runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScript : MonoBehaviour
{	
	public RunManager run;
    private int healthAmount = 1;
    private int ammoAmount = 5;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Inspector value with the RunManager on this same GameObject.
        run = GetComponent<RunManager>();   
    }

	public void LoadUpgrades ()
	{
		int characterCount = run.items.upgradeIndex.GetLength(0);
		int upgradeCount = run.items.upgradeIndex.GetLength(1);
		for (int i = 0; i < characterCount; i++) {
			for (int j = 0; j < upgradeCount; j++) {
				// Each owned level is a separate call, so effects stack: an additive upgrade at
				// level 3 is added three times, and Cardio at level 2 multiplies speed by 1.05
				// twice (about 1.1025). Calling this again applies all levels on top of the
				// current values.
				for (int k = 0; k < run.items.upgradeIndex[i, j].currentLevel; k++) {
					ExecuteUpgrade(run.items.GetUpgrade(i,j).name, i);
				}
			}
		}
	}

	/// <summary>
	/// Names are matched exactly, and a name that matches no branch changes nothing. The crate
	/// branches ignore the character index; they take crate size 0 to 3 from the name and use the
	/// run's current level.
	/// </summary>
	public void ExecuteUpgrade (string upgradeName, int character)
	{
		if (upgradeName == "Small Crate"){
			float contents = run.levels.GetCrateAmount(run.currentLevel, 0);
			CrateLottery(contents, run);
		}
		if (upgradeName == "Medium Crate"){
			float contents = run.levels.GetCrateAmount(run.currentLevel, 1);
			CrateLottery(contents, run);
		}
		if (upgradeName == "Large Crate"){
			float contents = run.levels.GetCrateAmount(run.currentLevel, 2);
			CrateLottery(contents, run);
		}
		if (upgradeName == "Rare Crate"){
			float contents = run.levels.GetCrateAmount(run.currentLevel, 3);
			CrateLottery(contents, run);
		}
		if (upgradeName == "Shine a Light"){
			run.items.GetCharacter(character).flashlightAngle += 10;
		}
		if (upgradeName == "Humans Last Friend"){
			run.items.GetCharacter(character).dogTime += 10;
			run.items.GetCharacter(character).dogDmg += 0.5f;
		}
		if (upgradeName == "Upgrade Character"){
			UpgradeCharacter(character);
		}
		if (upgradeName == "Stay!"){
			run.items.GetCharacter(character).dogTemp = false;
		}
		if (upgradeName == "Cardio"){
			run.items.GetCharacter(character).speedBonus *= 1.05f;
			run.items.GetCharacter(character).speedBonusTime *= 1.05f;
		}
		if (upgradeName == "Black Friday"){
			run.items.GetCharacter(character).crateNumberBonus += 0.2f;
		}
		if (upgradeName == "Early Riser"){
			run.items.GetCharacter(character).timeBonus += 5;
		}
		if (upgradeName == "God Mode"){
			run.items.GetCharacter(character).powerUpBonus += 0.2f;
		}
	}

	/// <summary>
	/// Each character index has its own fixed set of stat and weapon changes, and an index outside
	/// 0 to 3 changes nothing.
	/// </summary>
	private void UpgradeCharacter (int charIndex)
	{
        if (charIndex == 1)
        {
            run.items.characterIndex[charIndex].speedStealth += 0.1f;
            run.items.characterIndex[charIndex].detectionAttack -= 0.2f;
            run.items.GetWeapon(charIndex).shootRange++;
            run.items.GetWeapon(charIndex).damageAdd++;
        }	

        if (charIndex == 0)
        {
            run.items.characterIndex[charIndex].healthMax++;
            run.items.characterIndex[charIndex].speedAttack  += 0.1f;
            run.items.characterIndex[charIndex].speedStealth += 0.1f;
            run.items.characterIndex[charIndex].detectionAttack  -= 0.1f;
            run.items.characterIndex[charIndex].detectionStealth -= 0.1f;
            run.items.GetWeapon(charIndex).damageAdd += 0.4f;
            run.items.GetWeapon(charIndex).shootCooldownMax -= 0.1f;
        }  	
        
        if (charIndex == 2)
        {
            run.items.characterIndex[charIndex].speedAttack  += 0.2f;
            run.items.GetWeapon(charIndex).shootCooldownMax -= 0.1f;
            run.items.GetWeapon(charIndex).projectilesPerShot ++;
            run.items.GetWeapon(charIndex).rangeArcAngle += 5;
            run.items.GetWeapon(charIndex).damageAdd += 0.15f;
        } 
    
        if (charIndex == 3)
        {
            run.items.characterIndex[charIndex].healthMax += 2;
            run.items.characterIndex[charIndex].speedAttack  += 0.1f;
            run.items.characterIndex[charIndex].detectionAttack += 0.1f;
            run.items.GetWeapon(charIndex).damageAdd += 0.5f;
        } 	 
    }

    public void CrateLottery(float contents, RunManager _run)
    {
    	int moneyCount = 0;
        int ammoCount = 0;
        int healthCount = 0;
        // The int counter is compared with a float, so a fractional amount rounds up: contents of
        // 2.5 gives rolls at 0, 1 and 2, three in all.
        for (int i = 0; i < contents; i++){
            float chance = UnityEngine.Random.Range(0f, 1f);
            // The probabilities form cumulative bands. With coinProb 0.5, ammoProb 0.3 and
            // healthProb 0.1, a roll of 0.6 gives ammo, 0.85 gives one health and 0.95 gives
            // nothing.
            if (chance < _run.levels.coinProb) {
                float amountReward = _run.levels.GetCoinValue(_run.currentLevel);
                // Each coin reward is truncated to an int before it is added, so 2.9 counts as 2.
                moneyCount += (int)amountReward;
            } 
            else if (chance < (_run.levels.ammoProb + _run.levels.coinProb)) {
                float amountReward = _run.levels.GetAmmoValue(_run.currentLevel);
                ammoCount += (int)amountReward;
            }
            else if (chance < _run.levels.ammoProb + _run.levels.coinProb + _run.levels.healthProb) {
                healthCount ++;
            }
        }
        _run.canvas.GetComponent<FloatingTextController>().ResetAll();
        // A reward type is sent to the RunManager only when its total is positive.
        if (moneyCount > 0) {
            _run.UpdateMoney(moneyCount, true);
        }
        if (ammoCount > 0) {
            _run.UpdateAmmo(ammoCount);
        }
        if (healthCount > 0){
        	_run.IncreaseHealth(healthCount);
        }
    }
}
