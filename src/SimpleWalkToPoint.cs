/*
 * Every few seconds makes a hidden walker appear, walk straight from its start position to a
 * target over a fixed duration, then hide and jump back. Start hides the mesh, records the start
 * position and schedules RunMove repeatedly. RunMove shows the mesh and launches the MoveTo
 * coroutine. MoveTo sets MoveCorRun while it runs, so RunMove can tell whether a walk is still
 * unfinished.
 */
using System.Collections;
using UnityEngine;

public class SimpleWalkToPoint : MonoBehaviour {

    public Animator anim;
    public Transform posToGo;
    public float durationTime;
    public SkinnedMeshRenderer mesh;
    Vector3 startPos;
    Coroutine MoveCor;
    public int minPeriod = 3;
    public int maxPeriod = 10;
    bool MoveCorRun;
    // Use this for initialization
    void Start () {
        mesh.enabled = false;
        startPos = transform.position;
       // Integer Random.Range excludes maxPeriod, so with 3 and 10 the period is 3 to 9 seconds,
       // chosen once and reused for every repeat.
       int periodTime = Random.Range(minPeriod, maxPeriod);
        InvokeRepeating("RunMove", periodTime, periodTime);
    }
    private void RunMove()
    {
        // Stops an unfinished walk so two coroutines never move the same transform, and puts the
        // walker back where it stood at start.
        if (MoveCorRun)
        {
            StopCoroutine(MoveCor);
            transform.position = startPos;
        }
        mesh.enabled = true;
        anim.SetFloat("Speed", 3f);
        MoveCor = StartCoroutine(MoveTo(transform,posToGo.position, durationTime));
    }
    IEnumerator MoveTo(Transform fromPosition,Vector3 toPosition, float duration)
    {
        MoveCorRun = true; 
        float counter = 0;
        var startPos = fromPosition.position;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            // On the last frame counter / duration can pass 1, and Lerp clamps it so the walker
            // ends on the target. A duration of zero skips the loop entirely.
            fromPosition.position = Vector3.Lerp(startPos, toPosition, counter / duration);
            Vector3 direction = (toPosition - startPos).normalized;
            Quaternion lookRotation = Quaternion.LookRotation(direction);
            fromPosition.rotation = lookRotation;
            yield return null;
        }
        mesh.enabled = false;
        MoveCorRun = false;
        anim.SetFloat("Speed", 0f);
        fromPosition.position = startPos;
       

    }
}
