/*
 * Builds a vertical stack of platforms when the scene loads, sized and decorated from the Level
 * saved in PlayerPrefs. Awake sets Level on first run and calls GeneratePlat, which writes the
 * platform count into the GameManager and places that many randomly turned Platform copies 0.75
 * apart below the container's first child. It lights a level-dependent set of each copy's segment
 * renderers and ends with one LastPlatform. Start then tags every lit segment "PlatformIn", which
 * relies on Awake having built the stack already. PlatformUp lifts the whole stack one spacing,
 * and RotOn and RotOff switch every child's RandomRotation together.
 */
using DG.Tweening;
using UnityEngine;

public class PlatformContainer : MonoBehaviour
{
    public bool canMove;
    /// <summary>
    /// Found once in Awake; GeneratePlat writes noOfPlat into it, so a GameManager must be in the
    /// scene when this object wakes.
    /// </summary>
    private GameManager gm;
    /// <summary>
    /// Cloned once per platform; its children are indexed directly, so they need MeshRenderers, and
    /// the root needs RandomRotation for RotOn and RotOff.
    /// </summary>
    public GameObject Platform;
    public GameObject LastPlatform;

    void Awake()
    {

        gm = FindObjectOfType<GameManager>();

        // GetInt returns 0 for a missing key, so this runs only when the key is absent and starts
        // play at Level 1 before generation reads it.
        if (PlayerPrefs.GetInt("GamePlayed") == 0)
        {
            PlayerPrefs.SetInt("Level", 1);
            PlayerPrefs.SetInt("GamePlayed", 1);
        }
        GeneratePlat();
    }




