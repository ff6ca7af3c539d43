/*
 * Randomly assigns starting guns to wall-purchase spots. It shuffles the WallGun array, then
 * writes the given id, name, gun cost, ammo cost and sprite into the first spots of the shuffle.
 * Sprites must be registered with AddSprite before SetupStartWhiteGuns runs, because each gun's
 * sprite is looked up by its id.
 */
using System.Collections.Generic;
using UnityEngine;

public class WhiteGunsManager : MonoBehaviour
{
    public WallGun[] WhiteGunsArray;
    Dictionary<int, Sprite> GunsSprites = new Dictionary<int, Sprite>();

    public WallGun[] RandomArray;

    /// <summary>
    /// Runs the setup with three fixed sample guns.
    /// </summary>
    public void StartTest()
    {
        int[] gunsId = { 2, 3, 4};
        string[] gunsName = { "shotgun", "ak", "mka" };
        int[] gunsCost = { 1000, 2000, 3000};
        int[] ammosCost = { 500, 1000, 1500 };

        SetupStartWhiteGuns(gunsId, gunsName, gunsCost, ammosCost);
    }

    public void AddSprite(Sprite sr, int id)
    {
        if (!GunsSprites.ContainsKey(id))
        {
            // A duplicate id keeps the first sprite and only logs.
            GunsSprites.Add(id, sr);
        }
        else
        {
            Debug.Log("такое оружее уже есть в дневнике");
        }
    }
    [HideInInspector]
    public List<int> possible;
    public void SetupStartWhiteGuns(int[] gunsId, string[] gunsName, int[] gunsCost, int[] ammosCost)
    {
        RandomArray = new WallGun[WhiteGunsArray.Length];
        for (int i = 0; i < RandomArray.Length; i++)
        {
            possible.Add(i);
        }

        for (int i = 0; i < RandomArray.Length; i++)
        {
            // Picks a random remaining index; Random.Range with ints excludes the upper bound.
            // Removing the picked index means each wall gun lands in RandomArray exactly once, and
            // possible ends empty.
            int x = Random.Range(0, possible.Count);
            RandomArray[i] = WhiteGunsArray[possible[x]];
            possible.RemoveAt(x);
        }


        int gunsCount = gunsId.Length;
        for (int i = 0; i < WhiteGunsArray.Length; i++)
        {
            Debug.Log("стартовое кол-во " + gunsCount);
            // If there are more spots than guns, the remaining shuffled spots stay unassigned.
            if (i >= gunsCount) { Debug.Log("do break " + i); break; }


            RandomArray[i].gunId = gunsId[i];
            RandomArray[i].gunName = gunsName[i];
            RandomArray[i].gunCost = gunsCost[i];
            RandomArray[i].ammoCost = ammosCost[i];
            // Throws KeyNotFoundException if this id was never passed to AddSprite.
            RandomArray[i].SetSprite(GunsSprites[gunsId[i]]);
        }
    }
}
