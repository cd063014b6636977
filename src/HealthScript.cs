/*
 * Tracks health for the player and for enemies. ApplyDamage clamps the new value and spawns a
 * blood burst. For the player it then flashes the HUD, plays bite and pain sounds, and copies
 * health into GameManager and the run before refreshing the text. For an enemy it plays a hit
 * sound through the Player's SoundScript and enrages the enemy. Death is called once, when health
 * crosses to zero.
 */
using UnityEngine;

public class HealthScript : MonoBehaviour
{
    public float healthMax;


    public bool isPlayer;

    public string[] biteSounds;

    public float healthCurrent;

    GameUI ui;
    public Animator anim;


    public GameManager gameManager;

    public GameObject bloodPrefab;

    public void Setup(GameManager _gameManager, float _healthMax)
    {

        gameManager = _gameManager;

        // Current health is taken from GameManager.playerHealth, not reset to the new maximum.
        healthCurrent = gameManager.playerHealth;

        healthMax = _healthMax;

        ui = gameManager.ui;

        UpdateUI();
    }

    public void ApplyDamage(float damageAmount)
    {
        float healthBefore = healthCurrent;
        // Clamping keeps health within 0 to healthMax: 3 health taking 10 damage gives 0, not -7.
        healthCurrent = Mathf.Clamp(healthCurrent - damageAmount, 0, healthMax);

        Explosion();

        if (isPlayer)
        {
            ui.FlashDamageEffect();

            GetComponent<SoundScript>().PlayRandom(biteSounds, "sounds");

            // Character indexes 0 to 3 each pick a pain clip; any other index plays only the bite
            // sound.
            if (gameManager.run.characterSelected == 0)
            {
                GetComponent<SoundScript>().PlayAudioClip("painNoel", "sounds");
            }
            if (gameManager.run.characterSelected == 1)
            {
                GetComponent<SoundScript>().PlayAudioClip("painPatch", "sounds");
            }
            if (gameManager.run.characterSelected == 2)
            {
                GetComponent<SoundScript>().PlayAudioClip("painBarrel", "sounds");
            }
            if (gameManager.run.characterSelected == 3)
            {
                GetComponent<SoundScript>().PlayAudioClip("painOctane", "sounds");
            }

            

                if (gameManager != null)
            {
                gameManager.playerHealth = healthCurrent;
                gameManager.run.currentHealth = healthCurrent;
                UpdateUI();

                // Exact equality: 15 minus 10 shows the warning, while 12 minus 10 skips straight
                // past it.
                if (healthCurrent == 5)
                {
                    gameManager.run.canvas.GetComponent<FloatingTextController>().CreateText(3f, "Health is getting low...", true);
                }
            }
        }
        else
        {
            GameObject.Find("Player").GetComponent<SoundScript>().PlayAudioClip("zombieHit", "sounds");

            // Any hit on an enemy, even the fatal one, calls Enrage before Death runs.
            GetComponent<EnemyScript>().Enrage(true);
        }

        // Only the hit that takes health to 0 kills; a second hit in the same frame does not.
        if (healthCurrent <= 0f && healthBefore > 0f)
        {
            Death();
        }
    }

    void Explosion() {
        GameObject explosion = Instantiate(bloodPrefab, transform.position, Quaternion.identity);
        explosion.GetComponent<VoxelExplosion>().Trigger();
    }

    public void Heal(float healAmount)
    {
        healthCurrent = Mathf.Clamp(healthCurrent + healAmount, 0, healthMax);

        // Without a GameManager, the healed value stays local and the UI is not refreshed.
        if (gameManager != null)
        {
            gameManager.playerHealth = healthCurrent;
            gameManager.run.currentHealth = healthCurrent;

            UpdateUI();
        }
    }

    public void Death()
    {
        if (isPlayer)
        {
            GetComponent<PlayerMovement>().canMove = false;
            ui.ShowDeathDialog();
            anim.SetTrigger("Death");
        }
        else
        {
            GetComponent<EnemyScript>().Die();
        }
    }

    public void UpdateUI()
    {
        if (ui != null)
        {
            // Both values are rounded for display, so 36.6 of 100 shows as "37 / 100".
            ui.healthCurrent.text = Mathf.Round(healthCurrent) + " / " + Mathf.Round(healthMax);
        }
    }
}
