/*
 * Turns arrow keys and single-finger swipes into one of four movement directions for
 * PlayerMovement, and keeps a charge value for the mode toggle shown by GameUI. Each LateUpdate
 * records touch positions while input is held. On the frame a key is released or touch 0 ends,
 * GetSwipeDirection builds a unit vector, ConvertDirection snaps it to left, up, right or down,
 * and ChangeDirection receives it with false. ChangeMode and ResetToggle are public entry points
 * that switch the mode or clear the charge and refresh the UI.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour
{
    private Vector3 swipeDirection;

    /// <summary>
    /// Seconds of charge added by IncrementToggle; togglePctg is this divided by
    /// toggleChargeThresh.
    /// </summary>
    public float toggleChargeCurrent;
    public float togglePctg;
    public float toggleChargeThresh;

    private Vector3 touchStartPos;
    private Vector3 touchEndPos;

    private bool keyIsPressed;

    public PlayerMovement move;
    public PlayerModes mode;
    public GameUI ui;

    /// <summary>
    /// Start replaces any inspector-set move and mode with components on this object; ui may stay
    /// null, and the toggle starts at zero with the current mode's name.
    /// </summary>
    void Start() {
        move = GetComponent<PlayerMovement>();
        mode = GetComponent<PlayerModes>();
        if(ui != null) {
            ui.AdjustToggle(0f, mode.currentMode.modeName);
            ui.AdjustModeIcon(mode.currentMode.modeName);
        }
    }

    void LateUpdate() {

        if(IsPressing()) {
            UpdateTouchPos();
        }

        if(StopsPressing()) {
            UpdateTouchPos();
            Vector3 swipe = GetSwipeDirection();
            if(swipe != Vector3.zero) {
                move.ChangeDirection(ConvertDirection(swipe), false);
            }

        }

    }

    public void ChangeMode() {
        mode.SwitchMode();
        ui.AdjustModeIcon(mode.currentMode.modeName);
    }

    private void IncrementToggle() {
        toggleChargeCurrent += Time.deltaTime;
        // For example, 0.5 s of charge with a threshold of 2 gives 0.25; nothing caps the ratio at
        // 1, and a zero threshold gives an infinite or NaN ratio.
        togglePctg = toggleChargeCurrent / toggleChargeThresh;
        if(ui != null) {
            ui.AdjustToggle(togglePctg, mode.otherMode.modeName);
        }
    }

    public void ResetToggle() {
        toggleChargeCurrent = 0f;
        togglePctg = 0f;
        if(ui != null) {
            ui.HideToggle();
            ui.AdjustToggle(0f, mode.otherMode.modeName);
        }
    }

    private void UpdateTouchPos() {
        if(Input.touchCount > 0) {
            switch(Input.GetTouch(0).phase) {
                case TouchPhase.Began:
                    touchStartPos = Input.GetTouch(0).position;
                    touchEndPos = Input.GetTouch(0).position;
                    break;
                case TouchPhase.Ended:
                    touchEndPos = Input.GetTouch(0).position;
                    break;
            }
        }
    }

    private Vector3 GetSwipeDirection() {

        Vector3 dir = Vector3.zero;

        if(Input.GetKeyUp(KeyCode.UpArrow)) {
            dir = Vector3.up;
        }
        if(Input.GetKeyUp(KeyCode.DownArrow)) {
            dir = Vector3.down;
        }
        if(Input.GetKeyUp(KeyCode.LeftArrow)) {
            dir = Vector3.left;
        }
        if(Input.GetKeyUp(KeyCode.RightArrow)) {
            dir = Vector3.right;
        }
        // A touch drag longer than 100 pixels overrides any arrow key read above; shorter drags
        // and frames with no touch keep the key result, and Normalize returns zero when nothing
        // was pressed.
        if(Input.touchCount > 0 && Vector3.Distance(touchStartPos, touchEndPos) > 100f) {
            dir = Vector3.Normalize(touchEndPos - touchStartPos);
            dir = new Vector3(dir.x, dir.y, 0f);
        }

        return Vector3.Normalize(dir);

    }

    private Vector3 ConvertDirection(Vector3 inputDir) { // converts the inputted direction to the nearest available direction
        Vector3 newDirection = Vector3.zero;
        Vector3[] availableDirs = new Vector3[4];
        availableDirs[0] = Vector3.left;
        availableDirs[1] = Vector3.up;
        availableDirs[2] = Vector3.right;
        availableDirs[3] = Vector3.down;
        float leastAngle = 180f; // largest possible angle to start with

        for(int i = 0; i < 4; i++) { 
            if(availableDirs[i] == inputDir) { // if direction matches, return it
                newDirection = inputDir;
                break;
            }
            
            float angle = Vector3.Angle(inputDir, availableDirs[i]);
            // Because the comparison is strict, ties go to the earlier entry: (0.707, 0.707, 0) is
            // 45 degrees from both up and right, and up wins.
            if(angle < leastAngle) { // if input direction is closest to the new available direction we're iterating over, return that
                leastAngle = angle;
                newDirection = availableDirs[i];
            }

        }

        return newDirection;
    }

    private bool IsPressing() {
        bool pressing = false;
        if(Input.anyKey == true) {
            pressing = true;
            keyIsPressed = true;
        }
        if(Input.touchCount > 0) {
            pressing = true;
        }
        return pressing;
    }

    private bool StopsPressing() {
        bool stops = false;
        // keyIsPressed remembers that a key was held, so a release is reported only on the first
        // frame with no key down.
        if(Input.anyKey == false && keyIsPressed == true) {
            stops = true;
            keyIsPressed = false;
        }
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                stops = true;
            }
        }
        return stops;
    }
}
