/*
 * Holds the game's sound sources in one object that is kept across scene loads; other scripts
 * reach it through the static instance.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager _AudioInstance;

    public AudioSource BG;
    public AudioSource PlatformIn;
    public AudioSource PlatformOut;
    public AudioSource LevComp;
    public AudioSource BalBounce;
    public AudioSource TapSound;

    void Start()
    {
        if (_AudioInstance)
        {
            // A copy brought in by a later scene removes itself at once.
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _AudioInstance = this;
        }
    }

    void Update()
    {
        
    }
}
