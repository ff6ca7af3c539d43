using UnityEngine;

/// <summary>
/// Runs the waves: each one is larger than the last, and from wave 2 on the pooled zombies get
/// more health. Counts are in the order normal, fast, tank, hulk, exploding.
/// </summary>
public class GameMngr : MonoBehaviour
{
    [Header("Managers")]
    public ZombieManager ZM;
    public UIManager UIM;

    [Header("Waves")]
    public int[] firstWave = new int[5];
    public int[] addPerWave = new int[5];
    public int hpPerWave = 20;
    public float timeBetweenWaves = 5f;
    public int wave;

    void Start()
    {
        Invoke("StartNextWave", timeBetweenWaves);
    }

    public void WaveCompleted()
    {
        UIM.CompleteWaveDisapear(3f);
        Invoke("StartNextWave", timeBetweenWaves);
    }

    void StartNextWave()
    {
        wave++;
        UIM.CurrentWaveDisapear(wave, 3f);
        if (wave > 1)
        {
            foreach (ZombieAi.ClassOfZombie clas in System.Enum.GetValues(typeof(ZombieAi.ClassOfZombie)))
            {
                ZM.IncreseZombieHp(clas, hpPerWave);
            }
        }
        int[] zombies = new int[5];
        for (int i = 0; i < zombies.Length; i++)
        {
            zombies[i] = firstWave[i] + addPerWave[i] * (wave - 1);
        }
        ZM.StartWave(zombies);
    }
}
