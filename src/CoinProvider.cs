/*
 * Moves a spawner along each road platform's waypoint path and drops coins, gas, big coins and
 * double coins from it. OnTriggerEnter takes the path of each road platform not yet marked coined,
 * and FixedUpdate advances currentPathPercent along it with iTween.PutOnPath, then runs each Drop
 * method whenever the spawner has moved at least one unit in z since that method last ran.
 * ChangePosition, repeated every 2 seconds, flips coinSpawn, so coins come out in alternating
 * 2-second windows and power-ups only between them. Coins come from a pool of ten built in Start,
 * and power-ups from the serialized lists through PullObjects.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using System.Collections.Generic;
using CodeStage.AntiCheat.Detectors;
using System.Linq;
using CodeStage.AntiCheat.Storage;


public class CoinProvider : MonoBehaviour
{
    public Transform[] wayPoints;
    /// <summary>
    /// Starts at 3 and is reset to 0 on a new path; WayPointLook turns the spawner only while it is
    /// below the path length.
    /// </summary>
    public ObscuredInt wayPointIndex = 3;
    [SerializeField]
    private Transform body;
    public ObscuredInt ecoLampCount;
    [SerializeField]
    private GameObject coin;
    [SerializeField]
    private GameObject gas;
    [SerializeField]
    private GameObject bigCoin;
    [SerializeField]
    private GameObject doubleCoin;
    [SerializeField]
    private GameObject ecoLamp;
    private List<GameObject> objects;
    [SerializeField]
    private ObscuredBool initial = true;
    [SerializeField]
    private ObscuredBool coinSpawn = false;
    [SerializeField]
    private ObscuredFloat turnRate;
    [SerializeField]
    private ObscuredFloat alignRate;
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private GameObject spawner;
    public ObscuredInt gasDistanceCount = 0;
    public ObscuredInt gasDistanceMax = 30;
    public ObscuredInt bigCoinDistanceCount = 0;
    public ObscuredInt doubleCoinCount = 0;
    public ObscuredInt powerUpDistanceCount = 0;
    [SerializeField]
    ObscuredVector3 coinDistance = new Vector3(0, 0, 0);
    [SerializeField]
    ObscuredVector3 gasDistance = new Vector3(0, 0, 0);
    [SerializeField]
    ObscuredVector3 bigCoinDistance = new Vector3(0, 0, 0);
    [SerializeField]
    ObscuredVector3 doubleCoinDistance = new Vector3(0, 0, 0);
    [SerializeField]
    ObscuredVector3 ecoLampDistance = new Vector3(0, 0, 0);
    [SerializeField]
    ObscuredVector3 lastPowerUpPosition = new Vector3(0, 0, 0);
    [SerializeField]
    private GameObject[] gasList;
    [SerializeField]
    private GameObject[] bigCoinList;
    [SerializeField]
    private GameObject[] doubleCoinList;
    [SerializeField]
    public ObscuredInt generatedGas;
    [SerializeField]
    public ObscuredInt generatedDoubleCoin;
    [SerializeField]
    public ObscuredInt generatedBigCoin;
    [SerializeField]
    public ObscuredInt generatedCoins;
    /// <summary>
    /// Local x offset at which body and dropped power-ups are placed relative to the spawner.
    /// </summary>
    public ObscuredInt r = 0;
    /// <summary>
    /// Recomputed on every path step in FixedUpdate from game speed, so 0.01 only covers the first
    /// step.
    /// </summary>
    public ObscuredFloat percentsPerSecond = 0.01f;
    [SerializeField]
    private ObscuredFloat distanceModifier = 1;
    private GameObject obj;
    /// <summary>
    /// Fraction of the current path covered; above 1 the path is finished.
    /// </summary>
    private ObscuredFloat currentPathPercent = 0;


    void Start()
    {
        player = GameObject.Find("car").gameObject;
        objects = new List<GameObject>();
        // Fixed pool of ten coins; DropCoin reuses only inactive ones and never grows the list.
        for (int i = 0; i < 10; i++)
        {
            GameObject newCoin = (GameObject)Instantiate(coin);
            newCoin.SetActive(false);
            objects.Add(newCoin);
        }
        coinDistance = transform.position;
        gasDistance = transform.position;
        bigCoinDistance = transform.position;
        doubleCoinDistance = transform.position;
        ecoLampDistance = transform.position;
        // First toggle after 5 seconds, then every 2 seconds.
        InvokeRepeating("ChangePosition", 5f, 2f);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        WayPointLook();

        // Past the end of the path the spawner faces world forward and moves straight ahead at
        // game speed until another road trigger resets the percent.
        if (currentPathPercent > 1)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            transform.Translate(0, 0, Time.deltaTime * (float)GameManager.speed.GameValue);
        }
        else
        {
            // The full rate is added only while the spawner is less than 55 units ahead of the
            // player in z; the tenth below is always added, so far ahead it slows to a tenth.
            if (player.transform.position.z + 55 > transform.position.z)
            {
                currentPathPercent += percentsPerSecond * Time.deltaTime;
            }


            currentPathPercent += percentsPerSecond * Time.deltaTime * 0.1f;
            if (wayPoints.Length > 0)
            {
                iTween.PutOnPath(gameObject, wayPoints, currentPathPercent);
            }
            // Computed after the step above, so it takes effect next step; with speed 20, slowDown
            // 0 and booster 0 it is 1.2, and the path fraction grows by 1.32 per second near the
            // player.
            percentsPerSecond = ((float)GameManager.speed.GameValue - (float)GameManager.slowDown + (float)GameManager.booster) * 0.06f;
            body.position = transform.TransformPoint(r, 0, 0);
            // Each Drop method stores the current position as its next reference, so these fire
            // roughly once per unit of z travel and the counters inside count those units.
            if (transform.position.z - 1 >= coinDistance.z)
            {
                DropCoin();
            }

            if (transform.position.z - 1 >= gasDistance.z)
            {
                DropGas();
            }

            if (transform.position.z - 1 >= bigCoinDistance.z)
            {
                DropBigCoin();
            }
            if (transform.position.z - 1 >= doubleCoinDistance.z)
            {
                DropDoubleCoin();
            }
        }
    }

    void WayPointLook()
    {
        if (wayPointIndex < wayPoints.Length)
        {
            // Aims at the path's last waypoint, not at wayPoints[wayPointIndex].
            transform.LookAt(wayPoints[wayPoints.Length - 1].transform.position);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Marking the platform coined below means each platform's path is taken once.
        if (other.transform.tag == "road" && !other.transform.GetComponent<Platform>().coined)
        {
            wayPoints = null;
            wayPoints = other.transform.GetComponent<Platform>().wayPoints; 
            wayPointIndex = 0;
            initial = true;
            currentPathPercent = 0f;
            other.transform.GetComponent<Platform>().coined = true;
        }
    }
    /// <summary>
    /// Called by InvokeRepeating from Start; flips coinSpawn on each call.
    /// </summary>
    public void ChangePosition()
    {

        if (!coinSpawn)
        {
            coinSpawn = true;
        }

        else if (coinSpawn == true)
        {
            coinSpawn = false;
        }

    }
    public void PositionUpdate()
    {


    }
    void DropCoin()
    {
        if (coinSpawn)
        {
            // The first inactive coin is placed at body; if all ten are active, no coin drops this
            // time.
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].activeInHierarchy)
                {
                    objects[i].SetActive(true);
                    objects[i].transform.position = body.transform.position;
                    objects[i].SetActive(true);
                    BGMPlayer.instance.UpdateMuting();
                    generatedCoins++;
                    break;
                }
            }
        }
        // Reference is moved whether or not a coin dropped.
        coinDistance = transform.position;
    }

    void DropGas()
    {

        gasDistanceCount++;

        // With gasDistanceMax 30 and modifier 1 the first gas comes on the 31st step, and only
        // outside coin windows and more than 50 units from the last power-up.
        if (gasDistanceCount > gasDistanceMax * distanceModifier && !coinSpawn && !IsNear(lastPowerUpPosition, 50))
        {
            gas = PullObjects("gas");
            gas.transform.position = transform.TransformPoint(r, 0, 0);
            gas.transform.rotation = transform.rotation;
            gas.transform.name = "gas";
            gasDistanceCount = 0;
            // Each gas raises the next threshold by floor(3 times modifier): 3 at modifier 1, 1 at
            // the 0.5 minimum.
            gasDistanceMax = gasDistanceMax + Mathf.FloorToInt(3 * distanceModifier);
            lastPowerUpPosition = transform.position;
        }
        gasDistance = transform.position;
    }
    void DropBigCoin()
    {
        bigCoinDistanceCount++;
        // Big and double coins use a fixed 200-step threshold scaled by distanceModifier and share
        // lastPowerUpPosition with gas, so each power-up spawns more than 50 units from the
        // previous one.
        if (bigCoinDistanceCount > 200 * distanceModifier && !coinSpawn && !IsNear(lastPowerUpPosition, 50))
        {
            bigCoin = PullObjects("bigcoin");
            bigCoin.transform.position = transform.TransformPoint(r, 0, 0);
            bigCoin.transform.rotation = transform.rotation;
            bigCoin.transform.name = "bigCoin";
            bigCoinDistanceCount = 0;
            lastPowerUpPosition = transform.position;
        }
        bigCoinDistance = transform.position;
    }
    void DropDoubleCoin()
    {

        doubleCoinCount++;
        if (doubleCoinCount > 200 * distanceModifier && !coinSpawn && !IsNear(lastPowerUpPosition, 50))
        {
            doubleCoin = PullObjects("doubleCoin");
            doubleCoin.transform.position = transform.TransformPoint(r, 0, 0);
            doubleCoin.transform.rotation = transform.rotation;
            doubleCoin.transform.name = "doubleCoin";
            doubleCoinCount = 0;
            lastPowerUpPosition = transform.position;
        }
        doubleCoinDistance = transform.position;
    }
    void DropEcoLamp()
    {

        ecoLampCount++;
        // On every 21st call a new lamp is instantiated from Resources and placed at body.
        if (ecoLampCount > 20)
        {
            ecoLamp = Instantiate(Resources.Load("ecoLamp")) as GameObject;
            ecoLamp.transform.position = body.transform.TransformPoint(0, 0, 0);
            ecoLamp.transform.rotation = transform.rotation;
            ecoLamp.transform.name = "ecoLamp";
            ecoLampCount = 0;
        }
        ecoLampDistance = transform.position;
    }

    ObscuredBool IsNear(Vector3 other, float minDistance)
    {
        // Squared lengths are compared, so exactly minDistance away counts as near.
        return (transform.position - other).sqrMagnitude <= minDistance * minDistance;
    }

    GameObject PullObjects(string objectName)
    {

        // Setting i to Length ends the loop after the first inactive object is taken.
        if (objectName == "gas")
        {
            for (int i = 0; i < gasList.Length; i++)
            {
                if (!gasList[i].gameObject.activeInHierarchy)
                {
                    obj = gasList[i].gameObject;
                    obj.SetActive(true);
                    i = gasList.Length;
                    generatedGas++;
                }
            }
        }
        if (objectName == "bigcoin")
        {
            for (int i = 0; i < bigCoinList.Length; i++)
            {
                if (!bigCoinList[i].gameObject.activeInHierarchy)
                {
                    obj = bigCoinList[i].gameObject;
                    obj.SetActive(true);
                    i = bigCoinList.Length;
                    generatedBigCoin++;
                }
            }
        }
        if (objectName == "doubleCoin")
        {
            for (int i = 0; i < doubleCoinList.Length; i++)
            {
                if (!doubleCoinList[i].gameObject.activeInHierarchy)
                {
                    obj = doubleCoinList[i].gameObject;
                    obj.SetActive(true);
                    i = doubleCoinList.Length;
                    generatedDoubleCoin++;
                }
            }
        }
        BGMPlayer.instance.UpdateMuting();
        // When a list has no inactive entry, obj is left unchanged and the object from the
        // previous call is returned.
        return obj;

    }

    public void SetModifier(float p_percentage)
    {
        // The 0.5 floor keeps power-up spacing at no less than half the base thresholds; larger
        // values spread them out.
        distanceModifier = Mathf.Max(0.5f, p_percentage);

     }

}
