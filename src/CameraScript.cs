/*
 * Keeps the camera at a fixed offset from the player every frame. Zoom is set by moving the camera
 * along z and then recomputing that offset. Start places the camera at -distance on z and 2.5
 * below the player, then fixes the offset. NightVision swaps the post-processing profile to the
 * night one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class CameraScript : MonoBehaviour {

    public GameObject player;
    public bool onPlayer;
    private Vector3 offset;
    public float distance;

    public PostProcessingProfile dayEffects;
    public PostProcessingProfile nightEffects;
	// Use this for initialization
	void Start () {
        CenterOnPlayer();
        offset = transform.position - player.transform.position;
        ChangeZoom(-distance);
    }
	
	// Update is called once per frame
	void Update () {
        // The offset is applied every frame whatever onPlayer holds.
        transform.position = player.transform.position + offset;
        
    }

    public void FocusPlayer(bool focus)
    {
        onPlayer = focus;
    }

    public void NightVision()
    {
        GetComponent<PostProcessingBehaviour>().profile = nightEffects;
    }

    public void ChangeZoom(float zDistance)
    {
        Vector3 _temp = transform.position;
        _temp.z = zDistance;
        transform.position = _temp;

        // Recomputed so later frames keep the new z instead of snapping back to the old offset.
        offset = transform.position - player.transform.position;
    }

    void CenterOnPlayer()
    {
        //Changes z distance to camera distinace
        Vector3 _temp = player.transform.position;
        // Negative z puts the camera in front of the scene along the view axis.
        _temp.z = - distance;
        _temp.y = _temp.y - 2.5f;
        transform.position = _temp;
    }
}
