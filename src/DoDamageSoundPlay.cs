/*
 * Plays one clip picked at random from the inherited array on the inherited AudioSource.
 */
using UnityEngine;

public class DoDamageSoundPlay : RandomSoundPlayer
{
    public void PlayDamage()
    {
        int n = Random.Range(0, ClipsArray.Length);
        AS.clip = ClipsArray[n];
        AS.Play();
    }
}
