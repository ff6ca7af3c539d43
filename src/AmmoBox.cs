/*
 * Runs a pay-for-a-random-gun box. Pressing the interact action inside the trigger spends gunCost
 * points, opens the cap, raises the guns and flickers through random children of gunsParent until
 * one is settled. A second press hands that gun's id to GM and closes the box; otherwise a
 * 15-second timer closes it without giving the gun. TriggerEnterExit calls the OnTriggers methods,
 * which set isEntered and the UI prompt that Update relies on. isGivingGun stays true from
 * purchase until the closing cap animation ends, so no second purchase can start in between.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AmmoBox : MonoBehaviour {
	public RandomSoundPlayer RSP, RSP2, RSP3;

	public UIManager UIM;
	public GunMngr GM;

	[Header("Box Parameters")]
	public GameObject boxCap;

	public Vector3 defaultPosition;
	public Vector3 openedPositions;
	public Vector3 openedRotations;

	[Header("Inside Parameters")]
	public Light pointLight;
	public GameObject gunsParent;
	public Vector3 gunsDefaultPos;
	public Vector3 gunsUpPos;

	[Header("Box Parameters")]
	public ObscuredInt gunCost = 1000;
	public float timeToGive = 5f;

	private bool isGivingGun;
	private bool gunShown;
	Coroutine  waitToCloseBox, RandomWpn;

	/// <summary>
	/// Index of the gunsParent child shown at the moment; once the cycle ends it names the gun
	/// handed over, and CloseBox hides that child again.
	/// </summary>
	int randomValue;

	void Start () {
		boxCap.transform.localPosition = defaultPosition;
		boxCap.transform.localRotation = Quaternion.Euler (Vector3.zero);
		gunsParent.transform.localPosition = gunsDefaultPos;

	}

	void Update () {
		if (TouchControlsKit.TCKInput.GetAction ("InteractBtn", TouchControlsKit.EActionEvent.Down) && isEntered == true) {
			// isGivingGun lets the take-gun press through even when points are now below gunCost
			// after paying.
			if (UIM.GetPoints () >= gunCost || isGivingGun == true) {
				if (gunShown == false) {
					if (isGivingGun == false) {
						UIM.DecresePoints (gunCost);
						RSP2.PlaySound ();
						RSP3.PlaySound ();
						GiveGun ();
					}
				} else {
					Debug.Log ("отдаю оружие и закрываюсь");
					RSP.PlaySound ();
					StopCoroutine (waitToCloseBox);
					GM.TakeGunFromBox (gunsParent.transform.GetChild (randomValue).GetComponent<AmmoBoxGun> ().gunId);
					CloseBox ();
					gunShown = false;
					UIM.HideAllText (true);
				}
			} else {
				UIM.NotEnoughPointsDisapear (5f);
				Debug.Log ("нет денег");
			}
		}
	}

	[HideInInspector]
	public bool isEntered;

	public void OnTriggersEnter () {
		if (gunShown == false) {
			UIM.ShowInteractBtn (true, 1, gunCost);
		} else {
			UIM.ShowInteractBtn (true, 2);
		}

		isEntered = true;
	}

	public void OnTriggersExit () {
		UIM.ShowInteractBtn (false, 1);
		isEntered = false;
	}

	public void OnTriggersStay () {
		if (gunShown == true) {
			UIM.ShowInteractBtn (true, 2);
		}		
	}

	void GiveGun () {
		Debug.Log ("GiveGun Function");
		isGivingGun = true;
		StartCoroutine (MoveGO (boxCap.transform, openedPositions, openedRotations, 1f, false, false));
		// The guns rise over timeToGive, the same span RandomWeapon cycles for, so the pick is
		// settled about when callClose sets gunShown.
		StartCoroutine (MoveGO (gunsParent.transform, gunsUpPos, Vector3.zero, timeToGive, true, false));
		RandomWpn = StartCoroutine (RandomWeapon ());
		pointLight.gameObject.SetActive (true);
	}

	IEnumerator MoveGO (Transform fromPosition, Vector3 toPosition, Vector3 toRotation, float duration, bool callClose, bool callEnd) {
		float counter = 0;

		//Get the current position of the object to be moved
		Vector3 startPos = fromPosition.localPosition;
		Vector3 startRot = fromPosition.localRotation.eulerAngles;

		while (counter < duration) {
			counter += Time.deltaTime;
			// Vector3.Lerp clamps t to 1, so the last step lands exactly on the target even when
			// counter overshoots duration.
			fromPosition.localPosition = Vector3.Lerp (startPos, toPosition, counter / duration);
			fromPosition.localRotation = Quaternion.Euler (Vector3.Lerp (startRot, toRotation, counter / duration));
			yield return null;
		}

		if (callClose == true) {
			Debug.Log ("gunShown true бля");
			waitToCloseBox = StartCoroutine (WaitToCloseBox (15f));
			gunShown = true;

			if (isEntered == true) {
				UIM.ShowInteractBtn (true, 2);
			}
		}

		if (callEnd == true) {
			pointLight.gameObject.SetActive (false);
			isGivingGun = false;
			gunShown = false;

			if (gunShown == false && isEntered == true) {
				UIM.ShowInteractBtn (true, 1, gunCost);
			} else if (gunShown == true && isEntered == true) {
				UIM.ShowInteractBtn (true, 2);
			}
		}
	}

	IEnumerator WaitToCloseBox (float timeAfter) {
		yield return new WaitForSeconds (timeAfter);
		CloseBox ();
		gunShown = false;
	}

	IEnumerator RandomWeapon () {
		int y = 1;
		float startTime = Time.time;

		while (Time.time < startTime + timeToGive) {
			gunsParent.transform.GetChild (randomValue).gameObject.SetActive (false);
			// The int overload of Random.Range excludes its upper end, so indices run from 1 to
			// childCount-1 and the cycle never shows child 0.
			randomValue = Random.Range (1, gunsParent.transform.childCount);
			gunsParent.transform.GetChild (randomValue).gameObject.SetActive (true);

			// The wait grows by two frames each round (1, 3, 5 and so on), so swaps come after 1,
			// 4, 9 and 16 frames and the flicker slows down.
			for (int i = 0; i < y; i++) {
				yield return new WaitForEndOfFrame ();
			}
			y += 2;
		}

		StopCoroutine (RandomWpn);
		yield return null;
	}

	void CloseBox () {
		Debug.Log ("функция закрытия коробки");
		gunsParent.transform.GetChild (randomValue).gameObject.SetActive (false);
		StartCoroutine (MoveGO (boxCap.transform, defaultPosition, Vector3.zero, 1f, false, true));
		// The guns drop back at once while only the cap is animated; the callEnd flag on that
		// animation clears the busy state.
		gunsParent.transform.localPosition = gunsDefaultPos;
	}
}
