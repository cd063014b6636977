using UnityEngine;

/// <summary>
/// Has no members; attaching it adds no behaviour at all.
/// </summary>
public class RaycasterScript : MonoBehaviour {

}
