using UnityEngine;

/// <summary>
/// The player's health and armour. A hit breaks a shield while any is left, and only then takes
/// health.
/// </summary>
public class PlayerChars : MonoBehaviour
{
    public UIManager UIM;
    public int health = 100;
    public int maxHealth = 100;
    public int armour;
    [HideInInspector]
    public bool isDead;

    public void TakeDamage(int damage)
    {
        if (isDead)
        {
            return;
        }
        if (armour > 0)
        {
            armour--;
            UIM.UpdateShields(armour);
            return;
        }
        health -= damage;
        UIM.UpdateBloodScreen((maxHealth - health) / (float)maxHealth);
        if (health <= 0)
        {
            isDead = true;
        }
    }
}
