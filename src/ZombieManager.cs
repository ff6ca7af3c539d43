/*
 * Keeps a fixed pool of zombies per class, built once at start, and moves them between out-of-game
 * and in-game parent objects as spawns and despawns are requested. Each class has an Out array of
 * idle zombies and an In array of zombies in play. TryToSwitchZombie moves one zombie from a slot
 * in one array to a free slot in the other. The manager also keeps per-class and total counters,
 * starts waves by handing counts to the spawner manager, and reports a finished wave when the
 * total reaches zero.
 */
using UnityEngine;


public class ZombieManager : MonoBehaviour
{
    [Header("Managers&Needs")]
    public ZombieMeshBaker ZMB;
    public ZombieAIManager ZAIM;
    public UIManager UIM;
    public ZombieSpawnersManager ZSM;
    public GameMngr GM;

    public OutOfGamePosition OutOfGamePos;
    public InGamePosition InGamePos;
    public ZombiePrefabs ZPrefabs;
    public ZombieCounter ZCounter;
    public ZombieArrays ZArrays;

    /// <summary>
    /// Parents for idle pooled zombies; FillArray and RequestToDeSpawnZombie put zombies at their
    /// local origin.
    /// </summary>
    [System.Serializable]
    public class OutOfGamePosition
    {
        [Header("Out of game position of meshes")]
        public GameObject NormalZombies;
        public GameObject HulkZombies;
        public GameObject TankZombies;
        public GameObject FastZombies;
        public GameObject ExplodingZombies;
    }
    /// <summary>
    /// Parents that RequestToSpawnZombie moves zombies under when it takes them out of the pool.
    /// </summary>
    [System.Serializable]
    public class InGamePosition
    {
        [Header("In game position of meshes")]
        public GameObject NormalZombies;
        public GameObject HulkZombies;
        public GameObject TankZombies;
        public GameObject FastZombies;
        public GameObject ExplodingZombies;
    }

    [System.Serializable]
    public class ZombiePrefabs
    {
        [Header("Zombie Prefabs")]
        public GameObject[] NormalZombies;
        public GameObject HulkZombies;
        public GameObject TankZombies;
        public GameObject FastZombies;
        public GameObject ExplodingZombies;
    }

    [System.Serializable]
    public class ZombieCounter
    {
        [Header("System Vars")]
        public int maxNFZombieCount;
        public int maxHZombieCount;
        public int maxTZombieCount;
        public int maxEZombieCount;
        public int toSpawnNFZombieCount;
        public int toSpawnHZombieCount;
        public int toSpawnTZombieCount;
        public int toSpawnEZombieCount;
        /// <summary>
        /// Per-class counts, raised on each spawn and lowered on each kill.
        /// </summary>
        public int currentNZCount;
        public int currentHZCount;
        public int currentTZCount;
        public int currentFZCount;
        public int currentEZCount;
        /// <summary>
        /// Total still to be killed. StartWave raises it by the whole wave size and ZombieKilled
        /// lowers it; spawns leave it unchanged.
        /// </summary>
        public int currentZombiesCount;
    }

    [System.Serializable]
    public class ZombieArrays
    {        
        /// <summary>
        /// Start sets this before filling the arrays, because FillArray writes it into every
        /// ZombieAi it creates.
        /// </summary>
        public ZombieManager zm;
        [Header("Zombie Arrays")]
        public GameObject[] NormalZombiesIn;
        public GameObject[] NormalZombiesOut;
        public GameObject[] HulkZombiesIn;
        public GameObject[] HulkZombiesOut;
        public GameObject[] TankZombiesIn;
        public GameObject[] TankZombiesOut;
        public GameObject[] FastZombiesIn;
        public GameObject[] FastZombiesOut;
        public GameObject[] ExplodingZombiesIn;
        public GameObject[] ExplodingZombiesOut;

        /// <summary>
        /// Allocates empty In and Out arrays for each class, replacing any earlier arrays.
        /// </summary>
        public void Initialisation(int NFZCount, int HZCount, int TZCount, int EZCount)
        {
            NormalZombiesIn = new GameObject[NFZCount];
            NormalZombiesOut = new GameObject[NFZCount];
            FastZombiesIn = new GameObject[NFZCount];
            FastZombiesOut = new GameObject[NFZCount];
            HulkZombiesIn = new GameObject[HZCount];
            HulkZombiesOut = new GameObject[HZCount];
            TankZombiesIn = new GameObject[TZCount];
            TankZombiesOut = new GameObject[TZCount];
            ExplodingZombiesIn = new GameObject[EZCount];
            ExplodingZombiesOut = new GameObject[EZCount];
        }

