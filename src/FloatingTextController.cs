/*
 * Spawns floating message and number prefabs as children of this object. CreateText stacks
 * messages: every earlier tracked text is shifted down before the new one is added to activeTexts.
 * Numbers are spawned without tracking, so AddRow never moves them and ResetAll never removes
 * them. ResetAll destroys the tracked texts but leaves their entries in the list, and AddRow's
 * null test then skips those entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingTextController : MonoBehaviour
{
    public GameObject textPrefabLarge;

    public GameObject textPrefabSmall;

    public GameObject numberPrefab;

    public Vector2 textPos;
    public Vector2 numberPos;

    public List<GameObject> activeTexts = new List<GameObject>();

    public void CreateText(float duration, string message, bool small)
    {

        GameObject newText = null;

        if (small)
        {
            newText = Instantiate(textPrefabSmall);
        }
        else
        {
            newText = Instantiate(textPrefabLarge);
        }

        // Passing false keeps the prefab's local layout relative to this parent instead of
        // preserving its world position.
        newText.transform.SetParent(transform, false);
        newText.GetComponent<FloatingText>().SetupText(duration, message);

        // AddRow runs before the new text joins the list, so only older messages move and the
        // newest stays at its prefab position.
        AddRow();

        activeTexts.Add(newText);


    }

    public void CreateNumber(string number, Vector2 start, Vector2 goal)
    {
        GameObject newNumber = Instantiate(numberPrefab);
        newNumber.transform.SetParent(transform, false);
        newNumber.GetComponent<FloatingNumber>().SetupNumber(number, start, goal);
    }

    private void AddRow()
    {
        foreach (GameObject text in activeTexts)
        {
            if (text != null)
            {
                Vector3 pos = text.transform.position;
                // Each new message pushes every older one down a further 20 world units, so the
                // third-newest message sits 40 units below its spawn point.
                pos.y -= 20;
                text.transform.position = pos;
            }
            
        }
    }

    public void ResetAll()
    {
         foreach (GameObject text in activeTexts)
        {
            Destroy(text);
        }
    }

    
}