    void GeneratePlat()
    {
        // Platform i lands at this y minus 0.75 × (i + 1).
        float posY = transform.GetChild(0).position.y;

        // Below Level 6 the count is Level + 5, e.g. Level 1 gives 6 and Level 5 gives 10; from
        // Level 6 it stays at 10.
        if (PlayerPrefs.GetInt("Level") < 6)
        {
            gm.noOfPlat = PlayerPrefs.GetInt("Level") + 5;
        }
        else
        {
            gm.noOfPlat = 10;
        }

        for (int i = 0; i < gm.noOfPlat; i++)
        {
            GameObject tempPlat = Instantiate(Platform, new Vector3(0, posY - 0.75f, 0), Quaternion.identity);

            tempPlat.transform.parent = transform;

            // Integer Random.Range excludes its upper bound, so the yaw is a whole degree from 0
            // to 359.
            tempPlat.transform.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);

            tempPlat.name = i.ToString();


            // Each band uses one pattern: a threshold is the platform count divided by a factor
            // and floored, and any platform whose index exceeds it gets one renderer on, the lower
            // child index of a pair or the next one. Pairs in a band don't overlap, so deeper
            // platforms light more children. At Level 1, 6/6, 6/5 and 6/4 all floor to 1, so
            // platforms 2 to 5 get three each and platforms 0 and 1 get none.
            if (PlayerPrefs.GetInt("Level") < 6)
            {
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(13, 15);
                    // Renderers are only turned on here; below Level 6 the highest index used is
                    // 14, so the prefab needs at least 15 children.
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(8, 10);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(3, 5);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
            }

            //level 6
            
            if (PlayerPrefs.GetInt("Level") > 5 && PlayerPrefs.GetInt("Level") < 11)
            {
                // Levels 6 to 10 always have 10 platforms, with thresholds 1, 2, 2 and 3: platform
                // 2 gets one lit child, platform 3 three and platforms 4 and up four.
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(14, 16);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(10, 12);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(3, 5);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 3)))
                {
                    int rand = Random.Range(7, 9);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
            }

            //level 11 

            if (PlayerPrefs.GetInt("Level") > 10 && PlayerPrefs.GetInt("Level") < 16)
            {
                // Adds a threshold at 10/2 = 5; indices now reach 16, so the prefab needs at least
                // 17 children.
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(15, 17);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(13, 15);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(11, 13);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 3)))
                {
                    int rand = Random.Range(9, 11);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 2)))
                {
                    int rand = Random.Range(7, 9);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }

            }
            //level 16

            if (PlayerPrefs.GetInt("Level") > 15 && PlayerPrefs.GetInt("Level") < 21)
            {
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(15, 17);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(13, 15);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(11, 13);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 3)))
                {
                    int rand = Random.Range(9, 11);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 2)))
                {
                    int rand = Random.Range(7, 9);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                // 10/1.75 = 5.71 floors to 5, the same cut as /2, so platforms 6 to 9 get six lit
                // children.
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.75f)))
                {
                    int rand = Random.Range(5, 7);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
            }

            //level 21

            if (PlayerPrefs.GetInt("Level") > 20 && PlayerPrefs.GetInt("Level") < 26)
            {
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(15, 17);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(13, 15);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(11, 13);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 3)))
                {
                    int rand = Random.Range(9, 11);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 2)))
                {
                    int rand = Random.Range(7, 9);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.75f)))
                {
                    int rand = Random.Range(5, 7);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                // 10/1.5 = 6.67 floors to 6, so platforms 7 to 9 get seven lit children.
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.5f)))
                {
                    int rand = Random.Range(3, 5);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
            }

            //level 26 and above

            if (PlayerPrefs.GetInt("Level") > 25)
            {
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 6)))
                {
                    int rand = Random.Range(15, 17);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 5)))
                {
                    int rand = Random.Range(13, 15);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 4)))
                {
                    int rand = Random.Range(11, 13);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 3)))
                {
                    int rand = Random.Range(9, 11);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 2)))
                {
                    int rand = Random.Range(7, 9);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.75f)))
                {
                    int rand = Random.Range(5, 7);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;
                }
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.5f)))
                {
                    int rand = Random.Range(3, 5);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
                // 10/1.25 = 8, so only platform 9 gets all eight.
                if (i > (Mathf.FloorToInt(gm.noOfPlat / 1.25f)))
                {
                    int rand = Random.Range(1, 3);
                    tempPlat.transform.GetChild(rand).GetComponent<MeshRenderer>().enabled = true;

                }
            }





            posY -= 0.75f;
        }

        // One spacing below the final clone, e.g. the first child's y minus 0.75 × 11 for 10
        // platforms, and the container's last child.
        GameObject lastPlat = Instantiate(LastPlatform, new Vector3(0, posY - 0.75f, 0), Quaternion.identity);
        lastPlat.transform.parent = transform;
    }


    void Start()
    {
        // Skips child 0, the one the stack was measured from, and the last child, the
        // LastPlatform; this holds only if the container had exactly one child before
        // GeneratePlat.
        for (int i = 1; i < transform.childCount - 1; i++)
        {
            // j starts at 1, so segment child 0 is never tagged; no rule in GeneratePlat enables
            // it. Each segment child needs a MeshRenderer or this throws.
            for (int j = 1; j < transform.GetChild(i).childCount; j++)
            {

                if (transform.GetChild(i).GetChild(j).GetComponent<MeshRenderer>().enabled == true)
                {
                    transform.GetChild(i).GetChild(j).tag = "PlatformIn";
                }

            }
        }
    }


    void Update()
    {

    }

    public void PlatformUp()
    {
        // The target comes from the current position, so a call during a running move ends 0.75
        // above wherever the container is then.
        transform.DOMove(new Vector3(transform.position.x, transform.position.y + 0.75f, transform.position.z), 0.05f)
            .SetEase(Ease.Linear);           
    }

    public void RotOn()
    {
        // Reaches every child, including the first child and the LastPlatform, so each needs a
        // RandomRotation or this throws.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<RandomRotation>().enabled = true;
        }
    }
    public void RotOff()
    {
        // A disabled RandomRotation gets no Update, so each platform keeps its current angle.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<RandomRotation>().enabled = false;
        }
    }
}
