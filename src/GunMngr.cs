/*
 * Keeps the gun catalogue, the list of carried guns with the index of the current one, and the
 * grenade count. Start needs UIM and WGM linked: it registers each catalogue icon with WGM by id,
 * shows the grenade count and selects currentGun. Box and wall purchases call TakeGunFromBox,
 * which places the gun, switches to it and refreshes the change buttons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's guns: the catalogue, the guns carried (one per change button at most) and the
/// current one, and the grenades.
/// </summary>
public class GunMngr : MonoBehaviour
{
    [Header("Managers")]
    public UIManager UIM;
    public WhiteGunsManager WGM;

    [System.Serializable]
    public class Gun
    {
        public int id;
        public string name;
        public Sprite icon;
        public int holderAmmo;
        public int currentAmmo;
        public int allAmmo;
    }

    [Header("Guns")]
    public Gun[] Guns;
    public List<Gun> carriedGuns;
    public int currentGun;

    [Header("Grenades")]
    public int grenades = 3;
    public float grenadeDistance = 5f;
    public float grenadeRadius = 3f;
    public int grenadeDamage = 100;

    void Start()
    {
        foreach (Gun g in Guns)
        {
            WGM.AddSprite(g.icon, g.id);
        }
        WGM.StartTest();
        UIM.UIGrenadesUpdate(grenades);
        SwitchGun(currentGun);
    }

    public void PreSwitchGun()
    {
        ShowCarriedGuns(false);
    }

    void ShowCarriedGuns(bool isUpdating)
    {
        // Builds parallel arrays indexed by carried slot for the change buttons.
        int count = carriedGuns.Count;
        Sprite[] icons = new Sprite[count];
        int[] current = new int[count];
        int[] all = new int[count];
        int[] ids = new int[count];
        for (int i = 0; i < count; i++)
        {
            icons[i] = carriedGuns[i].icon;
            current[i] = carriedGuns[i].currentAmmo;
            all[i] = carriedGuns[i].allAmmo;
            ids[i] = carriedGuns[i].id;
        }
        UIM.SetChangeGuns(count, icons, current, all, ids, isUpdating);
    }

    /// <summary>
    /// An empty slot changes nothing.
    /// </summary>
    public void SwitchGun(int slot)
    {
        if (slot >= carriedGuns.Count)
        {
            return;
        }
        currentGun = slot;
        Gun gun = carriedGuns[slot];
        UIM.UIAmmoUpdate(gun.holderAmmo, gun.currentAmmo, gun.allAmmo);
        UIM.GunNameDisapear(gun.name, 2f);
    }

    /// <summary>
    /// The gun takes a free slot, or else the current gun's place, and becomes the current one.
    /// </summary>
    public void TakeGunFromBox(int id)
    {
        // Array.Find gives null for an unknown id. The carried gun is the same object as its Guns
        // entry.
        Gun gun = System.Array.Find(Guns, g => g.id == id);
        if (gun == null)
        {
            return;
        }
        // With three buttons and only the pistol carried, a new gun goes to slot 1 and becomes
        // current.
        if (carriedGuns.Count < UIM.ChangeBtns.Length)
        {
            carriedGuns.Add(gun);
            currentGun = carriedGuns.Count - 1;
        }
        else
        {
            carriedGuns[currentGun] = gun;
        }
        SwitchGun(currentGun);
        ShowCarriedGuns(true);
    }

    public void ThrowGrenade()
    {
        if (grenades <= 0)
        {
            UIM.NotEnoughGrenadesDisapear(2f);
            return;
        }
        grenades--;
        UIM.UIGrenadesUpdate(grenades);
        Vector3 point = transform.position + transform.forward * grenadeDistance;
        // Only root colliders carry ZombieAi, since the body-part boxes are on children, so each
        // zombie in range is damaged once.
        foreach (Collider c in Physics.OverlapSphere(point, grenadeRadius))
        {
            ZombieAi zai = c.GetComponent<ZombieAi>();
            if (zai != null)
            {
                zai.TakeDamage(grenadeDamage);
            }
        }
    }
}