        /// <summary>
        /// Instantiates zombies only into the Out arrays, so every In slot starts null and is free
        /// for a spawn.
        /// </summary>
        public void InitialisationFill(ZombiePrefabs ZP, OutOfGamePosition Parents, ZombieAIManager zaim, ZombieMeshBaker zmb)
        {
            FillArray(NormalZombiesOut, ZP.NormalZombies, Parents.NormalZombies, zaim, zmb);
            FillArray(FastZombiesOut, ZP.FastZombies, Parents.FastZombies, zaim, zmb);
            FillArray(HulkZombiesOut, ZP.HulkZombies, Parents.HulkZombies, zaim, zmb);
            FillArray(TankZombiesOut, ZP.TankZombies, Parents.TankZombies, zaim, zmb);
            FillArray(ExplodingZombiesOut, ZP.ExplodingZombies, Parents.ExplodingZombies, zaim, zmb);
        }

        /// <summary>
        /// Fills every slot with a new instance at the parent's local origin. Each instance is
        /// linked to the manager, its AI is registered with the AI manager, and its combined
        /// renderer's object is registered with the mesh baker. The prefab must carry ZombieAi and
        /// ZombieMeshConstructor.
        /// </summary>
        public void FillArray(GameObject[] ArrayToFill, GameObject prefab, GameObject Parent, ZombieAIManager zaim, ZombieMeshBaker zmb)
        {
            for (int i = 0; i < ArrayToFill.Length; i++)
            {
                ArrayToFill[i] = Instantiate(prefab, Parent.transform);
                ArrayToFill[i].transform.localPosition = Vector3.zero;
                ArrayToFill[i].GetComponent<ZombieAi>().ZM = zm;
                zaim.AddAI(ArrayToFill[i].GetComponent<ZombieAi>());
                zmb.AddSkinnedMeshRenderer(ArrayToFill[i].GetComponent<ZombieMeshConstructor>().meshBaker.meshCombiner.targetRenderer.gameObject);

            }
        }

        public void FillArray(GameObject[] ArrayToFill, GameObject[] prefab, GameObject Parent, ZombieAIManager zaim, ZombieMeshBaker zmb)
        {
            int rand;
            for (int i = 0; i < ArrayToFill.Length; i++)
            {                
                // Range with integer bounds excludes the upper bound, so rand is 0 or 1.
                rand = UnityEngine.Random.Range(0, 2);
                ArrayToFill[i] = Instantiate(prefab[rand], Parent.transform);
                ArrayToFill[i].transform.localPosition = Vector3.zero;
                ArrayToFill[i].GetComponent<ZombieAi>().ZM = zm;
                zaim.AddAI(ArrayToFill[i].GetComponent<ZombieAi>());
                zmb.AddSkinnedMeshRenderer(ArrayToFill[i].GetComponent<ZombieMeshConstructor>().meshBaker.meshCombiner.targetRenderer.gameObject);

            }
        }

        /// <summary>
        /// Acts only when baking is off and renderers have been registered: it then deactivates the
        /// object three levels above each registered renderer object. With isBaking at its default
        /// of true, nothing is changed here.
        /// </summary>
        public void CheckBake(ZombieMeshBaker zmb)
        {
            if (!zmb.isBaking && zmb.ZombiesSMR.Count != 0)
            {
                foreach (GameObject smr in zmb.ZombiesSMR)
                {
                    smr.transform.parent.parent.parent.gameObject.SetActive(false);
                }
            }
        }
    }

    private void Start()
    {
        // The order matters: zm must be set before filling, and the arrays must be allocated
        // before InitialisationFill walks their lengths.
        ZArrays.zm = this;
        ZArrays.Initialisation(ZCounter.maxNFZombieCount, ZCounter.maxHZombieCount, ZCounter.maxTZombieCount, ZCounter.maxEZombieCount);
        ZArrays.InitialisationFill(ZPrefabs, OutOfGamePos, ZAIM, ZMB);
        ZArrays.CheckBake(ZMB);

        // Bakes one second after start; the method is called by name, so renaming
        // BakeAllZombiesInvoke means changing this string too.
        Invoke("BakeAllZombiesInvoke", 1);
    }

    public void BakeAllZombiesInvoke()
    {
        ZMB.BakeAllZombies();
    }

