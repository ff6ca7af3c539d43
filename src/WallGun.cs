using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A gun drawn on a wall. WhiteGunsManager gives it its gun; the player in its trigger buys it.
/// </summary>
public class WallGun : MonoBehaviour {
	public UIManager UIM;
	public GunMngr GM;
	public SpriteRenderer SR;

	[Header("Gun")]
	public int gunId;
	public string gunName;
	public ObscuredInt gunCost;
	public ObscuredInt ammoCost;

	bool isEntered;

	void Update () {
		if (TouchControlsKit.TCKInput.GetAction ("InteractBtn", TouchControlsKit.EActionEvent.Down) && isEntered == true) {
			if (UIM.GetPoints () >= gunCost) {
				UIM.DecresePoints (gunCost);
				GM.TakeGunFromBox (gunId);
			} else {
				UIM.NotEnoughPointsDisapear (5f);
			}
		}
	}

	public void SetSprite (Sprite sprite) {
		SR.sprite = sprite;
	}

	public void OnTriggersEnter () {
		UIM.ShowInteractBtn (true, 3, gunCost, gunName);
		isEntered = true;
	}

	public void OnTriggersExit () {
		UIM.ShowInteractBtn (false, 1);
		isEntered = false;
	}
}
