/*
 * Holds an enemy's two movement modes, walk (speed 1, no detection range) and rage (speed 3,
 * detection range 3), and which one is active. While raging, each Update asks every Enemy-tagged
 * collider within the detection range to enrage, so rage spreads between enemies through EnemyAI.
 * SwitchMode toggles the modes, and leaving rage ends chasing and attacking. Night multiplies both
 * speeds by nightSpeedIncrease, already at Start if night has fallen.
 */
using UnityEngine;

public class EnemyModes : MonoBehaviour {
    public ActionMode walk;
    public ActionMode rage;
    public ActionMode currentMode;
    public float nightSpeedIncrease;

    public GameObject gameManager;

    void Start () {
        gameManager = GameObject.Find("GameManager");
        walk = new ActionMode(1, 0, "Walk");
        rage = new ActionMode(3, 3, "Rage");
        currentMode = walk;

        // Needs an object named GameManager that carries a Daylight component.
        if (gameManager.GetComponent<Daylight>().isNight == true)
            SetNightBehaviour();
    }

    public class ActionMode
    {
        public float speed;
        public float detectionRange;
        public string modeName;

        public ActionMode(float _speed, float _range, string _name)
        {
            speed = _speed;
            detectionRange = _range;
            modeName = _name;
        }
    }


	void Update () {

        if (currentMode == rage)
        {
            GetDetected();
        }
    }

    public void SetNightBehaviour()
    {
        // Each call compounds: two calls with 1.5 give 2.25 times the base speed.
        walk.speed *= nightSpeedIncrease;
        rage.speed *= nightSpeedIncrease;
    }

    void GetDetected()
    {
        // The enemy's own collider is found too, but its Enrage does nothing while it is raging,
        // since that acts only in walk.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, currentMode.detectionRange);
        foreach (var col in hitColliders)
        {
            if (col.gameObject.tag.Equals("Enemy"))
            {
                // Enemy-tagged colliders are expected to carry an EnemyAI, since the result is
                // used without a null check.
                col.gameObject.GetComponent<EnemyAI>().Enrage(false);
            }
        }
    }

    public void SwitchMode()
    {
        if (currentMode == walk)
        {
            currentMode = rage;
        }
        else
        {
            currentMode = walk;
            GetComponent<EnemyControl>().EndChasing();
            GetComponent<EnemyAttack>().EndAttacking();
        }   
    }
}
