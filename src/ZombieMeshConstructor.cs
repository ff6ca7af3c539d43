/*
 * Builds a zombie's look by taking one random head, body and legs renderer from the children of
 * the three roots. It hands those three objects to the mesh baker, which clears its previous mesh
 * and applies the new combination. Start caches the renderers and makes the first pick.
 */
using UnityEngine;
using UnityEngine.AI;
using DigitalOpus.MB.Core;

public class ZombieMeshConstructor : MonoBehaviour {
	[Header("Managers&Scripts")]
	public MB3_MeshBaker meshBaker;

	[Header("Modular Parts")]
	public GameObject HeadRoot;
	public GameObject BodiesRoot;
	public GameObject LegsRoot;

	public Renderer[] Heads;
	public Renderer[] Bodies;
	public Renderer[] Legs;

	private bool isChanging;

	void Start () {
		Heads = new Renderer[HeadRoot.transform.childCount];
		Bodies = new Renderer[BodiesRoot.transform.childCount];
		Legs = new Renderer[LegsRoot.transform.childCount];

		// Every child needs a Renderer, because ChangeZombieLook reads the gameObject of each
		// cached entry.
		for (int i = 0; i < HeadRoot.transform.childCount; i++) {
			Heads [i] = HeadRoot.transform.GetChild (i).GetComponent<Renderer> ();
		}

		for (int i = 0; i < BodiesRoot.transform.childCount; i++) {
			Bodies [i] = BodiesRoot.transform.GetChild (i).GetComponent<Renderer> ();
		}

		for (int i = 0; i < LegsRoot.transform.childCount; i++) {
			Legs [i] = LegsRoot.transform.GetChild (i).GetComponent<Renderer> ();
		}

		ChangeZombieLook ();
	}

	public void ChangeZombieLook () {
		if (isChanging == true) {
			return;
		}

		isChanging = true;
		GameObject[] go3 = new GameObject[3];
		// The int overload of Random.Range excludes its upper end, so each pick falls between 0
		// and Length-1.
		int rn = Random.Range(0, Heads.Length);
		go3 [0] = Heads [rn].gameObject;
		rn = Random.Range(0, Bodies.Length);
		go3 [1] = Bodies [rn].gameObject;
		rn = Random.Range(0, Legs.Length);
		go3 [2] = Legs [rn].gameObject;

		meshBaker.ClearMesh ();
		meshBaker.AddDeleteGameObjects (go3, null, false);
		meshBaker.Apply ();
		isChanging = false;
	}
}
