/*
 * Plays a random clip on the assigned AudioSource, picked from ClipsArray or, when isLast is true,
 * from lastSounds.
 */
using UnityEngine;

public class RandomSoundPlayer : MonoBehaviour {

    public string ClipsName;
    public AudioClip[] ClipsArray; 
    public AudioClip[] lastSounds; 

    public AudioSource AS;

    public void PlaySound(bool isLast= false)
    {
        if (!isLast) { 
            // Integer Random.Range excludes its upper bound, so n stays a valid index.
            var n = Random.Range(0, ClipsArray.Length);
            AS.clip = ClipsArray[n];  
        } else
        {
            var n = Random.Range(0, lastSounds.Length);
            AS.clip = lastSounds[n];
        }
        AS.Play();
    }
}
