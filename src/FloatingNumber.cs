/*
 * Moves a UI text label from a start to a goal position at speed units per second, then destroys
 * it once within 0.5 of the goal. SetupNumber has to be called first to set the text, start and
 * goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingNumber : MonoBehaviour
{
    public float speed;
    Vector2 startPos;
    Vector2 goalPos;
    float destinationThresh = 0.5f;
    public Text label;

    // Update is called once per frame
    void Update()
    {
        Move(speed, goalPos);
    }

    public void SetupNumber(string _text, Vector2 _start, Vector2 _goal)
    {
        label.text = _text;
        this.GetComponent<RectTransform>().position = _start;
        goalPos = _goal;

    }

    void Move(float speed, Vector2 target)
    {


        // Converting to Vector2 drops z, so only screen x and y count toward the 0.5 threshold.
        if (Vector2.Distance(this.GetComponent<RectTransform>().position, goalPos) > destinationThresh)
        {
            // MoveTowards stops at the goal instead of overshooting it.
            this.GetComponent<RectTransform>().position = Vector2.MoveTowards(this.GetComponent<RectTransform>().position, goalPos, speed * Time.deltaTime);
        }
        else
        {
            Destroy(this.gameObject);
        }


    }
}
