using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    float timeLeft;
    public Text label;

    // Update is called once per frame
    void Update()
    {
        // Counts game time, so a paused game keeps the text on screen.
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Call right after creating it; the text goes after duration seconds unless ResetAll clears it
    /// earlier.
    /// </summary>
    public void SetupText(float duration, string message)
    {
        label.text = message;
        timeLeft = duration;
    }
}
