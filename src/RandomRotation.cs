/*
 * Spins its object about the y axis by a per-frame angle picked once in Start from the saved
 * Level, so the speed on screen follows the frame rate.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{

    private float rotSpeed;



	void Start ()
    {
        RotationSpeed();
	}

	void Update ()
    {
        transform.Rotate(0, rotSpeed, 0);
	}


    void RotationSpeed()
    {
        // Integer Random.Range excludes its max, so a positive spin has a 1 in 2 chance below
        // Level 6, 1 in 3 for 6 to 15 and 1 in 4 from 16. The magnitude runs up to 2, 3 or 4, and
        // above Level 30 its low end drops to 0.5.
        if (PlayerPrefs.GetInt("Level") < 6)
        {
            if (Random.Range(0, 2) == 0)
            {
                rotSpeed = Random.Range(1f, 2f);
            }
            else
            {
                rotSpeed = Random.Range(-1f, -2f);
            }
        }

        if (PlayerPrefs.GetInt("Level") > 5 && PlayerPrefs.GetInt("Level") < 16)
        {
            if (Random.Range(0, 3) == 0)
            {
                rotSpeed = Random.Range(1f, 3f);
            }
            else
            {
                rotSpeed = Random.Range(-1f, -3f);
            }
        }

        if (PlayerPrefs.GetInt("Level") > 15 && PlayerPrefs.GetInt("Level") < 31)
        {
            if (Random.Range(0, 4) == 0)
            {
                rotSpeed = Random.Range(1f, 4f);
            }
            else
            {
                rotSpeed = Random.Range(-1f, -4f);
            }
        }

        if (PlayerPrefs.GetInt("Level") > 30)
        {
            if (Random.Range(0, 4) == 0)
            {
                rotSpeed = Random.Range(0.5f, 4f);
            }
            else
            {
                rotSpeed = Random.Range(-0.5f, -4f);
            }
        }
    }
}