    /// <summary>
    /// Only the class of zai is read; the zombie brought into play is the first idle one in that
    /// class's Out array, not zai itself. Returns false when that Out array is empty or the In
    /// array has no free slot.
    /// </summary>
    public bool RequestToSpawnZombie(ZombieAi zai, Vector3 spawnPoint, GameObject firstPosToGo)
    {
        GameObject obj = null;

        switch (zai.ZombieClass)
        {
            case ZombieAi.ClassOfZombie.Normal:
                obj = TryToSwitchZombie(ZArrays.NormalZombiesOut, ZArrays.NormalZombiesIn, InGamePos.NormalZombies);
                break;
            case ZombieAi.ClassOfZombie.Fast:
                obj = TryToSwitchZombie(ZArrays.FastZombiesOut, ZArrays.FastZombiesIn, InGamePos.FastZombies);
                break;
            case ZombieAi.ClassOfZombie.Hulk:
                obj = TryToSwitchZombie(ZArrays.HulkZombiesOut, ZArrays.HulkZombiesIn, InGamePos.HulkZombies);
                break;
            case ZombieAi.ClassOfZombie.Tank:
                obj = TryToSwitchZombie(ZArrays.TankZombiesOut, ZArrays.TankZombiesIn, InGamePos.TankZombies);
                break;
            case ZombieAi.ClassOfZombie.Exploding:
                obj = TryToSwitchZombie(ZArrays.ExplodingZombiesOut, ZArrays.ExplodingZombiesIn, InGamePos.ExplodingZombies);
                break;
            default:
                Debug.Log("что то не так с классами");
                return false;
        }

        if (obj == null)
            return false;
        else
        {
            // The zombie is activated before Initialisation. ZombieSpawned raises only the class
            // counter, not the total.
            obj.SetActive(true);
            obj.GetComponent<ZombieAi>().Initialisation(spawnPoint, firstPosToGo);
            ZombieSpawned(obj.GetComponent<ZombieAi>());
            return true;
        }
    }

    /// <summary>
    /// Moves this particular zombie under its class's out-of-game parent and into a free Out slot,
    /// then recenters it. It is not deactivated and no counter changes. Returns false when the In
    /// array holds no zombie or the Out array has no free slot.
    /// </summary>
    public bool RequestToDeSpawnZombie(ZombieAi zai) 
    {
        GameObject obj = null;

        switch (zai.ZombieClass)
        {
            case ZombieAi.ClassOfZombie.Normal:
                obj = TryToSwitchZombie(ZArrays.NormalZombiesIn, ZArrays.NormalZombiesOut, OutOfGamePos.NormalZombies, zai.gameObject);
                break;
            case ZombieAi.ClassOfZombie.Fast:
                obj = TryToSwitchZombie(ZArrays.FastZombiesIn, ZArrays.FastZombiesOut, OutOfGamePos.FastZombies, zai.gameObject);
                break;
            case ZombieAi.ClassOfZombie.Hulk:
                obj = TryToSwitchZombie(ZArrays.HulkZombiesIn, ZArrays.HulkZombiesOut, OutOfGamePos.HulkZombies, zai.gameObject);
                break;
            case ZombieAi.ClassOfZombie.Tank:
                obj = TryToSwitchZombie(ZArrays.TankZombiesIn, ZArrays.TankZombiesOut, OutOfGamePos.TankZombies, zai.gameObject);
                break;
            case ZombieAi.ClassOfZombie.Exploding:
                obj = TryToSwitchZombie(ZArrays.ExplodingZombiesIn, ZArrays.ExplodingZombiesOut, OutOfGamePos.ExplodingZombies, zai. gameObject);
                break;
            default:
                return false;
        }

        if (obj == null)
            return false;
        else
        {
            obj.transform.localPosition = Vector3.zero;
            return true;
        }
    }

    /// <summary>
    /// Moves one zombie to the first null slot of toArray and reparents it under toPos; without
    /// obj, the first non-null entry of fromArray is taken. For fromArray {null, A, B} and toArray
    /// {C, null}, A goes to toArray[1] and fromArray becomes {null, null, B}. Returns null,
    /// changing nothing, when fromArray is all null or toArray has no null slot.
    /// </summary>
    GameObject TryToSwitchZombie(GameObject[] fromArray, GameObject[] toArray, GameObject toPos, GameObject obj = null)
    {
        #region checking if toSpawnZombie are avaible
        int zombieCount = 0;

        foreach (GameObject zombie in fromArray)
        {
            if (zombie != null)
                zombieCount++;
        }
        if (zombieCount == 0)
            return null;
        #endregion
        var zomb = obj;
        if (obj == null)
        {
            for (int i = 0; i < fromArray.Length; i++)
            {
                if (fromArray[i] != null)
                {
                    zomb = fromArray[i];
                    break;
                }
            }
            if (zomb == null)
                return null;
        }

        bool HasFound = false;

        for (int i = 0; i < toArray.Length; i++)
        {
            if (toArray[i] == null)
            {
                toArray[i] = zomb;
                HasFound = true;
                break;
            }
        }
        if (!HasFound) { return null; }

        // Assigning parent keeps the world position, so callers place the zombie themselves.
        zomb.transform.parent = toPos.transform;
        for (int i = 0; i < fromArray.Length; i++)
        {
            if (fromArray[i] == zomb)
            {
                fromArray[i] = null;
                break;
            }
        }
        return zomb;
    }

