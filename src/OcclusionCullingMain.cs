/*
 * Works out, for an occlusion trigger, the renderers it should switch off: every listed renderer
 * not in the trigger's visible set. This is done separately for static objects, dynamic objects
 * and boxes. It also decides whether a trigger entry should be acted on, remembering the last
 * accepted trigger separately for static and dynamic entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OcclusionCullingMain : MonoBehaviour
{
    public MeshRenderer[] AllObjects;
    public MeshRenderer[] AllObjectsDynamic;
    public SkinnedMeshRenderer[] AllBoxes;

    private OcclusionCullingTrigger previousTrigger;
    private OcclusionCullingTrigger previousTriggerDynamic;

    /// <summary>
    /// Copies AllObjects and removes one occurrence of each enabled renderer. For AllObjects {A, B,
    /// C} and enabled {B, D} the result is {A, C}; D is ignored.
    /// </summary>
    public MeshRenderer[] GetObjectsToDisable(MeshRenderer[] enabled)
    {
        var selected = AllObjects.ToList();

        foreach (var s in enabled)
        {
            if (selected.Contains(s))
            {
                selected.Remove(s);
            }
        }
        return selected.ToArray();
    }
    public MeshRenderer[] GetObjectsToDisableDynamic(MeshRenderer[] enabled)
    {
        var selected = AllObjectsDynamic.ToList();

        foreach (var s in enabled)
        {
            if (selected.Contains(s))
            {
                selected.Remove(s);
            }
        }
        return selected.ToArray();
    }

    public SkinnedMeshRenderer[] GetBoxesToDisable(SkinnedMeshRenderer[] enabled)
    {
        var selected = AllBoxes.ToList();

        foreach (var s in enabled)
        {
            if (selected.Contains(s))
            {
                selected.Remove(s);
            }
        }
        return selected.ToArray();
    }

    /// <summary>
    /// Records the trigger and returns true when it differs from the last accepted trigger of the
    /// same kind. Entering the same trigger again returns false.
    /// </summary>
    public bool RequestToDisable(OcclusionCullingTrigger trigger, bool isDynamic = false)
    {
        if (!isDynamic)
        {
            if (previousTrigger == trigger) { return false; }
            previousTrigger = trigger;
            return true;
        }
        else
        {
            if (previousTriggerDynamic == trigger) { return false; }
            previousTriggerDynamic = trigger;
            return true;
        }


    }
}
