/*
 * Keeps one score holder across scene loads: the first instance persists and any later copy
 * destroys itself at once in Awake.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager _ScoreInstance;

    [HideInInspector]
    public int Score;

    void Awake()
    {
        if (_ScoreInstance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            _ScoreInstance = this;
        }
    }
    void Update()
    {
    }
}
