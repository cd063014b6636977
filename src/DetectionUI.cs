using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no members; attaching it adds no behaviour at all.
/// </summary>
public class DetectionUI : MonoBehaviour {
}
