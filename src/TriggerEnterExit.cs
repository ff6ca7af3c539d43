/*
 * Forwards trigger events from a collider to one of four handlers chosen by whatRoot: 0 box, 1
 * wall gun, 2 way, 3 barricade. Player-tagged colliders reach every handler, while enemy-tagged
 * ones reach only the barricade, which also receives the collider.
 */
using UnityEngine;

public class TriggerEnterExit : MonoBehaviour {
	[Tooltip("0 - box, 1 - wall weapon, 2 - way, 3 - breakable baricade")]
	public int whatRoot;

	public AmmoBox AB;
	public WallGun WG;
	public UnlockableWay UW;
	public BreakableBaricade BB;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			switch (whatRoot) {
			case 0:
				AB.OnTriggersEnter ();
				break;
			case 1:
				WG.OnTriggersEnter ();
				break;
			case 2:
				UW.OnTriggersEnter ();
				break;
			case 3:
				BB.OnTriggerEnterPlayer ();
				break;
			default:
				Debug.Log ("ЧТо то не так с тригером на вход");
				break;
			}
		}

		// This is not an else, so each tag is checked separately on every event.
		if (other.tag == "Enemy") {
			switch (whatRoot) {
				case 3:
					BB.OnTriggerEnterEnemy (other);
					break;
				default:
					break;
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag == "Player") {
			switch (whatRoot) {
			case 0:
				AB.OnTriggersExit ();
				break;
			case 1:
				WG.OnTriggersExit ();
				break;
			case 2:
				UW.OnTriggersExit ();
				break;
			case 3:
				BB.OnTriggerExitPlayer ();
				break;
			default:
				Debug.Log ("ЧТо то не так с тригером на выход");
				break;
			}
		}

		if (other.tag == "Enemy") {
			switch (whatRoot) {
			case 3:
				BB.OnTriggerExitEnemy (other);
				break;
			default:
				break;
			}
		}

	}

	void OnTriggerStay (Collider other) {
		if (other.tag == "Player") {
			// Only the box and the barricade react while the player stays; the wall gun and the
			// way ignore it.
			switch (whatRoot) {
			case 0:
				AB.OnTriggersStay ();
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				BB.OnTriggerStayPlayer ();
				break;
			default:
				Debug.Log ("ЧТо то не так с тригером на выход");
				break;
			}
		}
	}
}
