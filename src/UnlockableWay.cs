/*
 * Sells a one-time passage: paying pointsToUnlock while inside the trigger removes the blocking
 * meshes and activates every listed spawner. After the purchase isActive stays false, so the
 * trigger calls no longer show the prompt or set isEntered, and no second purchase can happen.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnlockableWay : MonoBehaviour {
	public ObscuredInt pointsToUnlock = 1250;
	public ZombieSpawner [] ZS;
	public UIManager UIM;
	[Tooltip("Прячем барикаду? или перемещаем в другое место?")]
	public bool isHiding;
	bool isEntered;
	public GameObject hidePos, BlockMeshes, UnBlockMeshes;

	public RandomSoundPlayer RSP;

	bool isActive = true;

	void Update () {
		if (TouchControlsKit.TCKInput.GetAction ("InteractBtn", TouchControlsKit.EActionEvent.Down) && isEntered == true) {
			if (UIM.GetPoints () >= pointsToUnlock) {
				UIM.DecresePoints (pointsToUnlock);
				OpenTheWay ();
				isActive = false;
				UIM.ShowInteractBtn(false, 1);
				isEntered = false;
				RSP.PlaySound ();
				if (ZS.Length == 0) {
					return;
				}
				// Null entries in ZS are skipped.
				foreach (ZombieSpawner ZSpawn in ZS) {
					if (ZSpawn != null) {
						ZSpawn.Activate ();
					}

				}
			} else {
				UIM.NotEnoughPointsDisapear (5f);
				Debug.Log ("нет денег");
			}
		}
	}

	public void OnTriggersEnter () {
		if (isActive) {
			UIM.ShowInteractBtn (true, 5, pointsToUnlock);
			isEntered = true;
		}
	}

	public void OnTriggersExit () {
		if (isActive) {
			UIM.ShowInteractBtn (false, 1);
			isEntered = false;
		}
	}

	void OpenTheWay () {
		if (isHiding == true) {
			// The target is the local position of hidePos, applied in the parent space of
			// BlockMeshes, so the two line up only when they share a parent. The meshes are
			// deactivated after the 3-second slide.
			StartCoroutine(MoveGO(BlockMeshes.transform, hidePos.transform.localPosition, Vector3.zero, 3f));
		} else {
			BlockMeshes.SetActive (false);
			if (UnBlockMeshes != null) {
				UnBlockMeshes.SetActive (true);
			}
		}

	}

	IEnumerator MoveGO (Transform fromPosition, Vector3 toPosition, Vector3 toRotation, float duration) {
		float counter = 0;

		//Get the current position of the object to be moved
		Vector3 startPos = fromPosition.localPosition;
		Vector3 startRot = fromPosition.localRotation.eulerAngles;

		while (counter < duration) {
			counter += Time.deltaTime;
			fromPosition.localPosition = Vector3.Lerp (startPos, toPosition, counter / duration);
			fromPosition.localRotation = Quaternion.Euler (Vector3.Lerp (startRot, toRotation, counter / duration));
			yield return null;
		}

		fromPosition.gameObject.SetActive (false);
	}
}
