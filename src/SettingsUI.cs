/*
 * Lets a settings panel show and change the run's music and sound volumes, stored on the
 * RunManager object found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : MonoBehaviour
{
    public RunManager run;
    public Slider musicSlider;
    public Slider soundSlider;

    /// <summary>
    /// Start copies the stored volumes into both sliders the first time the panel is active.
    /// </summary>
    void Start() {
        run = GameObject.Find("RunManager").GetComponent<RunManager>();
        musicSlider.value = run.musicVolume;
        soundSlider.value = run.soundVolume;
    }

    public void LoadSettings() {
        gameObject.SetActive(true);
    }

    public void CloseSettings() {
        gameObject.SetActive(false);
    }

    public void AdjustMusic(Slider slider) {
        run.AdjustVolume("music", slider.value);
    }

    public void AdjustSound(Slider slider) {
        run.AdjustVolume("sound", slider.value);
    }

}
