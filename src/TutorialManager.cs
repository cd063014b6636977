/*
 * Runs the scripted tutorial scene through trigger events. Start adjusts the sample zombie's
 * EnemyScript and gives the scene's canvas to the RunManager. TutorialCollider objects then call
 * ReceiveCollision with a name, and most names freeze time, show a text panel, play a UI sound,
 * pause the player's footsteps and lock the mode button; ResumeTutorial undoes that freeze. Update
 * shows one extra panel once the zombie is gone, and the Exit trigger saves progress before
 * EndTutorial loads scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public GameObject zombieInactive;
    public GameObject barrier;
    public GameObject barrierArrow;

    public Daylight dayLight;

    public bool gamePaused;

    public GameObject exitUI;

    public GameObject canvas;

    private RunManager run;

    void Start() {
        // Values of 9999 push the zombie's pause and rage cooldown far past a tutorial's length,
        // and currentMode is set to its stunned state.
        zombieInactive.GetComponent<EnemyScript>().PauseMoving(9999f);
        zombieInactive.GetComponent<EnemyScript>().rageCooldown = 9999f;
        zombieInactive.GetComponent<EnemyScript>().currentMode = zombieInactive.GetComponent<EnemyScript>().stunned;
        // The RunManager is found by object name, so the scene must contain an object named
        // RunManager with that component.
        run = GameObject.Find("RunManager").GetComponent<RunManager>();
        run.canvas = canvas;
    }

    void Update() {
        // Space skips the tutorial, marks it done and loads scene 2.
        if(Input.GetKey(KeyCode.Space)) {
            run.firstPlay = false;
            SceneManager.LoadScene(2);
            // LoadScene does not replace the scene at once, so this assignment still runs on the
            // same frame.
            run.currentScreen = 2;
        }
        // Unity's null check is true once the zombie has been destroyed; destroying the barrier at
        // the end makes the condition false afterwards, so this panel shows once.
        if(zombieInactive == null && barrier != null) {
            // A timeScale of 0 stops scaled time, while audio keeps playing, which is why the
            // footsteps source is paused by hand.
            Time.timeScale = 0f;
            gamePaused = true;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            // The text goes through GameManager's RunManager canvas, while the sound and mode
            // button use this component's canvas field.
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "Your gun makes you slower and louder! The circles around you indicates how much noise you make.", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
            barrierArrow.SetActive(true);
            Destroy(barrier);
        }
    }

    /// <summary>
    /// Reverses the panel freeze: restores timeScale 1, clears the text, unpauses footsteps,
    /// re-enables the mode button and plays the click sound; it does not hide exitUI or change the
    /// daylight.
    /// </summary>
    public void ResumeTutorial() {
        Time.timeScale = 1f;
        gamePaused = false;
        GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").UnPause();
        canvas.GetComponentInChildren<GameUI>().modeButton.interactable = true;
        canvas.GetComponent<SoundScript>().PlayAudioClip("click", "ui");
    }

    public void ReceiveCollision(string colliderName) {
        // Each name has its own branch; names not listed here change nothing, and a name matches
        // at most one branch.
        if(colliderName == "Start") {
            Time.timeScale = 0f;
            gamePaused = true;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "Find the shelter!", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        if(colliderName == "Zombie") {
            Time.timeScale = 0f;
            gamePaused = true;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "Better pull your gun - your character will attack Zombies when close enough!", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        if(colliderName == "Loot") {
            gamePaused = true;
            Time.timeScale = 0f;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "You just picked up a loot crate. Let's open it when you find the shelter!", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        if(colliderName == "Barrier") {
            gamePaused = true;
            Time.timeScale = 0f;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "It's getting dark! There will be way more Zombies at night!", false);
            // Only the Barrier and Night branches call dayLight.SetUp, with 4 and 0; Night neither
            // pauses the game nor shows text.
            dayLight.SetUp(4f);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        if(colliderName == "Night") {
            dayLight.SetUp(0f);
        }
        if(colliderName == "Shelter") {
            gamePaused = true;
            Time.timeScale = 0f;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "There! You found the shelter!", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        if(colliderName == "Compass") {
            gamePaused = true;
            Time.timeScale = 0f;
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().ResetAll();
            GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(1f, "The compass power up points you towards the shelter!", false);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
        // Marks the tutorial as done and saves it, with the character screen as the next one,
        // before showing the exit panel, so quitting from there keeps the progress.
        if(colliderName == "Exit") {
            run.firstPlay = false;
            run.currentScreen = 2;
            run.SaveRun();
            gamePaused = true;
            Time.timeScale = 0f;
            exitUI.SetActive(true);
            canvas.GetComponent<SoundScript>().PlayAudioClip("panel", "ui");
            GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();
            canvas.GetComponentInChildren<GameUI>().modeButton.interactable = false;
        }
    }

    /// <summary>
    /// Unlike the Space skip in Update, this neither clears firstPlay nor saves; the Exit branch
    /// does both.
    /// </summary>
    public void EndTutorial() {
        SceneManager.LoadScene(2);
        run.currentScreen = 2;
    }

}
