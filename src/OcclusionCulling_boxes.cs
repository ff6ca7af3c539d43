using UnityEngine;

/// <summary>
/// Switches the listed box renderers on and every other box from the main list off.
/// </summary>
public class OcclusionCulling_boxes : MonoBehaviour
{
    //Один масив объектов будет активированным 
    public SkinnedMeshRenderer[] VisibleObjects;
    //Другой масив объектов, которые не активированные по дефолту
    SkinnedMeshRenderer[] ObjectsToDisable;
    //Главный скрипт, в котором хранится массив всех объектов и откуда мы получаем те,
    //которые нужно деактивировать
    public OcclusionCullingMain OCM;

    void Start()
    {
        // The list of hidden boxes is built once at start; later changes to VisibleObjects are not
        // picked up.
        ObjectsToDisable = OCM.GetBoxesToDisable(VisibleObjects);
    }

    public void DisableBoxes()
    {
        foreach (SkinnedMeshRenderer obj in ObjectsToDisable)
        {
            obj.enabled = false;
        }
        foreach (SkinnedMeshRenderer obj in VisibleObjects)
        {
            obj.enabled = true;
        }
    }

}
