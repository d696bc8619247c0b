/*
 * Deactivates the object 25 seconds after each enable. Disabling it cancels that pending call.
 */
using UnityEngine;

public class PlatformPoolScript : MonoBehaviour {
    void OnEnable()
    {
        Invoke("Destroy", 25f);
    }

    void Destroy()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
