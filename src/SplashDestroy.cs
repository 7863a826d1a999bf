/*
 * Removes its object destroyAfterTime seconds after each enable, or at once when Des is called.
 */
using UnityEngine;

public class SplashDestroy : MonoBehaviour
{
    public float destroyAfterTime = 1.0f;

    void OnEnable()
    {
        Invoke("DestroyMe", destroyAfterTime);
    }
    void DestroyMe()
    {
        Destroy(gameObject);
    }
    public void Des()
    {
        Destroy(gameObject);
    }
}
