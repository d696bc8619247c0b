/*
 * Spins a money bag in place and awards BIG_COIN_AMOUNT coins when it is picked up. Until
 * PlayerPrefs "bigTutorial" is non-zero, the car's first approach pauses the game and shows a hint
 * until a mouse click. While GameManager.boost is on, a bag within magnetDistance becomes
 * magnetized and stays so, after which Update drags it toward the car each frame and schedules
 * GetCloser to put it on the car. OnTriggerEnter deactivates the bag rather than destroying it and
 * clears the magnet flag, so a reactivated bag starts fresh and OnEnable rereads the tutorial
 * flag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class BagOfCoins : MonoBehaviour
{
    public const int BIG_COIN_AMOUNT = 100;
    Transform player;
    ObscuredFloat speed = 0;
    ObscuredInt tutorialint = 0;
    ObscuredFloat tutorialDistance = 10;
    ObscuredFloat magnetDistance = 10;
    ObscuredFloat attractionDistance = 10;

    [SerializeField]
    private AudioClip clip;
    [SerializeField]
    ObscuredBool magnetize;
    [SerializeField]
    private Transform pointer;
    [SerializeField]
    private Transform tutorial;
    Transform gm;
    void Start()
    {
        // These four objects must exist in the scene, since Update uses player, pointer and
        // tutorial without null checks.
        player = GameObject.Find("car/car").transform;
        pointer = GameObject.Find("pointer").transform;
        tutorial = GameObject.Find("tutorial").transform;
        gm = GameObject.Find("_GameManager").transform;
        tutorialint = PlayerPrefs.GetInt("bigTutorial");
    }
    void OnEnable()
    {
        tutorialint = PlayerPrefs.GetInt("bigTutorial");
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 250 * Time.deltaTime, 0);

        if (tutorialint == 0)
        {

            if ((player.transform.position - transform.position).sqrMagnitude < tutorialDistance * tutorialDistance)
            {
                pointer.transform.position = transform.TransformPoint(0, 0.3f, 0);
                tutorial.transform.GetComponent<tk2dTextMesh>().text = "This money bag contains 100 coins. Grab them";
                // While paused Time.deltaTime is zero, so the bag stops spinning, but Update and
                // mouse input still run, which lets the click below resume play.
                Time.timeScale = 0;
                if (Time.timeScale == 0)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        pointer.transform.position = Vector3.zero;
                        tutorialint = 1;
                        PlayerPrefs.SetInt("bigTutorial", tutorialint);
                        tutorial.transform.GetComponent<tk2dTextMesh>().text = string.Empty;
                        // Play resumes at double time scale, not 1.
                        Time.timeScale = 2;
                    }
                }
            }
        }


        if (GameManager.boost.GameValue && !magnetize)
        {
            if ((player.transform.position - transform.position).sqrMagnitude < magnetDistance * magnetDistance)
            {
                magnetize = true;
            }
        }

        if (magnetize == true)
        {
            if ((player.transform.position - transform.position).sqrMagnitude < attractionDistance * attractionDistance)
            {
                // speed eases toward game speed plus booster plus 10 by a factor of 0.2 times
                // deltaTime; from 0 toward 30 at deltaTime 0.02 it reaches 0.12 on the first
                // frame.
                speed = Mathf.Lerp(speed, (float)GameManager.speed.GameValue + (float)GameManager.booster + 10, Time.deltaTime * 0.2f);
                transform.position = Vector3.Slerp(transform.position, player.transform.TransformPoint(0f, 0f, 1f), speed * Time.deltaTime);
                transform.LookAt(player.transform.TransformPoint(0f, 3f, 1f));
                transform.Translate(0f, 0f, Time.deltaTime * 5f);
                // Queued on every frame in range; half a second later GetCloser puts the bag
                // exactly at the car's position.
                Invoke("GetCloser", 0.5f);
            }
        }
    }
    void OnTriggerEnter(Collider other)

    {
        if (other.transform.tag == "Player" || other.transform.tag == "MainCamera" || other.transform.name == "gas" || other.transform.name == "doubleCoin")
        {

            gameObject.SetActive(false);

            // Contact with the camera or with a gas or double-coin pickup removes the bag without
            // reward unless it was magnetized.
            if (other.transform.tag == "Player" || magnetize)
            {
                GameManager.AddCoins(BIG_COIN_AMOUNT);


                if (!audio)
                {
                    gameObject.AddComponent<AudioSource>();
                }


                BGMPlayer.instance.PlayOneShotSFX(clip);


            }
            magnetize = false;
        }
    }

    void GetCloser()
    {
        transform.position = player.transform.position;
    }

}
