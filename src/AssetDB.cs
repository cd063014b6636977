/*
 * Holds an editor-assigned array of obstacle art assets and has no behaviour of its own.
 */
using UnityEngine;

public class AssetDB : MonoBehaviour
{
	public ArtAsset[] obstacleAssets;
}
