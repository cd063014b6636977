/*
 * Configures a spawned player from the item database. It wires health, controls, looting and
 * movement to each other and to the game manager and UI, copies the chosen character's speeds,
 * detection ranges and flashlight angle into the components, and shows that character's model.
 * SetupGun separately readies the gun with an ammo count.
 */
using UnityEngine;

public class PlayerSetup : MonoBehaviour
{
    public GameObject[] charVisuals;
    public GameObject[] guns;
    public GameObject[] bullets;
    public GameObject flashlight;
    public Animator anim;

    public void SetupPlayer(int charIndex, ItemDB items, RunManager run, GameUI ui, PowerUpDB powerUps, GameManager gameManager)
    {

        GetComponent<HealthScript>().Setup(gameManager, items.GetCharacter(charIndex).healthMax);

        GetComponent<PlayerControls>().ui = ui;
        GetComponent<PlayerControls>().mode = GetComponent<PlayerModes>();
        GetComponent<PlayerControls>().move = GetComponent<PlayerMovement>();

        GetComponent<PlayerLooting>().gameManager = gameManager;
        GetComponent<PlayerLooting>().powerUps = run.powerUps;
        GetComponent<PlayerLooting>().items = run.items;

        GetComponent<PlayerMovement>().gameManager = gameManager;

        GetComponent<PlayerLooting>().health = GetComponent<HealthScript>();

        // These overwrite values inside the ActionMode objects that PlayerModes builds in Awake,
        // so Awake must have run first.
        GetComponent<PlayerModes>().stealth.speed = items.GetCharacter(charIndex).speedStealth;
        GetComponent<PlayerModes>().stealth.detectionRange = items.GetCharacter(charIndex).detectionStealth;

        GetComponent<PlayerModes>().attack.speed = items.GetCharacter(charIndex).speedAttack;
        GetComponent<PlayerModes>().attack.detectionRange = items.GetCharacter(charIndex).detectionAttack;

        flashlight.GetComponent<Light>().spotAngle = items.GetCharacter(run.characterSelected).flashlightAngle;


        // Only the visual at the database's position for this character is active; its child
        // Animator is then shared with PlayerModes and HealthScript, and if no index matches, the
        // inspector's animator stays.
        for (int i = 0; i < charVisuals.Length; i++)
        {
            if (i == items.GetCharPosition(charIndex))
            {
                charVisuals[i].SetActive(true);
                anim = charVisuals[i].GetComponentInChildren<Animator>();
            }
            else
            {
                charVisuals[i].SetActive(false);
            }
        }
        
        GetComponent<PlayerModes>().anim = anim;
        GetComponent<HealthScript>().anim = anim;
        GetComponent<PlayerModes>().charName = items.GetCharacter(charIndex).name;
    }

    public void SetupGun(int gunIndex, ItemDB items, RunManager run, int ammo, GameManager gameManager)
    {
        GetComponent<GunScript>().Setup(gameManager, ammo);
        GetComponent<PlayerLooting>().gun = GetComponent<GunScript>();
    }
}
