/*
 * Multiplies incoming damage by this body part's factor and passes it, with the break-sound flag,
 * to ZombieAi.
 */
using UnityEngine;

public class HitDetect : MonoBehaviour {

    public ZombieAi zai;
    public bool breakSound;
    public int thisPartMultiply = 1;

    public void DoDamage(int damage)
    {
        zai.TakeDamage(damage * thisPartMultiply, breakSound);
    }
}
