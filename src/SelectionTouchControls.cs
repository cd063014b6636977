/*
 * Turns a horizontal swipe on the selection screen into a call on SelectionUI. Each LateUpdate
 * records the start and end of touch 0. On the frame that touch ends, GetSwipeDirection builds a
 * unit vector and ConvertDirection snaps it to left, up, right or down. A swipe snapped left calls
 * SelectionToRight and one snapped right calls SelectionToLeft; up and down do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectionTouchControls : MonoBehaviour
{
    
    private Vector3 swipeDirection;

    private Vector3 touchStartPos;
    private Vector3 touchEndPos;

    public SelectionUI ui;

    void LateUpdate() {

        if(IsPressing()) {
            UpdateTouchPos();
        }

        // StopsPressing is true only when a touch ends, so the arrow-key checks in
        // GetSwipeDirection count only if a key goes up in that same frame.
        if(StopsPressing()) {
            UpdateTouchPos();
            Vector3 swipe = GetSwipeDirection();
            if(swipe != Vector3.zero) {
                if(ConvertDirection(swipe) == Vector3.left) {
                    ui.SelectionToRight();
                }
                if(ConvertDirection(swipe) == Vector3.right) {
                    ui.SelectionToLeft();
                }
            }

        }

    }

    private void UpdateTouchPos() {
        if(Input.touchCount > 0) {
            switch(Input.GetTouch(0).phase) {
                case TouchPhase.Began:
                    touchStartPos = Input.GetTouch(0).position;
                    // Setting the end to the start on Began gives a tap without movement zero
                    // length, so it fails the 100-pixel test.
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
        // Drags of 100 pixels or less give zero, which LateUpdate skips.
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
            // With a strict comparison, ties go to the earlier entry in left, up, right, down
            // order: a diagonal 45 degrees between left and down snaps left.
            if(angle < leastAngle) { // if input direction is closest to the new available direction we're iterating over, return that
                leastAngle = angle;
                newDirection = availableDirs[i];
            }

        }

        return newDirection;
    }

    private bool IsPressing() {
        bool pressing = false;
        if(Input.touchCount > 0) {
            pressing = true;
        }
        return pressing;
    }

    private bool StopsPressing() {
        bool stops = false;
        if(Input.touchCount > 0) {
            if(Input.GetTouch(0).phase == TouchPhase.Ended) {
                stops = true;
            }
        }
        return stops;
    }
}
