using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns zombies one at a time inside the box described by this object's scale, once every
/// TimeSpawn seconds, until ZombiesToSpawn reaches zero.
/// </summary>
public class ZombieSpawner : MonoBehaviour {
	public ZombieManager ZM;
	public ZombieSpawnersManager ZSM;
	public GameObject FirstPosToGo;

	public GameObject[] ZombiePrefabs;
	public ObscuredFloat TimeSpawn = 3f;
	public ObscuredInt ZombiesToSpawn = 0;

	List<GameObject> spawnList = new List<GameObject>();

	float timetemp;
	int indexSpawn;
	[Tooltip("Может быть изменен скриптом, контролирующим спавнеры")] public bool EnableOnStart;
	public Color colorZone;
	public string nameZone;
	public float SphereRadius = 2f;
	public bool pause;
	private float remainedTime = -1;

	void Start () {
		// The first prefab is picked once here and picked again after each spawn attempt, and
		// again at once when the pick is a null entry.
		indexSpawn = Random.Range (0, ZombiePrefabs.Length);
		timetemp = Time.time;
	}

	void Update () {
		if (!EnableOnStart) {
			return;
		}

		// While paused, the time left until the next spawn is kept; on resume the timer is moved
		// so that same amount remains. Example: 1s left at pause gives a spawn 1s after resume.
		if (pause) {
			if (remainedTime == -1) {
				remainedTime = timetemp + TimeSpawn - Time.time;
			}
			return;
		} else {
			// -1 marks "no saved time". A saved value of exactly -1 would be treated as nothing
			// saved.
			if (remainedTime != -1) {
				timetemp = Time.time + remainedTime - TimeSpawn;
				remainedTime = -1;
			}
		}

		//Если по какой то причине префаб удален, выходим из функции
		if ( ZombiePrefabs[indexSpawn] == null ) {
			indexSpawn = Random.Range (0, ZombiePrefabs.Length);
			return;
		}

		if (Time.time > timetemp + TimeSpawn && ZombiesToSpawn > 0) {
			timetemp = Time.time;
			// The offsets are cast to int, so a scale of 5 gives a range of -2 to 2. Both ranges
			// use the int Random.Range overload, whose upper end is exclusive, hence the + 1. A
			// scale under 2 always gives 0.
			Vector3 spawnPos = DetectGround (transform.position + new Vector3 (Random.Range (-(int)(transform.localScale.x / 2), (int)(transform.localScale.x / 2) + 1), 0f, Random.Range ((int)(-transform.localScale.z / 2), (int)(transform.localScale.z / 2) + 1)));
			ZombieAi tempZombiePref = ZombiePrefabs [indexSpawn].GetComponent<ZombieAi> ();

			// The count drops only when the manager accepts the request, so a refused spawn is
			// tried again on the next interval.
			if (ZM.RequestToSpawnZombie (tempZombiePref, spawnPos, FirstPosToGo)) {
				ZombiesToSpawn--;
			}

			indexSpawn = Random.Range (0, ZombiePrefabs.Length);
		}
	}

	void OnDrawGizmos () {
	}

	public void Activate () {
		EnableOnStart = true;
	}

	Vector3 DetectGround (Vector3 position) {
		// Casts straight down up to 1000 units; if nothing is hit, the unadjusted point is used.
		Ray ray = new Ray(position, -Vector3.up);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 1000)) {
			return hit.point;
		}
		return position;
	}
}
