using UnityEngine;

public class ArrowEffect : MonoBehaviour {
    public float timer;
    public Vector3 shelterPos;


    // Use this for initialization
    void Start () {
        // Needs a GameObject named "Shelter". Otherwise Find returns null and this throws. The
        // arrow is aimed only once, here.
        shelterPos = GameObject.Find("Shelter").transform.position;

        Vector3 fromVector = Vector3.up;   // 2D vector pointing straight up
        Vector3 toVector = shelterPos - this.transform.position;     // 2D vector from A to B
        float angle = GetSignedAngle(fromVector, toVector);
        this.transform.RotateAround(this.transform.position, Vector3.forward, angle);
    }

    /// <summary>
    /// Returns a signed angle in the XY plane. Positive turns toward the left, matching a rotation
    /// about +z. For example, up to right gives -90.
    /// </summary>
    private float GetSignedAngle(Vector3 a, Vector3 b)
    {
        Vector3 an = Vector3.Cross(Vector3.forward, a);
        float theta = Vector3.Angle(b, a); // returns unsigned angle between a and b
        float signedTheta = Mathf.Sign(Vector3.Dot(b, an)) * theta;
        return signedTheta;
    } 
}