    public void IncreasePoints(int points) 
    {
        UIM.IncresePoints(points);
    }

    /// <summary>
    /// Lowers the class counter and the total, adds a kill to the player stats, then checks whether
    /// the wave is complete. An unknown class still lowers the total.
    /// </summary>
    public void ZombieKilled(ZombieAi zai)
    {
        switch (zai.ZombieClass)
        {
            case ZombieAi.ClassOfZombie.Normal:
                ZCounter.currentNZCount--;
                break;
            case ZombieAi.ClassOfZombie.Fast:
                ZCounter.currentFZCount--;
                break;
            case ZombieAi.ClassOfZombie.Tank:
                ZCounter.currentTZCount--;
                break;
            case ZombieAi.ClassOfZombie.Hulk:
                ZCounter.currentHZCount--;
                break;
            case ZombieAi.ClassOfZombie.Exploding:
                ZCounter.currentEZCount--;
                break;
            default:
                break;
        }
        ZCounter.currentZombiesCount--;
        PlayerStats.IncreaseKills();
        if (ZCounter.currentEZCount < 0 || ZCounter.currentFZCount < 0 || ZCounter.currentHZCount < 0 || ZCounter.currentNZCount < 0 || ZCounter.currentTZCount < 0 || ZCounter.currentZombiesCount < 0)
        {
            Debug.Log("что то не так, кол-во каких-то зомбов, меньше нуля");
        }
        CheckWaveComplete();
    }

    /// <summary>
    /// currentZombiesCount already includes this zombie, because StartWave added the whole wave.
    /// </summary>
    public void ZombieSpawned(ZombieAi zai)
    {
        switch (zai.ZombieClass)
        {
            case ZombieAi.ClassOfZombie.Normal:
                ZCounter.currentNZCount++;
                break;
            case ZombieAi.ClassOfZombie.Fast:
                ZCounter.currentFZCount++;
                break;
            case ZombieAi.ClassOfZombie.Tank:
                ZCounter.currentTZCount++;
                break;
            case ZombieAi.ClassOfZombie.Hulk:
                ZCounter.currentHZCount++;
                break;
            case ZombieAi.ClassOfZombie.Exploding:
                ZCounter.currentEZCount++;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds every entry to the total, so {3, 2, 0, 1, 0} adds 6. ZombieSpawnersManager reads
    /// indexes 0 to 4 as Normal, Fast, Tank, Hulk and Exploding.
    /// </summary>
    public void StartWave(int[] zombies) 
    {
        foreach (int zomb in zombies)
        {
            ZCounter.currentZombiesCount += zomb;
        }
        ZSM.SetZombiesToSpawn(zombies);
    }

    /// <summary>
    /// The wave completes only when the total is exactly zero.
    /// </summary>
    public void CheckWaveComplete()
    {
        if (ZCounter.currentZombiesCount == 0)
        {
            PlayerStats.IncreaseWaves();
            CompleteWave();
        }

    }

    public void CompleteWave()
    {
        GM.WaveCompleted();      
    }

    /// <summary>
    /// Raises maximum health only for idle zombies in the class's Out array, skipping empty slots;
    /// zombies in play keep their value. An unknown class leaves objs empty.
    /// </summary>
    public void IncreseZombieHp(ZombieAi.ClassOfZombie clas, int hp) 
    {
        GameObject[] objs = new GameObject[0] ;
        switch (clas)
        {
            case ZombieAi.ClassOfZombie.Normal:
                objs = ZArrays.NormalZombiesOut;        
                break;
            case ZombieAi.ClassOfZombie.Fast:
                objs = ZArrays.FastZombiesOut;
                break;
            case ZombieAi.ClassOfZombie.Tank:
                objs = ZArrays.TankZombiesOut;
                break;
            case ZombieAi.ClassOfZombie.Hulk:
                objs = ZArrays.HulkZombiesOut;
                break;
            case ZombieAi.ClassOfZombie.Exploding:
                objs = ZArrays.ExplodingZombiesOut;
                break;
            default:
                break;
        }
        foreach (GameObject item in objs)
        {
            if (item == null)
                continue;
            ZombieAi zai = item.GetComponent<ZombieAi>();
            zai.maxHelath = zai.maxHelath + hp ;
        }
    }
}
