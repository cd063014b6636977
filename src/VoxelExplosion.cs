/*
 * Turns a set of block rigidbodies into a one-shot voxel burst. Start scales, weights and randomly
 * colours each block. The Space key or Trigger then enables gravity and pushes every block away
 * from this object's position, and the whole object is destroyed decayTime seconds later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VoxelExplosion : MonoBehaviour
{
	public Rigidbody[] blockRigids;

	public Color[] voxelColors;

	public float blastForce;
	public float blastRange;
	public float decayTime;
	public float mass;
	public float size;

    // Start is called before the first frame update
    void Start()
    {
		SetColors(voxelColors);
		SetCubes(mass, size);
	}

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)){
        	Explode(blastForce, blastRange);
        }
    }

    public void Trigger()
    {
    	Explode(blastForce, blastRange);
    }

    private void SetCubes (float _mass, float _size)
    {
		foreach (Rigidbody rb in blockRigids){
			rb.transform.localScale = new Vector3(_size, _size, _size);
			rb.mass = _mass;
		}
    }

	private void SetColors (Color[] cols)
	{
		foreach (Rigidbody rb in blockRigids){
			// Each block draws its own colour from voxelColors, so neighbouring blocks may share a
			// colour.
			int randomCol = UnityEngine.Random.Range(0, voxelColors.Length);
			Color color = voxelColors[randomCol];
			rb.GetComponent<MeshRenderer>().material.color = color;
		}
	}

	private void Explode(float force, float range)
	{
		foreach (Rigidbody rb in blockRigids){
			rb.useGravity= true;
			// The force falls off with distance from this transform, and blocks beyond range get
			// none.
			rb.AddExplosionForce(force, transform.position, range);
		}
		StartCoroutine(Decay());
	}

	private System.Collections.IEnumerator Decay()
	{
		yield return new WaitForSeconds(decayTime);
		Destroy(gameObject);
	}
}
