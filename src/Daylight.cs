/*
 * Runs the day countdown and the change to night. Once SetUp enables it, Update counts dayTimer
 * down, shows it on the sunset UI and gives a single warning between 15 and 5 seconds. At zero it
 * disables itself and starts the Sunset coroutine. Sunset switches the audio to night sounds and
 * fades the sun and ambient light in 0.05 steps every 0.05 seconds, then calls SetNight. SetNight
 * blacks out ambient light, swaps the camera profile and turns on the flashlight. It also calls
 * SetNightBehaviour on each tagged enemy with an EnemyScript, calls SwapTimeForCrates if a
 * LevelGenerator is present, and gives the player the Compass power-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class Daylight : MonoBehaviour
{
    public bool isEnabled;
    public float dayTimer;
    public Light sun;
    public Light ambient;
    public bool isNight;
    public GameObject flashlight;
    public CameraScript sceneCam;

    /// <summary>
    /// Set once the warning has shown; nothing here clears it.
    /// </summary>
    private bool warned;

    public string[] nightSounds;


    public GameUI ui;

    public void SetUp(float dayTime)
    {
        dayTimer = dayTime;
        isEnabled = true;
    }

    private void WarningMessage()
    {
        GetComponent<GameManager>().run.canvas.GetComponent<FloatingTextController>().CreateText(3, "It's getting dark...", true);
        warned = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isEnabled)
        {
            if (!isNight)
            {
                if (dayTimer > 0)
                {
                    CountdownToNight();
                }
                else
                {
                    // Clamping to zero and disabling makes the Sunset coroutine start just once,
                    // since Update then skips this branch.
                    dayTimer = 0;
                    isEnabled = false;
                    StartCoroutine(Sunset());
                }
            }
        }
    }

    void CountdownToNight()
    {
        dayTimer -= Time.deltaTime;
        ui.timeToSunset.text = Mathf.Round(dayTimer).ToString();

        // For example, with a day of 20 seconds the warning appears on the first frame dayTimer
        // drops below 15.
        if (dayTimer < 15 && dayTimer > 5 && !warned)
            WarningMessage();
    }

    void SetNight()
    {
        ambient.intensity = 0;
        RenderSettings.ambientLight = Color.black;
        sceneCam.NightVision();
        isNight = true;
        flashlight.SetActive(true);

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemies)
        {
            if (enemy.GetComponent<EnemyScript>() != null)
            {
                enemy.GetComponent<EnemyScript>().SetNightBehaviour();
            }
        }

        if (GetComponent<LevelGenerator>() != null)
            GetComponent<LevelGenerator>().SwapTimeForCrates();

        GameObject.Find("Player").GetComponent<PlayerLooting>().ApplyPowerUp("Compass");
    }

    IEnumerator Sunset()
    {
        sceneCam.GetComponentInChildren<SoundScript>().PlayAudioClip("transition", "ambientSounds");
        sceneCam.GetComponentInChildren<SoundScript>().PlayRandomLoop(nightSounds, "ambientSounds", 20, 40);
        sceneCam.GetComponentInChildren<SoundScript>().PlayAudioClip("nightLoop", "ambientFoley");
        sceneCam.GetComponentInChildren<SoundScript>().GetSource("music").clip = sceneCam.GetComponentInChildren<SoundScript>().GetClip("musicNight");
        sceneCam.GetComponentInChildren<SoundScript>().GetSource("music").Play();

        // With the sun at intensity 1 this takes about 20 steps, roughly one second. The ambient
        // light also orbits this object by -1 degree about the y axis on each step.
        while (sun.intensity > 0)
        {
            if (ambient.intensity > 0)
                ambient.intensity -= 0.05f;

            sun.intensity -= 0.05f;

            ambient.transform.RotateAround(this.transform.position, Vector3.up, -1);
            yield return new WaitForSeconds(0.05f);
        }
        SetNight();
    }

    /// <summary>
    /// Has no effect once the sunset has begun, because Update no longer reads dayTimer after
    /// isEnabled is cleared.
    /// </summary>
    public void ExtraTime(float amount)
    {
        dayTimer += amount;
    }


}
