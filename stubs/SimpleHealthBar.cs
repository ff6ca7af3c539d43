// Stand-in for the Simple Health Bar asset: it keeps its fill, current / max. It draws nothing.
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float fill;

    public void UpdateBar(float currentValue, float maxValue)
    {
        fill = currentValue / maxValue;
    }
}
