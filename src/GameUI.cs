/*
 * Drives the in-game HUD: the mode toggle bar and icon, ammo, health and time text, the pause,
 * shelter and death panels, and a red damage flash. Opening the pause panel or a dialog pauses the
 * Player's footsteps audio source and disables the mode button. HideShelterDialog and HitResume
 * undo both. The Player and GameManager objects are found by name on every call, and UI sounds
 * come from a SoundScript on this object or a parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class GameUI : MonoBehaviour
{
    // Toggle bar

    public Slider toggleProgress;

    public Image stealthImg, actionImg;

    public Image stealthBtnImg, actionBtnImg, modeIcon;

    public Sprite stealthSpr, actionSpr;

    public GameObject toggleGroup;


    // Panels

    public GameObject pausePanel;

    public GameObject exitGroup;

    public GameObject deathGroup;

    // Player info

    public Text ammoCurrent;

    public Text clipCurrent;

    public Text timeToSunset;

    public Text healthCurrent;

    public Text moneyCurrent;

    public Text crateCurrent;

    // Buttons
    public Button pauseButton;

    public Button resumeButton;

    public Button modeButton;
    
    // Other
    public GameObject damagePanel;

    public Color damageColor;

    // toggle bar
    public void HideToggle()
    {
        toggleGroup.SetActive(false);
    }

    public void ShowToggle()
    {
        toggleGroup.SetActive(true);
    }

    public void AdjustToggle(float progress, string currMode)
    {

        toggleProgress.value = progress;

        // Any mode string other than exactly "Stealth" shows the action image.
        if (currMode == "Stealth")
        {
            stealthImg.gameObject.SetActive(true);
            actionImg.gameObject.SetActive(false);
        }
        else
        {
            stealthImg.gameObject.SetActive(false);
            actionImg.gameObject.SetActive(true);
        }
    }

    public void AdjustModeIcon(string currMode)
    {
        // With no modeIcon assigned, the whole switch is skipped, including the button images and
        // the mode sound.
        if (modeIcon != null)
        {
            // In stealth the action button image is shown and the stealth one hidden, and the
            // reverse in any other mode, while the icon and sound match the current mode.
            if (currMode == "Stealth")
            {
                modeIcon.sprite = stealthSpr;

                stealthBtnImg.gameObject.SetActive(false);
                actionBtnImg.gameObject.SetActive(true);

                GetComponentInParent<SoundScript>().PlayAudioClip("stealthMode", "ui");
            }
            else
            {
                modeIcon.sprite = actionSpr;

                stealthBtnImg.gameObject.SetActive(true);
                actionBtnImg.gameObject.SetActive(false);

                GetComponentInParent<SoundScript>().PlayAudioClip("actionMode", "ui");
            }
        }
    }

    public void ToggleMode()
    {

        PlayerControls control = GameObject.Find("Player").GetComponent<PlayerControls>();

        // ChangeMode is skipped when the Player object has no PlayerControls component.
        if (control != null)
        {
            control.ChangeMode();
        }
    }

    public void ShowShelterDialog()
    {
        exitGroup.SetActive(true);
        GetComponentInParent<SoundScript>().PlayAudioClip("panel", "ui");

        // Footsteps are paused rather than stopped, so HideShelterDialog can resume the same
        // source with UnPause.
        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();

        modeButton.interactable = false;

    }

    public void HideShelterDialog()
    {
        exitGroup.SetActive(false);

        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").UnPause();

        modeButton.interactable = true;
    }

    public void ShowDeathDialog()
    {
        deathGroup.SetActive(true);
        GetComponentInParent<SoundScript>().PlayAudioClip("panel", "ui");

        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();

        modeButton.interactable = false;
    }

    public void HideDeathDialog()
    {
        // Only the panel is hidden; the paused footsteps and the disabled mode button stay as
        // ShowDeathDialog left them.
        deathGroup.SetActive(false);
    }

    public void HitPause()
    {
        GameObject.Find("GameManager").GetComponent<GameManager>().PauseGame(true);
        pauseButton.gameObject.SetActive(false);
        resumeButton.gameObject.SetActive(true);
        GetComponentInParent<SoundScript>().PlayAudioClip("click", "ui");

        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").Pause();

        pausePanel.SetActive(true);
        modeButton.interactable = false;

        // Pausing clears every floating message spawned through FloatingTextController.CreateText.
        GetComponentInParent<FloatingTextController>().ResetAll();


    }

    public void HitResume()
    {
        GameObject.Find("GameManager").GetComponent<GameManager>().PauseGame(false);
        pauseButton.gameObject.SetActive(true);
        resumeButton.gameObject.SetActive(false);

        pausePanel.SetActive(false);
        GetComponentInParent<SoundScript>().PlayAudioClip("click", "ui");
        
        GameObject.Find("Player").GetComponent<SoundScript>().GetSource("footsteps").UnPause();

        modeButton.interactable = true;
    }

    public void FlashDamageEffect ()
    {   
        // Color is a struct, so col is a copy; the coroutine changes only the copy and later
        // restores the untouched damageColor field.
        Color col = damageColor;



        damagePanel.GetComponent<Image>().color = col;
        StartCoroutine(DamageFlash(col));
    }

    IEnumerator DamageFlash(Color col)
    {
        // Eight steps: alpha rises by 0.1 for i = 0 to 3 and falls by 0.1 for i = 4 to 7. For
        // example, a start alpha of 0.2 runs 0.3, 0.4, 0.5, 0.6, then 0.5, 0.4, 0.3, 0.2.
        int frames = 8;
        for (int i = 0; i < frames; i++)
        {
            if (i < frames/2)
            {
                col.a += 0.1f;
            } 
            else
            {
                col.a -= 0.1f;
            }
            
            damagePanel.GetComponent<Image>().color = col;

            // Waiting for the end of each frame shows each alpha step for exactly one rendered
            // frame, so the flash lasts eight frames whatever the frame rate.
            yield return new WaitForEndOfFrame();
        }

        // A reset to the stored colour removes any float drift left after the eight steps.
        damagePanel.GetComponent<Image>().color = damageColor;
    }
}
