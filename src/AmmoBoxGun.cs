using UnityEngine;

public class AmmoBoxGun : MonoBehaviour
{
    public int gunId;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden once at start; reactivating it later never reruns Start.
        this.gameObject.SetActive(false);
    }
}
