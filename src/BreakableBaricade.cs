/*
 * Manages a boarded opening that zombies batter down and the player repairs for points.
 * currentPlanks counts the intact planks. The Baked child at index currentPlanks-1 shows them as
 * one object, Parts children are the single planks that slide in during repair, and Particles
 * children burst when a plank breaks. While planks or a breakable window remain, the opening is
 * locked: the off-mesh link is off, entered zombies are sent to FirstPosToGo, and ZombieLogick
 * repeats every 2 seconds to make them attack or scream. Breaking the last barrier turns the link
 * on and asks zaim to update paths.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BreakableBaricade : MonoBehaviour {
	public enum WindowHeighType {
		low,
		def,
		high,
		near
	}

	public RandomSoundPlayer BreakSound;
	public RandomSoundPlayer SpendCoins;
	public GameObject FirstPosToGo;

	[Header("Managers")]
	public UIManager UIM;
	public ZombieAIManager zaim;
	[Header("Planks&ParticlesParents")]
	public GameObject Baked;
	public GameObject Parts;
	public GameObject Particles;
	public GameObject WindowParticles;
	private GameObject[] BakedArray, PartsArray, ParticlesArray;

	[Tooltip("ниже, галочка включения")] public GameObject BreakableWindow;
	[Tooltip("ниже, галочка включения")] public GameObject LightFX;

	[Header("WayParameters")]
	public ObscuredInt maxPlanks = 4;
	public ObscuredInt startPlanks;
	public ObscuredInt repearCost;
	/// <summary>
	/// Number of intact planks, from 0 to maxPlanks; MoveGO raises it when a slide starts and
	/// BreakPlank lowers it.
	/// </summary>
	private ObscuredInt currentPlanks;
	/// <summary>
	/// Count of plank slides still running; isRepearing clears only when it returns to zero.
	/// </summary>
	ObscuredInt curCor = 0;
	[Tooltip("выше, го окна")] public bool isItAWindow;
	public bool haveBreakableWindow;
	[Tooltip("выше, го с лучами света")] public bool isHaveLightFX;


	private bool isPlayerEntered;
	int playersCount;
	private bool isEnemyEntered;
	int enemysCount;
	bool isBtnShowing;
	[HideInInspector]public bool isRepearing;
	public bool isLockedForAI;
	float offsetApear = 3f;
	float timeToRepear = 2f;

	Coroutine ChoseZombie;
	bool isChoseRun;

	public WindowHeighType WindowType;
	public OffMeshLink OML;
	public ZombieAi zai_c;
	/// <summary>
	/// Zombies inside the trigger, each listed once; enemysCount is kept beside the list and drives
	/// the repair prompt.
	/// </summary>
	public List<ZombieAi> EnteredZombies;
	Coroutine delayBeforeAttack;
	bool isCorRun;


	void Start () {
		// Clamping keeps the Baked index startPlanks-1 inside the array. For example, startPlanks
		// 6 with maxPlanks 4 becomes 4 and shows BakedArray[3].
		if (startPlanks > maxPlanks) {
			startPlanks = maxPlanks;
		}

		if (startPlanks > 0) {
			isLockedForAI = true;
			if (OML != null) {
				OML.activated = false;
			}
		} else {
			isLockedForAI = false;
			if (OML != null) {
				OML.activated = true;
			}
		}

		// LightFX child 0 is used while the window is intact and child 1 once it is gone, matching
		// the swap in BreakPlank.
		if (isHaveLightFX == true && haveBreakableWindow == true) {
			LightFX.transform.GetChild (0).gameObject.SetActive (true);
			LightFX.transform.GetChild (1).gameObject.SetActive (false);
		} else if (isHaveLightFX == true && haveBreakableWindow == false) {
			LightFX.transform.GetChild (0).gameObject.SetActive (false);
			LightFX.transform.GetChild (1).gameObject.SetActive (true);
		} else if (LightFX != null) {
			LightFX.SetActive (false);
		}

		if (haveBreakableWindow == true) {
			BreakableWindow.SetActive (true);
		} else if (BreakableWindow != null) {
			BreakableWindow.SetActive (false);
		}

		currentPlanks = startPlanks;
		BakedArray = new GameObject[Baked.transform.childCount];
		PartsArray = new GameObject[Parts.transform.childCount];
		ParticlesArray = new GameObject[Particles.transform.childCount];
		// All three arrays are filled up to the Parts child count, so Baked and Particles need at
		// least as many children as Parts.
		for (int i = 0; i < Parts.transform.childCount;i++) {
			BakedArray [i] = Baked.transform.GetChild (i).gameObject;
			PartsArray [i] = Parts.transform.GetChild (i).gameObject;
			ParticlesArray [i] = Particles.transform.GetChild (i).gameObject;
		}
		HideAllParts();
		if (startPlanks != 0) {
			BakedArray [startPlanks - 1].SetActive (true);
		}
	}

	void Update () {
		if (TouchControlsKit.TCKInput.GetAction("InteractBtn", TouchControlsKit.EActionEvent.Down) && isPlayerEntered == true) {
			if (UIM.GetPoints () >= repearCost) {
				RepearWay ();
				SpendCoins.PlaySound();
			} else {
				UIM.NotEnoughPointsDisapear (5f);
			}
		}
	}

	//Когда триггер наткнулся на игрока
	public void OnTriggerEnterPlayer () {
		isPlayerEntered = true;
		playersCount++;
		// The repair prompt stays hidden while any zombie is at the opening or every plank is in
		// place.
		if (enemysCount == 0 && currentPlanks < maxPlanks) {
			UIM.ShowInteractBtn (true, 6, repearCost);
			isBtnShowing = true;
		}
	}

	public void OnTriggerExitPlayer () {
		UIM.ShowInteractBtn (false, 1);
		playersCount--;
		if (playersCount <= 0) {
			playersCount = 0;
			isPlayerEntered = false;
		}
	}

	public void OnTriggerStayPlayer () {
		// isBtnShowing keeps the prompt from being re-sent on every physics step; it flips only
		// when the enemy count or the plank count changes the answer.
		if ( ( enemysCount <= 0 && isBtnShowing == false ) && currentPlanks < maxPlanks ) {
			enemysCount = 0;
			UIM.ShowInteractBtn (true, 6, repearCost);
			isBtnShowing = true;
		} else if ((enemysCount > 0 && isBtnShowing == true) || currentPlanks >= maxPlanks) {
			UIM.ShowInteractBtn (false, 1); 
			isBtnShowing = false; 
		}
	}

	public void OnTriggerEnterEnemy (Collider other) {
		ZombieAi tmpZombie = other.GetComponent<ZombieAi>();
		if (tmpZombie != null) {
			// A zombie already listed is not counted twice, but it is still bound to this
			// barricade and the AI check runs again.
			if (!EnteredZombies.Contains (tmpZombie)) {
				EnteredZombies.Add (tmpZombie);
				isEnemyEntered = true;
				enemysCount++;
				if (isItAWindow == true) {
					tmpZombie.agent.autoTraverseOffMeshLink = false;
					SetClimbHeight (tmpZombie);
				}
			} 

			tmpZombie.BB = this;
			CheckCanZombieGo ();	
		}
	}

	/// <summary>
	/// ВАЖНО!!!! если зомби на другое окно сместился
	/// </summary>
	public void OnTriggerExitEnemy (Collider other) {
		if ( other.GetComponent<ZombieAi>()) {
			EnteredZombies.Remove (other.GetComponent<ZombieAi>());
			other.GetComponent<ZombieAi>().BB = null;
			CheckCanZombieGo ();
		}

		// The count drops for every enemy-tagged exit, even one without ZombieAi, and is clamped
		// at zero.
		enemysCount--;

		if (enemysCount <= 0) {
			enemysCount = 0;
			isEnemyEntered = false;
			isBtnShowing = false;
		}
	}

	/// <summary>
	/// ВАЖНО!!!! для убитого зомби. Этот метод вызывается, когда Зомби погибает в AI менеджере
	/// </summary>
	/// <param name="zai">Zai.</param>
	public void RemoveZombie (ZombieAi zai) {
		// Called when a zombie dies. The count drops even when the zombie was not listed, and is
		// clamped at zero as on exit.
		EnteredZombies.Remove (zai);
		enemysCount--;
		if (enemysCount <= 0) {
			enemysCount = 0;
			isEnemyEntered = false;
			isBtnShowing = false;
		}
	}

	/// <summary>
	/// The overload without an argument only reports whether a climber is recorded; the overload
	/// taking a zombie records it, and passing null clears it.
	/// </summary>
	public bool ZombieIsClimbing () { //Метод для проверки, можно ли выбрать нужного (с приоритетом) ИИ
		if (zai_c == null) {
			return false;
		} else {
			return true;
		}
	}

	public void ZombieIsClimbing (ZombieAi zai) {
		zai_c = zai;
	}

	void HideAllParts () {
		for (int i = 0; i < Parts.transform.childCount; i++ ) {
			PartsArray [i].SetActive (false);
			BakedArray [i].SetActive (false);
		}
	}

	void RepearWay () {
		if (currentPlanks == maxPlanks) {
			return;
		}
		UIM.DecresePoints (repearCost);
		// Only the first press of a repair batch resets the visuals to the baked state; later
		// presses leave the planks still sliding visible.
		if (isRepearing == false) {
			HideAllParts ();
			if ( currentPlanks != 0) {
				BakedArray [currentPlanks - 1].SetActive (true);
			}
		}
		// The opening locks at once, before the plank arrives, even when it had no planks.
		isRepearing = true;
		isLockedForAI = true;
		GameObject plank = PartsArray [currentPlanks];
		Vector3 placedPos = plank.transform.localPosition;
		// The new plank starts offsetApear units back along local z and slides into place over
		// timeToRepear seconds.
		Vector3 hiddenPos = new Vector3 (placedPos.x, placedPos.y, placedPos.z - offsetApear); // минус, так как вперед вроде -Z, а оно не двигается и двигается только когда z -= offset
		plank.transform.localPosition = hiddenPos;
		PartsArray [currentPlanks].SetActive (true);
		// The coroutine raises currentPlanks before its first yield, so a quick second press picks
		// the next plank. For example, with 1 plank the first press slides Parts[1] and the second
		// slides Parts[2].
		StartCoroutine (MoveGO (plank.transform, placedPos, timeToRepear));
	}

	IEnumerator MoveGO (Transform fromPosition, Vector3 toPosition, float duration) {
		currentPlanks++;
		curCor++;
		float counter = 0;
		Vector3 startPos = fromPosition.localPosition;

		while (counter < duration) {
			counter += Time.deltaTime;

			fromPosition.localPosition = Vector3.Lerp (startPos, toPosition, counter / duration);

			yield return null;
		}

		HideAllParts();
		// A zombie may have broken the sliding plank, and every other, meanwhile.
		if (currentPlanks != 0) {
			BakedArray [currentPlanks - 1].SetActive (true);
		}
		curCor--;
		if (curCor == 0) {
			isRepearing = false;
		}
	}

	/// <summary>
	/// Метод ломки доски. Вызывается после удара зомби
	/// </summary>
	public void BreakPlank () {
		// Nothing breaks when the opening is empty and there is no window, or when it is empty and
		// a repair is running.
		if (currentPlanks == 0 && (haveBreakableWindow == false || isRepearing == true)) {
			return;
		}

		if (currentPlanks == 0 && haveBreakableWindow == true && isRepearing == false) { //В основе ИИ - коробочка, которая дает знать зомби - я тут. А самих плашек и нету уже (они были убраны ранее либо находятся в состоянии repear), останется только окно и тригер на нем.
			BreakableWindow.SetActive (false);
			BreakSound.PlaySound (true);
			foreach (Transform t in WindowParticles.transform) {
				if (t.GetComponent<ParticleSystem> ()) {
					t.GetComponent<ParticleSystem> ().Play ();
				}
			}

			if (isHaveLightFX == true) {
				LightFX.transform.GetChild (0).gameObject.SetActive (false);
				LightFX.transform.GetChild (1).gameObject.SetActive (true);
			}

			haveBreakableWindow = false;
			isLockedForAI = false;
			if (OML != null) {
				OML.activated = true;
			}
			CheckCanZombieGo ();
			return;
		}

		HideAllParts ();

		currentPlanks--;
		if (currentPlanks == 0 && haveBreakableWindow == false) {
			BreakSound.PlaySound (true);
		} else {
			BreakSound.PlaySound ();
		}
		if (currentPlanks != 0) {
			BakedArray [currentPlanks - 1].SetActive (true);
		}

		// The burst uses the new count as its index, so going from 3 planks to 2 plays
		// Particles[2], the plank just removed.
		foreach (Transform t in ParticlesArray [currentPlanks].transform) {
			t.GetComponent<ParticleSystem> ().Play ();
		}

		// The opening unlocks only when the planks and the window are both gone.
		if (currentPlanks == 0 && haveBreakableWindow == false) {
			isLockedForAI = false;
			if (OML != null) {
				OML.activated = true;
			}
		}

		CheckCanZombieGo ();
	}

	void ZombieLogick () {
		// Stopping the repeat and clearing isChoseRun lets CheckCanZombieGo start it again when
		// the opening locks again.
		if (isLockedForAI == false || EnteredZombies.Count == 0) {
			isChoseRun = false;
			CancelInvoke ("ZombieLogick");
			return;
		}

		int attacker = -1;
		int screamer = -1;

		if (EnteredZombies.Count == 1) {
			attacker = 0;
		} else if (EnteredZombies.Count == 2) {
			attacker = 0;
			screamer = 1;
		} else if (EnteredZombies.Count > 2) {
			// The int overload of Random.Range excludes its upper end, so the attacker is one of
			// the first two zombies and the screamer one of the rest. For example, with 5 zombies
			// index 0 or 1 attacks and one of indices 2 to 4 screams.
			attacker = Random.Range (0, 2);
			screamer = Random.Range (2, EnteredZombies.Count);
		}

		// During a repair the repeat keeps running, but no zombie acts.
		if (isRepearing == false) {
			if (attacker != -1) {
				EnteredZombies [attacker].ZombieAttackBarricade ();
			}

			if (screamer != -1) {
				EnteredZombies [screamer].ZombieScream (); 
			}
		}
	}

	/// <summary>
	/// Фетчинг ИИ
	/// </summary>
	public void CheckCanZombieGo () {
		if (isLockedForAI == false) {
			foreach (ZombieAi zai in EnteredZombies) {
				zai.FirstDist = false;
			}
			zaim.UpdatePath (); //Сброс пути, чтобы зомби корректно дорывался
		} else {
			foreach (ZombieAi zai in EnteredZombies) {
				zai.FirstDist = true;
				zai.FirstPos = FirstPosToGo.transform;
			}
			// isChoseRun keeps a second repeat from starting while one is active.
			if (isChoseRun == false) {
				isChoseRun = true;
				InvokeRepeating ("ZombieLogick", 0.1f, 2f);
			}
		}
	}

	void SetClimbHeight (ZombieAi zai) {
		// The four window types map to climb heights 0 through 3.
		switch (WindowType) {
		case WindowHeighType.low: zai.ClimbHeight = 0;
			break;
		case WindowHeighType.def: zai.ClimbHeight = 1;
			break;
		case WindowHeighType.high: zai.ClimbHeight = 2;
			break;
		case WindowHeighType.near: zai.ClimbHeight = 3;
			break;
		default:
			break;
		}
	}
}
