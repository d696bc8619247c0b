/*
 * Drives a single pooled coin that spins, is pulled toward the car while a boost is on, and pays
 * out on contact with the player. Update sets magnetized once the car comes within magnetDistance
 * during a boost, and from then on the coin moves toward the car while within attractionDistance.
 * It never destroys itself: Destroy and the behind-the-car check only deactivate it, so
 * CoinProvider can reactivate it, and OnDisable cancels pending invokes so a scheduled GetCloser
 * or Destroy cannot reach the next use.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class Coin : MonoBehaviour
{
    public Transform[] wayPoints;
    [SerializeField]
    private int effect = 1;
    public Transform coin;
    public Transform car;
    private Vector3 size = Vector3.zero;
    Transform gm;
    ObscuredBool magnetized = false;
    ObscuredFloat magnetDistance = 4;
    ObscuredFloat attractionDistance = 10;

    // Use this for initialization
    void Start()
    {
        car = GameObject.Find("car/car").transform;
        // Original scale is saved so a pickup can restore it.
        size = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        gm = GameObject.Find("_GameManager").transform;
    }

    // Update is called once per frame
    void Update()
    {
        
        coin.transform.Rotate(0, 0, 100 * Time.deltaTime);

        if (GameManager.boost.GameValue && !magnetized)
        {
            if ((transform.position - car.transform.position).sqrMagnitude < magnetDistance * magnetDistance)
            {
                magnetized = true;
            }
        }

        if (magnetized == true)
        {
            if ((transform.position - car.transform.position).sqrMagnitude < attractionDistance * attractionDistance)
            {
                // The interpolation factor grows with distance: 2 units away at deltaTime 0.02 it
                // is 0.16, so far coins close the gap faster.
                transform.position = Vector3.Slerp(transform.position, car.transform.position, Time.deltaTime * (Vector3.Distance(transform.position, car.transform.position) * 4));
                transform.transform.Translate(car.transform.forward * (Time.deltaTime * ((float)GameManager.speed.GameValue + (float)GameManager.booster - 2)));
                // Two tenths of a second later GetCloser puts the coin exactly on the car.
                Invoke("GetCloser", 0.2f);
            }
        }

        // Deactivated once it falls more than 10 units behind the car along z.
        if (car.transform.position.z - 10 > transform.position.z)
        {
            gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {

    }
    public void Destroy()
    {
        gameObject.SetActive(false);
    }
    void OnDisable()
    {
        CancelInvoke();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.AddCoins(effect);


            // With double coins active the same effect is paid a second time, so a coin worth 1
            // gives 2.
            if (GameManager.doubleCoin.GameValue)
            {
                GameManager.AddCoins(effect);

            }
            magnetized = false;

            transform.localScale = size;
            // Without a boost the coin floats 1 up and 5 forward over 0.5 seconds and disappears
            // after 0.2 seconds; with a boost it disappears at once.
            if (!GameManager.boost.GameValue)
            {
                iTween.MoveBy(gameObject, new Vector3(0f, 1f, 5f), 0.5f);
                Invoke("Destroy", 0.2f);
            }
            if (GameManager.boost.GameValue)
            {
                Destroy();
            }

        }
        // Camera contact removes the coin without paying.
        if (other.tag == "MainCamera")
        {

            Destroy();


        }

    }
    void GetCloser()
    {

        transform.position = car.transform.position;
    }

}
