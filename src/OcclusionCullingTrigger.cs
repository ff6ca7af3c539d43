using UnityEngine;

/// <summary>
/// When the player enters, hides renderers outside this zone and shows those listed as visible.
/// </summary>
public class OcclusionCullingTrigger : MonoBehaviour
{
    // Статика или Динамика
    public bool isStatic;
    //Один масив объектов будет активированным 
    public MeshRenderer[] VisibleObjects;
    //Другой масив объектов, которые не активированные по дефолту
    MeshRenderer[] ObjectsToDisable;
    MeshRenderer[] ObjectsToDisableDynamic;
    //Скрипт ящиков
    public OcclusionCulling_boxes OCB;
    //Главный скрипт, в котором хранится массив всех объектов и откуда мы получаем те,
    //которые нужно деактивировать
    public OcclusionCullingMain OCM;

    void Start()
    {
        ObjectsToDisable = OCM.GetObjectsToDisable(VisibleObjects);
        ObjectsToDisableDynamic = OCM.GetObjectsToDisableDynamic(VisibleObjects);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (isStatic)
            {
                if (OCM.RequestToDisable(this))
                {
                    // The group's renderers are switched off before the visible ones are switched
                    // on, so an object in both lists ends up on.
                    DisableNotVisibleStatic(isStatic);
                }
            }
            else if (OCM.RequestToDisable(this, true))
            {
                // The dynamic path also updates boxes; the static path never does.
                DisableNotVisibleStatic(isStatic);
                if (OCB != null)
                {
                    OCB.DisableBoxes();
                }
            }
        }
    }

    void DisableNotVisibleStatic(bool stat)
    {
        if (stat)
        {
            foreach (MeshRenderer obj in ObjectsToDisable)
            {
                obj.enabled = false;
            }
        }
        else
        {
            foreach (MeshRenderer obj in ObjectsToDisableDynamic)
            {
                obj.enabled = false;
            }
        }
        foreach (MeshRenderer obj in VisibleObjects)
        {
            obj.enabled = true;
        }
    }
}
