/*
 * Makes an obstacle that slows the player car on first contact and, while it overlaps the coin
 * provider, sets which value the provider moves to. Start looks up the car, the coin provider and
 * the game manager by name, and detaches the obstacle from its parent. OnEnable re-arms the
 * collider and the hit flag. A Player hit calls GameManager.Hit. A moveable obstacle is then
 * shaken, pushed forward and deactivated two seconds later. Any frame with the boost flag set
 * deactivates it at once. ChangeSlowDownEffect lets other components scale the slowdown.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Obstacle : MonoBehaviour {
    public AudioClip sound;
    [SerializeField]
    ObscuredBool hit = false;

    [SerializeField]
    float initSlowDown;
    [SerializeField]
    RedundantType<ObscuredFloat> slowDown;

    [SerializeField]
    RedundantType<ObscuredFloat> slowDownEffect;

    [SerializeField]
    bool moveable = true;

    [SerializeField]
    bool canShake = true;

    public Transform player;
    public Transform playerParent;
    public Transform coinProvider;

    ObscuredInt r = 0;
    GameObject gm;

    // Use this for initialization
    void Start () {
        hit = false;
        // Rebuilt here, so any inspector value of slowDown is replaced. initSlowDown is floored at
        // 0.5: 0.2 gives 0.5, and 1.5 stays 1.5.
        slowDown = new RedundantType<ObscuredFloat>(Mathf.Max(0.5f, initSlowDown));
        slowDownEffect = new RedundantType<ObscuredFloat>(1f);
        player = GameObject.Find("car/car").transform;
        playerParent = player.parent.transform;
        coinProvider = GameObject.Find("coinProviderChild").transform;
        // With no parent, the obstacle keeps its world position when the object that spawned it
        // moves on.
        transform.parent = null;
        gm = GameObject.Find("_GameManager").transform.gameObject;
    }

    void OnEnable()  {
        // The integer Range excludes its maximum, so this yields 1 or 2, which the checks below
        // map to -1 or 1.
        r = Random.Range(1,3);
        collider.isTrigger = true;
        collider.enabled = true;
        
        if(r == 1) {
            r = -1;
        }

        if(r == 2) {
            r = 1;
        }
        
        // Clearing hit lets a pooled obstacle slow the player again after it is reused.
        hit = false;
    }

    // Update is called once per frame
    void Update () {
        if (GameManager.boost.GameValue) {
            BeGone();
        }
    }
    
    void OnTriggerStay(Collider other) {
        // This runs every physics step while the two overlap, so random picks below can be
        // re-rolled many times before the overlap ends.
        if(other.transform.name == "coinProviderChild") {
            // Range(0,2) gives 0 or 1.
            if(transform.name == "obstacle1" && other.transform.name == "coinProviderChild") {
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = Random.Range(0,2);
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }
           
            if(transform.name == "obstacle2" && other.transform.name == "coinProviderChild") {
                // A local r that hides the field. The value 1 or 2 becomes -1 or 1.
                ObscuredInt r = Random.Range(1, 3);
                if (r == 1) {
                    r = -1;
                }
                if (r == 2) {
                    r = 1;
                }
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = r;
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }

           if(transform.name == "obstacle3" && other.transform.name == "coinProviderChild") {
                // Range(-1,1) gives -1 or 0.
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = Random.Range(-1, 1);
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }

            if(transform.name == "obstacle4" && other.transform.name == "coinProviderChild") {
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = 1;
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }

            if(transform.name == "obstacle5" && other.transform.name == "coinProviderChild") {
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = -1;
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }

            if(transform.name == "obstacle6" && other.transform.name == "coinProviderChild") {
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().r = 0;
                GameObject.Find("coinProvider").transform.GetComponent<CoinProvider>().PositionUpdate();
            }
        }
    }

    ObscuredBool IsNear(Vector3 other, float minDistance) {
        // Squared lengths are compared, so no square root is needed. For example, minDistance 3 is
        // true when sqrMagnitude is below 9.
        return (transform.position - other).sqrMagnitude < minDistance * minDistance;
    }

    void OnTriggerEnter(Collider other) {
        // The hit flag stops one obstacle from slowing the player twice.
        if (other.transform.tag == "Player" && !hit) {

            // Effective slowdown is the base times the scale. For example, 2 × 0.75 gives 1.5.
            GameManager.Hit((float)slowDown.GameValue * (float)slowDownEffect.GameValue);
            audio.PlayOneShot(sound);
            hit = true;

            // Turning the collider off stops further trigger events until OnEnable turns it back
            // on.
            collider.enabled = false;

            if (canShake) {
                iTween.ShakeRotation(player.gameObject, new Vector3(1f, 1f, 1f), 0.25f);
            }

            if (moveable) {
                iTween.ShakePosition(this.gameObject, new Vector3(5f, 5f, 5f), 1f);

                transform.Rotate(0f, Random.Range(-20, 21), Random.Range(-10, 11));

                // The z distance equals the current speed minus GameManager.slowDown, covered over
                // 1.5 seconds.
                iTween.MoveBy(this.gameObject, new Vector3(0f, 0f, ((float)GameManager.speed.GameValue - (float)GameManager.slowDown)), 1.5f);

                // Two seconds leaves the 1.5-second move time to finish before the obstacle is
                // deactivated.
                Invoke("BeGone", 2f);
            }
        }
    }

    /// <summary>
    /// Returns the obstacle to an inactive state. OnEnable restores the trigger and collider when
    /// it is reused.
    /// </summary>
    void BeGone() {
        collider.isTrigger = false;
        collider.enabled = false;
        hit = false;
        gameObject.SetActive(false);
    }

    public void ChangeSlowDownEffect(float p_percentage) {
        // Floored at 0.5, so a request of 0.3 stores 0.5.
        slowDownEffect.Value = Mathf.Max(0.5f, p_percentage);
    }
}
