using UnityEngine;
using System.Collections;

/// <summary>
/// Plays three scenes in order on fixed timers. cams needs at least three entries and points at
/// least seven (indices 0 to 6).
/// </summary>
public class DirectorScript : MonoBehaviour
{
    public Camera[] cams;
    public Transform[] points;
    public GameObject zombieGroup1, zombieGroup2, zombieGroup3;
    public GameObject[] zombies1, zombies2, zombies3, chars1, chars2, chars3;

    void Start()
    {
        StartCoroutine(PlayAllScenes());
    }

    /// <summary>
    /// Later scenes start after fixed delays, not when the earlier scene's camera finishes.
    /// Changing a scene's timing means changing these waits too.
    /// </summary>
    IEnumerator PlayAllScenes()
    {
        // Start the first scene coroutine
        StartCoroutine(FirstScene());

        // Wait for 13 seconds after the first scene coroutine has started
        yield return new WaitForSeconds(13f);
        zombieGroup1.SetActive(false);
        foreach (GameObject go in chars1)
            go.SetActive(false);

        // Start the second scene coroutine
        StartCoroutine(SecondScene());

        // Wait for 10 seconds after the second scene coroutine has started
        yield return new WaitForSeconds(10f);
        zombieGroup2.SetActive(false);

        // Start the third scene coroutine
        StartCoroutine(ThirdScene());
    }

    IEnumerator FirstScene()
    {
        zombieGroup1.SetActive(true);
        foreach (GameObject go in zombies1)
        {
            go.SetActive(true);
            go.GetComponent<MovieZombie>().Initiate();
        }
        foreach (GameObject go in chars1)
        {
            go.SetActive(true);
            go.GetComponent<MovieCharacter>().Initiate();
        }

        SwitchCamera(0);
        cams[0].transform.position = points[0].position;
        yield return new WaitForSeconds(2f);
        // Move the camera towards the target point
        StartCoroutine(CameraMoveTowards(cams[0], points[1].position, Time.deltaTime * 0.5f));
        // The 0.3 threshold must match CameraMoveTowards. A smaller value here would wait forever
        // once the mover stops.
        while (Vector3.Distance(points[1].position, cams[0].transform.position) > 0.3f)
        {
            yield return null;
        }

        // Once camera has reached the end point, move towards crowd
        StartCoroutine(CameraMoveTowards(cams[0], points[2].position, Time.deltaTime));
        // The field of view change runs alongside the move, not after it.
        StartCoroutine(ChangeFOV(cams[0], 50f));
        while (Vector3.Distance(points[2].position, cams[0].transform.position) > 0.3f)
        {
            yield return null;
        }
    }

    IEnumerator SecondScene()
    {
        zombieGroup2.SetActive(true);
        foreach (GameObject go in zombies2)
        {
            go.SetActive(true);
            go.GetComponent<MovieZombie>().Initiate();
        }
        foreach (GameObject go in chars2)
        {
            go.SetActive(true);
            go.GetComponent<MovieCharacter>().Initiate();
        }

        SwitchCamera(1);
        cams[1].transform.position = points[3].position;
        yield return new WaitForSeconds(3f);
        StartCoroutine(CameraMoveTowards(cams[1], points[4].position, Time.deltaTime * 0.8f));
        StartCoroutine(CameraTilt(cams[1], Vector3.back, 50f));
        while (Vector3.Distance(points[4].position, cams[1].transform.position) > 0.3f)
        {
            yield return null;
        }
    }

    IEnumerator ThirdScene()
    {
        zombieGroup3.SetActive(true);
        foreach (GameObject go in zombies3)
        {
            go.SetActive(true);
            go.GetComponent<MovieZombie>().Initiate();
            go.GetComponent<MovieZombie>().Chase();
        }
        foreach (GameObject go in chars3)
        {
            go.SetActive(true);
            go.GetComponent<MovieCharacter>().Initiate();
        }

        SwitchCamera(2);
        cams[2].transform.position = points[5].position;
        yield return new WaitForSeconds(2f);
        // Move the camera towards the target point
        StartCoroutine(CameraMoveTowards(cams[2], points[6].position, Time.deltaTime * 0.1f));
        while (Vector3.Distance(points[6].position, cams[2].transform.position) > 0.3f)
        {
            yield return null;
        }

        // Group 3 is hidden only after the camera reaches points[6].
        zombieGroup3.SetActive(false);
    }


    /// <summary>
    /// Each frame moves a fixed fraction of the remaining distance, so the camera slows near the
    /// target and never lands on it exactly. That is why it stops within 0.3. speed must be above 0
    /// or this never ends; values above 1 overshoot.
    /// </summary>
    IEnumerator CameraMoveTowards(Camera cam, Vector3 target, float speed)
    {
        // Move the camera towards the target point
        while (Vector3.Distance(target, cam.transform.position) > 0.3f)
        {
            // Calculate the direction to the target point
            Vector3 direction = target - cam.transform.position;

            // Move the camera in the direction of the target point
            cam.transform.position += direction * speed;

            yield return null;
        }
    }

    /// <summary>
    /// Turns a fixed 0.65 degrees per frame around a world-space axis. It can overshoot the target:
    /// 50 degrees takes 77 frames and ends at 50.05.
    /// </summary>
    IEnumerator CameraTilt(Camera cam, Vector3 axis, float degrees)
    {
        float degreesTilted = 0;
        float tiltAmount = 0.65f;
        // Tilt the camera until the given number of degrees is reached
        while (degreesTilted < degrees)
        {
            // Rotate the camera around its own position
            cam.transform.RotateAround(cam.transform.position, axis, tiltAmount);
            degreesTilted += tiltAmount;
            yield return null;
        }
    }

    /// <summary>
    /// Steps at most 0.5 per frame and stops once within 0.5 of the target.
    /// </summary>
    IEnumerator ChangeFOV(Camera cam, float targetValue)
    {
        while (Mathf.Abs(cam.fieldOfView - targetValue) > 0.5f)
        {
            cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, targetValue, 0.5f);
            yield return null;
        }
    }

    /// <summary>
    /// Enables only the camera at camIndex and disables the rest. camIndex must be a valid index
    /// into cams.
    /// </summary>
    void SwitchCamera(int camIndex)
    {
        foreach (Camera cam in cams)
        {
            if (cam == cams[camIndex])
            {
                cam.enabled = true;
            }
            else
            {
                cam.enabled = false;
            }
        }
    }
}
