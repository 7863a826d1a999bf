/*
 * Drives the player ball. A DOTween jump restarts itself from its own completion callback, and a
 * tap kills that jump, slams the ball down, stops the tower turning and raycasts below. The tag
 * that is hit picks a handler, which Invoke runs 0.05 s later. GameOver leaves the ball still, and
 * the other handlers restart bouncing with BallJumping. Passing through an outer piece fires
 * OnTriggerEnter, which scores and destroys the ring.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BallScript : MonoBehaviour
{
    private float jumpTime = 0.8f;
    private float jumpHeight = 1.2f;

    public GameObject PlatContainer;
    public GameObject Splash;
    public GameObject SplashBubbles;

    public GameObject GameOverSplash;

    private GameObject Plat;
    private GameManager gm;
    private PlatformContainer pc;

    [HideInInspector]
    public bool Completed = false;
    private int sco;

    
    void Start()
    {
        gm = FindObjectOfType<GameManager>(); 
        // The jump lands back on its starting point and calls BallJumping when done, so the bounce
        // repeats until DOKill.
        transform.DOJump(transform.position, jumpHeight, 1, jumpTime, false).OnComplete(BallJumping).SetEase(Ease.InSine);
        transform.DOShakeScale(jumpTime, new Vector3(0, 0.3f, 0), 10, 90, true);
       
        pc = FindObjectOfType<PlatformContainer>();
    }

    
    void Update()
    {
        // Taps are ignored while a UI element is selected, and all taps are ignored once the level
        // is completed.
        if(Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null && !Completed)
        {
            if (gm.MainMenu.activeSelf)
            {
                gm.MainMenu.SetActive(false);
                gm.InGame.SetActive(true);
            }
            else
            {
                AudioManager._AudioInstance.TapSound.Play();
                // The bounce loop is killed and the ball snapped down onto the platform; the
                // matching Invoke calls start it again with BallJumping.
                transform.DOKill();
                // The ball goes to a fixed point in 0.02 s and is squashed to 0.65 scale.
                // pc.RotOff keeps the tower still until a handler calls RotOn.
                transform.DOMove(new Vector3(0, -5.2f, -1.7f), 0.02f, false);
                transform.DOScale(new Vector3(0.65f, 0.65f, 0.65f), 0.01f);
                pc.RotOff();

                RaycastHit ray;
                
                if(Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out ray, Mathf.Infinity))
                {
                    if (ray.collider.tag == "PlatformIn")
                    {
                        Invoke("GameOver", 0.05f);
                    }

                    if (ray.collider.tag == "FirstPlatform")
                    {
                        Invoke("FirstCol", 0.05f);
                        pc.PlatformUp();

                    }

                    if(ray.collider.tag == "PlatformOut")
                    {
                        // With more than one ball left, landing on an outer piece costs a ball and
                        // retags that piece.
                        if(gm.NosOfBall != 1)
                        {
                            Invoke("ClickColCheck", 0.05f);   
                            // Plat is set after the Invoke call, and this works because
                            // ClickColCheck only runs 0.05 s later.
                            Plat = ray.collider.gameObject;
                        }
                        else     
                        {
                            // While the piece's grandparent has more than two children, BallSet
                            // refills the ball count; otherwise the level is passed.
                            if(ray.transform.parent.parent.childCount > 2)
                                   gm.BallSet();
                            else 
                                Invoke("Pass", 0.05f);

                            pc.PlatformUp();
                            Invoke("DesPlat", 0.05f);
                        }
                    }
                }
            }
        }
    }
    void GameOver()
    {
        int levelNO = PlayerPrefs.GetInt("Level");
        int hasUserRated = PlayerPrefs.GetInt("userAlreadyRated");
        AudioManager._AudioInstance.PlatformIn.Play();
        // Example: at level 5 with no rating saved and no revive used, neither test holds, so the
        // splash shows and CommitGameOver follows after 1 s. Once a revive is used, every loss
        // takes this route.
        if (!gm.isReviveUsed && levelNO != 5)
            gm.GameOver();
        else if (!gm.isReviveUsed && hasUserRated == 1 && levelNO == 5)
            gm.GameOver();
        else
        {
            GameOverSplash.SetActive(true);
            GameOverSplash.transform.GetComponent<Image>().color = transform.GetComponent<MeshRenderer>().material.color;
            Invoke("waitForGameOver", 1f);
        }
    }


    void waitForGameOver()
    {
        gm.CommitGameOver();
    }

    void ClickColCheck() //PLATFORM OUT COLOR CHECKING
    {
        // The piece is shown, faded to 0.8 alpha, tweened from InCol to OutCol over 0.1 s and
        // retagged PlatformIn, so a later tap landing on it ends the game.
        gm.BallLess();                                  
        Plat.GetComponent<MeshRenderer>().enabled = true;
        Material mat = Plat.GetComponent<MeshRenderer>().material;
        mat.color = gm.InCol;
        mat.DOFade(0.8f,0);
        mat.DOColor(gm.OutCol, 0.1f);
        Plat.tag = "PlatformIn";
        
        BallJumping();
        Plat = null;
        pc.RotOn();
    }

    void FirstCol()
    {
        BallJumping();
        pc.RotOn();
    }
    void DesPlat()
    {
        pc.RotOn();
        BallJumping();
    }

    void Pass()
    {
        AudioManager._AudioInstance.LevComp.Play();
        gm.LevelComplete();
        BallJumping();
        Completed = true;
    }
    /// <summary>
    /// Each bounce plays a sound and leaves bubbles and a splash in the ball's colour. The splash
    /// is parented to PlatContainer's first child at local height 0.25, so it moves with that
    /// child.
    /// </summary>
    public void BallJumping()
    {
        AudioManager._AudioInstance.BalBounce.Play();
        var bubbles = Instantiate(SplashBubbles, new Vector3(0, -5.61f, -1.7f), Quaternion.Euler(-90f, 0f, 0f)).GetComponent<ParticleSystem>().main;
        bubbles.startColor = transform.GetComponent<MeshRenderer>().material.color;
        GameObject splash = Instantiate(Splash, new Vector3(0f, -5.55f, -1.7f), Quaternion.Euler(90f, 0f, 0f));
        splash.transform.GetComponent<SpriteRenderer>().color = transform.GetComponent<MeshRenderer>().material.color;
        splash.transform.parent = PlatContainer.transform.GetChild(0);
        splash.transform.localPosition = new Vector3(splash.transform.localPosition.x, 0.25f, splash.transform.localPosition.z);

        // Re-enabling the collider lets OnTriggerEnter count another piece on this bounce.
        transform.DOJump(transform.position, jumpHeight, 1, jumpTime, false).OnComplete(BallJumping).SetEase(Ease.InSine);
        if(!Completed)
        transform.DOShakeScale(jumpTime, new Vector3(0, 0.3f, 0), 10, 90, true);
        transform.GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider col)
    {
        // Example at level 7: a "+ 7" label appears and the score rises by 7. The collider is then
        // disabled, so only one piece counts per bounce.
        if(col.gameObject.tag == "PlatformOut")
        {
            var scoreText = Instantiate(gm.ScorePart, new Vector3(-1.5f, -4, -2), Quaternion.identity).transform.GetChild(0).GetComponent<Text>();
            scoreText.text = "+ " + PlayerPrefs.GetInt("Level").ToString();
            ScoreManager._ScoreInstance.Score = ScoreManager._ScoreInstance.Score + PlayerPrefs.GetInt("Level");
            gm.ScoreSet();

            transform.GetComponent<Collider>().enabled = false;

            AudioManager._AudioInstance.PlatformOut.Play();

            gm.desPlat += 1;

            // The particle children are lit, tinted and unparented, so they outlive the Destroy of
            // the whole ring.
            col.transform.parent.GetChild(0).gameObject.SetActive(true);
            col.transform.parent.GetChild(0).GetComponent<ParticleSystem>().startColor = col.transform.parent.GetComponent<MeshRenderer>().material.color;
            col.transform.parent.GetChild(0).parent = null;

            col.transform.GetChild(0).gameObject.SetActive(true);
            col.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = col.transform.GetComponent<MeshRenderer>().material.color;
            col.transform.GetChild(0).parent = null;
            Destroy(col.transform.parent.gameObject);
        }

        // The first platform breaks the same way but gives no score and adds nothing to desPlat.
        if(col.gameObject.tag == "FirstPlatform")
        {
            AudioManager._AudioInstance.PlatformOut.Play();

            col.transform.GetChild(0).gameObject.SetActive(true);
            col.transform.GetChild(0).GetComponent<ParticleSystem>().startColor = col.transform.GetComponent<MeshRenderer>().material.color;
            col.transform.GetChild(0).parent = null;
            Destroy(col.gameObject);
        }
    }
}
