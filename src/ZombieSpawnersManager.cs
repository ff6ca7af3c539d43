/*
 * Distributes pending zombie counts, class by class, over the spawners flagged EnableOnStart, each
 * grouped by the class of its first prefab. SetZombiesToSpawn adds to the pending totals and calls
 * SortZombies, which starts one SetZombies coroutine per class. A per-class running flag stops a
 * second distribution of the same class from starting while one is under way. A finished
 * multi-spawner distribution calls SortZombies again, so counts added meanwhile are handed out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieSpawnersManager : MonoBehaviour
{
    public ZombieSpawner[] ZS;
    List<ZombieSpawner> ZS_Active;
    /// <summary>
    /// Pending totals per class, not yet given to any spawner.
    /// </summary>
    ZombiesToSpawn ZTS = new ZombiesToSpawn();
    /// <summary>
    /// Each flag is set while its class's distribution runs; type indexes 0 to 4 are Normal, Fast,
    /// Tank, Hulk and Exploding.
    /// </summary>
    bool NZCorRun;
    bool FZCorRun;
    bool HZCorRun;
    bool TZCorRun;
    bool EZCorRun;

    private class ZombiesToSpawn
    {
        public int NZ;
        public int FZ;
        public int TZ;
        public int HZ;
        public int EZ;
    }

    Coroutine NZCor;
    Coroutine FZCor;
    Coroutine HZCor;
    Coroutine TZCor;
    Coroutine EZCor;

    void Start()
    {
        ZS_Active = new List<ZombieSpawner>();
    }

    /// <summary>
    /// Expects at least five entries in that index order. They add to what is still pending, so {3,
    /// 2, 0, 1, 0} over a pending Normal count of 1 leaves Normal at 4.
    /// </summary>
    public void SetZombiesToSpawn(int[] zombies)
    {
        ZTS.NZ += zombies[0];
        ZTS.FZ += zombies[1];
        ZTS.TZ += zombies[2];
        ZTS.HZ += zombies[3];
        ZTS.EZ += zombies[4];

        SortZombies();
    }

    public void SortZombies(bool waveGoing = false)
    {
        ZS_Active = GetActiveSpawners();
        List<ZombieSpawner> Normal = new List<ZombieSpawner>();
        List<ZombieSpawner> Fast = new List<ZombieSpawner>();
        List<ZombieSpawner> Tank = new List<ZombieSpawner>();
        List<ZombieSpawner> Hulk = new List<ZombieSpawner>();
        List<ZombieSpawner> Exploding = new List<ZombieSpawner>();
        foreach (ZombieSpawner zs in ZS_Active)
        {
            // A spawner's kind is taken from its first prefab only; one without it is left out.
            if (zs.ZombiePrefabs[0] == null)
                continue;
            switch (zs.ZombiePrefabs[0].GetComponent<ZombieAi>().ZombieClass)
            {
                case ZombieAi.ClassOfZombie.Normal:
                    Normal.Add(zs);
                    break;
                case ZombieAi.ClassOfZombie.Fast:
                    Fast.Add(zs);
                    break;
                case ZombieAi.ClassOfZombie.Tank:
                    Tank.Add(zs);
                    break;
                case ZombieAi.ClassOfZombie.Hulk:
                    Hulk.Add(zs);
                    break;
                case ZombieAi.ClassOfZombie.Exploding:
                    Exploding.Add(zs);
                    break;
                default:
                    break;
            }
        }

        // While a wave is running, the pending totals are rebuilt from what the spawners still
        // hold, and taken from them, so they are handed out again over the current spawners.
        if (waveGoing)
        {
            ZTS.NZ = GetNotSpawnedZombies(Normal);
            ZTS.FZ = GetNotSpawnedZombies(Fast);
            ZTS.TZ = GetNotSpawnedZombies(Tank);
            ZTS.HZ = GetNotSpawnedZombies(Hulk);
            ZTS.EZ = GetNotSpawnedZombies(Exploding);
        }
            
        NZCor = StartCoroutine(SetZombies(0, Normal, ZTS.NZ));
        FZCor = StartCoroutine(SetZombies(1, Fast, ZTS.FZ));
        TZCor = StartCoroutine(SetZombies(2, Tank, ZTS.TZ));
        HZCor = StartCoroutine(SetZombies(3, Hulk, ZTS.HZ));
        EZCor = StartCoroutine(SetZombies(4, Exploding, ZTS.EZ));
    }
    IEnumerator SetZombies(int ZombieType, List<ZombieSpawner> zs, int zts)
    {
        // A kind that already has a distribution running, has no spawner or nothing to spawn is
        // skipped. The pending count is taken at the start, so a count added while this runs
        // stays pending and is handed out when this ends.
        if (isCorRunning(ZombieType) || zs.Count == 0 || zts == 0)
            yield break;
        // Zeroes the pending total for this class before the running flag is set; the local zts
        // keeps the amount.
        ResetZombieCount(ZombieType);
        isCorRunning(ZombieType, true);

        // A lone spawner is given the whole amount, replacing its count rather than adding to it.
        // The flag is then cleared without calling SortZombies.
        if (zs.Count == 1)
        {
            zs[0].ZombiesToSpawn = zts;
            zts = 0;
            ResetZombieCount(ZombieType);
            yield break;
        }

        // Each pass walks the spawners, giving each 0 to 3 zombies and moving to the next spawner
        // one frame later. A roll above the remainder ends the pass, and the next pass starts
        // again from the first spawner. With zts 4 over three spawners, a roll of 3 leaves 1, then
        // a roll of 2 ends the pass.
        while (zts != 0)
        {
            for (int i = 0; i < zs.Count; i++)
            {
                int random = UnityEngine.Random.Range(0,4);
                if (random > zts)
                {
                    random = zts;
                    break;
                }
                ZombieSpawner spawner = zs[i];
                spawner.ZombiesToSpawn = spawner.ZombiesToSpawn + random;
                zts -= random;
                yield return null;
            }
        }
        // Clears the running flag and hands out what was added meanwhile.
        isCorRunning(ZombieType, false);
        SortZombies();
    }

    /// <summary>
    /// Only the EnableOnStart flag decides; the list is rebuilt on every call.
    /// </summary>
    public List<ZombieSpawner> GetActiveSpawners()
    {
        List<ZombieSpawner> sp = new List<ZombieSpawner>();
        foreach (ZombieSpawner zs in ZS)
        {
            if (zs.EnableOnStart)
                sp.Add(zs);
        }
        return sp;
    }

    /// <summary>
    /// Takes the counts the given spawners still hold, leaving them at zero.
    /// </summary>
    public int GetNotSpawnedZombies(List<ZombieSpawner> zs)
    {
        int zombies = 0;
        foreach (ZombieSpawner spawner in zs)
        {
            zombies += spawner.ZombiesToSpawn;
            spawner.ZombiesToSpawn = 0;
        }
        return zombies;
    }

    /// <summary>
    /// Also clears the class's running flag.
    /// </summary>
    void ResetZombieCount(int zombieType)
    {
        switch (zombieType)
        {
            case 0:
                ZTS.NZ = 0;
                NZCorRun = false;
                break;
            case 1:
                ZTS.FZ = 0;
                FZCorRun = false;
                break;
            case 2:
                ZTS.TZ = 0;
                TZCorRun = false;
                break;
            case 3:
                ZTS.HZ = 0;
                HZCorRun = false;
                break;
            case 4:
                ZTS.EZ = 0;
                EZCorRun = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// An unknown type reads as running, so SetZombies skips it.
    /// </summary>
    bool isCorRunning(int zombieType)
    {
        switch (zombieType)
        {
            case 0:
                return NZCorRun;
            case 1:
                return FZCorRun;
            case 2:
                return TZCorRun;
            case 3:
                return HZCorRun;
            case 4:
                return EZCorRun;
            default:
                return true;
        }
    }
    void isCorRunning(int zombieType, bool what)
    {
        switch (zombieType)
        {
            case 0:
                NZCorRun = what;
                break;
            case 1:
                FZCorRun = what;
                break;
            case 2:
                TZCorRun = what;
                break;
            case 3:
                HZCorRun = what;
                break;
            case 4:
                EZCorRun = what;
                break;
            default:
                break;
        }
    }
}
