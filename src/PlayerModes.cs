/*
 * Keeps the player in one of two ActionModes, stealth or attack, each holding a speed, detection
 * radius and zoom. Every frame it enrages each Enemy-tagged collider inside the current radius
 * times detectionModifier, passes them to the dog if one is set, and sizes the particle effect to
 * match. SwitchMode flips the mode and updates footstep audio, the animator's Stealth flag, enemy
 * lights, and the particle colour and rate. Awake must run before other code reads or overwrites
 * the two modes.
 */
using UnityEngine;

public class PlayerModes : MonoBehaviour
{
    //references
    public string charName;
    public ActionMode stealth;
    public ActionMode attack;
    public ActionMode currentMode;
    public Animator anim;
    public GameObject weaponActive;
    public GameObject weaponIdle;
    public ActionMode otherMode;
    public PlayerControls control;

    public ParticleSystem particles;
    ParticleSystem.MainModule main;
    public float detectionModifier = 1.0f;

    public DogScript dog;

    public Color[] effectColors;

    private void Awake()
    {
        // These are defaults only; setup code later overwrites speed and detectionRange inside
        // these same objects, and movement reads speed from currentMode every frame.
        stealth = new ActionMode(2f, 2f, -14f, "Stealth");
        attack = new ActionMode(4f, 4f, -14f, "Attack");

        currentMode = stealth;
        otherMode = attack;
        main = particles.main;
    }

    private void Start()
    {
        anim.SetBool("Stealth", true);

        PlayFootsteps();

    }

    private void Update()
    {
        GetDetected();
        // Start size is the diameter of the detection sphere, e.g. range 2 with modifier 0.5 gives
        // radius 1 and size 2; this also replaces the unmodified size SwitchMode sets.
        main.startSizeMultiplier = 2f * (currentMode.detectionRange * detectionModifier);
    }

    void GetDetected()
    {
        // This runs every frame, so an enemy that stays inside the radius is enraged and offered
        // to the dog again on each frame; every Enemy-tagged collider needs an EnemyScript.
        Collider[] hits = Physics.OverlapSphere(transform.position, currentMode.detectionRange * detectionModifier);

        foreach (Collider col in hits)
        {
            if (col.gameObject != gameObject && col.gameObject.CompareTag("Enemy"))
            {
                col.gameObject.GetComponent<EnemyScript>().Enrage(true);

                if (dog != null)
                {
                    dog.AddTarget(col.gameObject);
                }
            }
        }
    }


    public void PlayFootsteps()
    {
        // Attack takes the walking clips and stealth takes the running clips; a Barrel or Octane
        // charName swaps in its own clip, otherwise the generic one plays.
        if (currentMode == attack)
        {
            AudioClip audio = GetComponent<SoundScript>().GetClip("walking");

            if (charName == "Barrel")
            {
                audio = GetComponent<SoundScript>().GetClip("walkBarrel");
            }
            if (charName == "Octane")
            {
                audio = GetComponent<SoundScript>().GetClip("walkOctane");
            }

            GetComponent<SoundScript>().GetSource("footsteps").clip = audio;
            GetComponent<SoundScript>().GetSource("footsteps").Play();
        }
        else
        {
            AudioClip audio = GetComponent<SoundScript>().GetClip("running");

            if (charName == "Barrel")
            {
                audio = GetComponent<SoundScript>().GetClip("runBarrel");
            }
            if (charName == "Octane")
            {
                audio = GetComponent<SoundScript>().GetClip("runOctane");
            }

            GetComponent<SoundScript>().GetSource("footsteps").clip = audio;
            GetComponent<SoundScript>().GetSource("footsteps").Play();
        }
    }

    public void SwitchMode()
    {

        // Modes are compared by reference, so currentMode must be one of the two objects built in
        // Awake.
        if (currentMode == stealth)
        {
            currentMode = attack;
            otherMode = stealth;
            PlayFootsteps();
            anim.SetBool("Stealth", false);

            // Entering attack sets the first child Light of each Enemy-tagged object to intensity
            // 0; returning to stealth sets it to 6.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject item in enemies)
            {
                item.GetComponentInChildren<Light>().intensity = 0f;
            }
        }
        else
        {
            currentMode = stealth;
            otherMode = attack;
            PlayFootsteps();
            anim.SetBool("Stealth", true);

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject item in enemies)
            {
                item.GetComponentInChildren<Light>().intensity = 6f;
            }
        }

        

        particles.Clear();
        ParticleSystem.MainModule main2 = particles.main;
        ParticleSystem.EmissionModule em = particles.emission;
        main2.startSizeMultiplier = 2f * (currentMode.detectionRange);

        // effectColors needs at least two entries: index 0 for stealth and 1 for attack, and
        // attack also emits twice as fast.
        if (currentMode == stealth)
        {
            
            main2.startColor = effectColors[0];
            em.rateOverTime = 0.45f;
        }
        else
        {
            main2.startColor = effectColors[1];
            em.rateOverTime = 0.9f;
        }

        particles.Play();
    }
    //inner class containing basic info about the mode
    public class ActionMode
    {
        public float speed;
        public float detectionRange;
        public float zoomRange;
        public string modeName;

        public ActionMode(float _speed, float _range, float _zoom, string _name)
        {
            speed = _speed;
            detectionRange = _range;
            zoomRange = _zoom;
            modeName = _name;
        }
    }

}
