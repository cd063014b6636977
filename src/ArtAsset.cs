/*
 * Holds editor-set data for one placeable art asset: its grid positions, walkability, prefab and
 * orientation.
 */
using UnityEngine;

public class ArtAsset : MonoBehaviour {
	public Vector2[] positions;
	public bool walkable;
	public GameObject assetPrefab;
	public Vector3 orientation;
}
