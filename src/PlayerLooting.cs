/*
 * Handles what the player picks up and the effects that follow. OnTriggerEnter reads the Loot
 * component above any object tagged Loot. It then adds a crate to ItemDB or applies a power-up by
 * name, plays a sound and destroys the loot. Power-up values come from PowerUpDB or from the
 * ItemDB entry for the run's selected character, and the speed boost lasts until speedTimerCurrent
 * counts down.
 */
using UnityEngine;

public class PlayerLooting : MonoBehaviour
{

    public GameManager gameManager;
    public HealthScript health;
    public GunScript gun;
    public PowerUpDB powerUps;
    public ItemDB items;
    public float speedTimerCurrent;

    public GameObject dogPref;
    public GameObject arrowPref;

    void Update() {
        // Once the timer is at or below zero, speedModifier is reset to 1 on every frame, not only
        // when the boost ends.
        if(speedTimerCurrent > 0) {
            speedTimerCurrent -= Time.deltaTime;
        } else {
            ResetEffect("Speed");
        }
    }

    private void OnTriggerEnter(Collider col) {
        if(col.gameObject.CompareTag("Loot")) {
            Loot loot = col.gameObject.GetComponentInParent<Loot>();
            if(loot.lootType == Loot.LootType.Crate) {
                items.AddCrate(loot.crateSize);
                float coin = Random.Range(0f, 1f);
                // A Random.Range draw over 0 to 1 splits the two crate sounds about evenly.
                if(coin > 0.5f) {
                    GetComponent<SoundScript>().PlayAudioClip("crate1", "sounds");
                } else {
                    GetComponent<SoundScript>().PlayAudioClip("crate2", "sounds");
                }
            }
            if(loot.lootType == Loot.LootType.Powerup) {
                GetComponent<SoundScript>().PlayAudioClip("pickup", "sounds");
                ApplyPowerUp(loot.powerupType);
            }

            // Loot of either type, or of neither, is destroyed once touched.
            loot.Destruct();
        }
    }

    public void ApplyPowerUp(string type) {
        // Strings other than the four names below apply nothing.
        if(type == "Time") {
            PowerUpExtraTime();
        }
        if(type == "Dog") {
            PowerUpDog(true);
        }
        if(type == "Speed") {
            PowerUpSpeed();
        }
        if(type == "Compass") {
            PowerUpCompass();
        }
    }

    private void ResetEffect(string type) {
        if(type == "Speed") {
            GetComponent<PlayerMovement>().speedModifier = 1f;
        }
    }

    private void PowerUpExtraTime() {
        float extraTime = powerUps.timeBonus;
        gameManager.GetComponent<Daylight>().ExtraTime(extraTime);
        gameManager.run.canvas.GetComponent<FloatingTextController>().CreateNumber("+" + extraTime.ToString(), gameManager.run.canvas.GetComponent<RectTransform>().position, gameManager.run.canvas.GetComponentInChildren<GameUI>().timeToSunset.GetComponent<RectTransform>().position);
    }

    private void PowerUpSpeed() {
        float speedBonus = items.GetCharacter(gameManager.run.characterSelected).speedBonus;
        GetComponent<PlayerMovement>().speedModifier = speedBonus;
        // For example, a speedBonusTime of 5 keeps the bonus for about 5 seconds of frames before
        // Update restores 1.
        speedTimerCurrent = items.GetCharacter(gameManager.run.characterSelected).speedBonusTime;
    }

    public void PowerUpDog(bool temp) {
        if(GetComponent<PlayerModes>().dog == null) {
            GameObject dog = Instantiate(dogPref, transform.position, Quaternion.identity);
            dog.GetComponent<DogScript>().SetupDog(items.GetCharacter(gameManager.run.characterSelected).dogTime, temp, GetComponent<PlayerMovement>(), items.GetCharacter(gameManager.run.characterSelected).dogDmg);
            GetComponent<PlayerModes>().dog = dog.GetComponent<DogScript>();
        } else {
            GetComponent<PlayerModes>().dog.ExtendTime(items.GetCharacter(gameManager.run.characterSelected).dogTime);
        }
    }

    private void PowerUpCompass() {
        Instantiate(arrowPref, transform.position, Quaternion.identity);
    }
}
