/*
 * Collects zombie renderer objects and, while isBaking is set, combines all of them through
 * MeshBaker into one skinned mesh, clearing what it held before.
 */
using DigitalOpus.MB.Core;
using System.Collections.Generic;
using UnityEngine;

public class ZombieMeshBaker : MonoBehaviour
{
    public MB3_MeshBaker MeshBaker;
    public bool isBaking = true;

    public List<GameObject> ZombiesSMR = new List<GameObject>();


    public void AddSkinnedMeshRenderer(GameObject smr)
    {
        ZombiesSMR.Add(smr);
    }

    public void BakeAllZombies()
    {
        if (!isBaking)
            return;

        MeshBaker.ClearMesh();
        MeshBaker.AddDeleteGameObjects(ZombiesSMR.ToArray(), null, true);
        MeshBaker.Apply();
        // Keeps the combined mesh updating even when its bounds are off screen.
        MeshBaker.meshCombiner.targetRenderer.gameObject.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
    }
}
