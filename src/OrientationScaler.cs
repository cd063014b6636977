/*
 * Keeps the view matched to the screen orientation. Start, and Update whenever Screen.orientation
 * differs from the last value seen, call ChangeOrientation; the A and D keys force landscape or
 * portrait. ChangeOrientation settles a portrait flag and passes it to one of three handlers
 * chosen by the active scene's build index. Those handlers either swap which title object is
 * active or set the camera's field of view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OrientationScaler : MonoBehaviour
{
    private ScreenOrientation lastScreen;
    private bool orientPortrait;

    public GameObject titleScreenVert;
    public GameObject titleScreenHor;
    public Camera cam;

    void Start() {
        lastScreen = Screen.orientation;
        ChangeOrientation();
    }

    void Update()
    {
        // lastScreen is refreshed only at the end of ChangeOrientation, so this branch runs once
        // per orientation change.
        if(lastScreen != Screen.orientation) {
            ChangeOrientation();
        }
        
        // A and D set the flag first, but ChangeOrientation overwrites it under LandscapeLeft or
        // Portrait, so the keys only take effect under other orientations.
        if(Input.GetKeyDown(KeyCode.A)) {
            orientPortrait = false;
            ChangeOrientation();
        }

        if(Input.GetKeyDown(KeyCode.D)) {
            orientPortrait = true;
            ChangeOrientation();
        }
        
    }

    private void ChangeOrientation() {
        Scene scene = SceneManager.GetActiveScene();

        if(Screen.orientation == ScreenOrientation.LandscapeLeft) {
            orientPortrait = false;
        }
        if(Screen.orientation == ScreenOrientation.Portrait) {
            orientPortrait = true;
        }

        if(scene.buildIndex == 0) {
            ChangeOrientationTitle(orientPortrait);
        }

        if(scene.buildIndex == 1 || scene.buildIndex == 3) {
            ChangeOrientationGame(orientPortrait);
        }

        if(scene.buildIndex == 2 || scene.buildIndex == 4 || scene.buildIndex == 5) {
            ChangeOrientationShop(orientPortrait);
        }

        lastScreen = Screen.orientation;

    }

    private void ChangeOrientationGame(bool portrait) {
        if(portrait) {
            cam.fieldOfView = 60f;
        } else {
            cam.fieldOfView = 44f;
        }
    }

    private void ChangeOrientationTitle(bool portrait) {
        titleScreenVert.SetActive(portrait);
        titleScreenHor.SetActive(!portrait);
    }

    private void ChangeOrientationShop(bool portrait) {
        if(portrait) {
            cam.fieldOfView = 88f;
        } else {
            cam.fieldOfView = 60f;
        }
    }

}
