/*
 * Moves a spawner ahead of the player along each road platform's waypoint path and drops pooled
 * obstacles as it goes. FixedUpdate advances a path fraction through iTween.PutOnPath and calls
 * Produce once the spawner has moved a set spacing since the last spawn. It also records a trail
 * of past positions through Fence. Produce picks one of six lane patterns and random obstacle
 * names, getting instances from CreateObstacle, which reuses an inactive pooled object per type or
 * instantiates one. Entering a new road trigger loads that platform's waypoints and restarts the
 * path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObjectProvider : MonoBehaviour {

    /// <summary>
    /// Replaced by the waypoints of each newly claimed road platform; with an empty array the
    /// spawner is not placed on a path.
    /// </summary>
    public Transform[] wayPoints;
    public ObscuredInt wayPointIndex = 0;

    public Transform[] obj;
    /// <summary>
    /// Counted down by one every 0.045 seconds by Slowdown until it reaches 0; from 10 that takes
    /// 0.45 seconds.
    /// </summary>
    public ObscuredInt initialSpeed = 10;
    /// <summary>
    /// Base spacing between spawns, scaled by distanceModifier; each Produce call shrinks it by 0.1
    /// while above 12, so from 20 it stops near 12 after about 80 calls.
    /// </summary>
    public ObscuredFloat obstacleGap = 20.0f;

    public ObscuredBool initial = true;

    /// <summary>
    /// Names picked at random for each placement; CreateObstacle only knows "obstacle1",
    /// "carObstacle", "hole" and "oil", and any other name leaves it with no object, so its
    /// SetActive call fails.
    /// </summary>
    public ObscuredString[] obstacle;
    /// <summary>
    /// False until EnableObstacle runs 5 seconds after Start; until then Produce places nothing but
    /// still resets the spacing mark.
    /// </summary>
    public ObscuredBool drobObstacle = false;

    /// <summary>
    /// Pattern number chosen by Produce, from 1 to 6.
    /// </summary>
    public ObscuredInt r = 0;

    [SerializeField] private ObscuredBool withObjstacle = true;
    [SerializeField] private GameObject obstace1;
    [SerializeField] private GameObject obstace2;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject spawner;

    /// <summary>
    /// Position at the last Produce call; the spacing check in FixedUpdate measures from here.
    /// </summary>
    public ObscuredVector3 obstacleDistance = new Vector3(0, 0, 0);
    public ObscuredVector3 sideObjectsDistance = new Vector3(0, 0, 0);

    private GameObject sideObject1;
    private GameObject sideObject2;
    private GameObject fence1;
    private GameObject fence2;

    /// <summary>
    /// Trail of recent spawner positions, newest at index 0, filled by Fence; Start writes index 0,
    /// so the array needs at least one element. Each "obstacle1" placement puts one cone at every
    /// entry.
    /// </summary>
    public ObscuredVector3[] mulitiObstacle;

    private GameObject gm;

    /// <summary>
    /// Recomputed each FixedUpdate as effective game speed × 0.1.
    /// </summary>
    public ObscuredFloat percentsPerSecond = 0.01f;

    /// <summary>
    /// Fraction of the current platform's path already covered; above 1 the spawner leaves the path
    /// and drives straight.
    /// </summary>
    ObscuredFloat currentPathPercent = 0;
    
    /// <summary>
    /// Lowered by one for each newly claimed platform.
    /// </summary>
    ObscuredInt tunnelAttemp = 10;

    /// <summary>
    /// Kept between 1 and 2 by SetModifier; multiplies obstacleGap in the spacing check.
    /// </summary>
    [SerializeField]
    ObscuredFloat distanceModifier = 1.0f;

    [SerializeField] private GameObject coneCloner;
    [SerializeField] private GameObject oilCloner;
    [SerializeField] private GameObject carCloner;
    [SerializeField] private GameObject holeCloner;

    [SerializeField] private List<GameObject> coneList;
    [SerializeField] private List<GameObject> oilList;
    [SerializeField] private List<GameObject> carList;
    [SerializeField] private List<GameObject> holeList;

    private GameObject road;
    private GameObject obstacleForm;

	// Use this for initialization
	void Start () 
    {
        // The pools are rebuilt here, so anything assigned to these lists in the Inspector is
        // replaced.
        coneList = new List<GameObject>();
        oilList = new List<GameObject>();
        carList = new List<GameObject>();
        holeList = new List<GameObject>();

        // GameObject.Find returns null when no active object has the name, and the .gameObject
        // access then throws, so a "car" object must exist at Start.
        player = GameObject.Find("car").gameObject;
        
        InvokeRepeating("Slowdown", 0.045f, 0.045f);
        Invoke("EnableObstacle", 5);

        // Starting the distance marks at the spawn point means the first spawn waits for a full
        // spacing of travel.
        obstacleDistance = transform.position;
        sideObjectsDistance = transform.position;
        mulitiObstacle[0] = transform.position;
        gm = GameObject.Find("_GameManager").gameObject;

        ObscuredInt poolSize = 3;

        Debug.Log("GenerateObstacles: " + poolSize);
        
        // Prewarms each pool with three inactive instances so early spawns reuse them instead of
        // instantiating.
        for (int i = 0; i < poolSize; i++)
        {
            Debug.Log("GenerateObstacles[" + i + "]");

            GameObject cloned = (GameObject)GameObject.Instantiate(coneCloner);
            coneList.Add(cloned);
            coneList[i].SetActive(false);
            
            cloned = (GameObject)GameObject.Instantiate(oilCloner);
            oilList.Add(cloned);
            oilList[i].SetActive(false);

            cloned = (GameObject)GameObject.Instantiate(carCloner);
            carList.Add(cloned);
            carList[i].SetActive(false);

            cloned = (GameObject)GameObject.Instantiate(holeCloner);
            holeList.Add(cloned);
            holeList[i].SetActive(false);
        }
	}
    
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so every rate below is applied
    /// per physics step.
    /// </summary>
    void FixedUpdate()
    {
        if (currentPathPercent > 1.0f)
        {
            // Past the end of the path the spawner faces world forward and moves 5 units per
            // second along z until a new platform resets the fraction.
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            transform.Translate(0, 0, Time.deltaTime * 5);
        }
        else
        {
            // While the spawner is less than 65 units ahead of the player it advances at the full
            // rate; a tenth of the rate always applies. E.g. percentsPerSecond 2 and step 0.02
            // give 0.044 per step nearby and 0.004 when farther ahead.
            if (player.transform.position.z + 65f > this.transform.position.z)
            {
                currentPathPercent += percentsPerSecond * Time.deltaTime;
            }

            currentPathPercent += percentsPerSecond * Time.deltaTime * 0.1f;

            if (wayPoints.Length > 0)
            {
                iTween.PutOnPath(gameObject, wayPoints, currentPathPercent);
            }

            // Updated after the advance above, so each step uses the speed read on the previous
            // step.
            percentsPerSecond = ((GameManager.speed.GameValue - GameManager.slowDown) + GameManager.booster) * 0.1f;

            if (withObjstacle)
            {
                // Compares squared lengths to avoid a square root: gap 20 with modifier 1.5 needs
                // 30 units, i.e. a squared distance of at least 900.
                if ((transform.position - obstacleDistance).sqrMagnitude >= (obstacleGap * distanceModifier) * (obstacleGap * distanceModifier))
                {
                    // Until the countdown is ready the mark is not reset, so the first spawn fires
                    // as soon as it is ready if the spacing is already covered.
                    if (CountDown.ready)
                        Produce();
                }
            }

            // Each time the spawner is 0.5 units farther along z than the newest trail entry,
            // Fence records the current position.
            if (transform.position.z - 0.5f >= mulitiObstacle[0].z)
            {
                Fence();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "road")
        {
            // The objected flag is separate from the started flag MoveCar uses, so the car and
            // this spawner each claim a platform once.
            if (!other.transform.GetComponent<Platform>().objected)
            {
                tunnelAttemp -= 1;
                wayPoints = null;
                wayPoints = other.transform.GetComponent<Platform>().wayPoints;
                wayPointIndex = 0;
                initial = true;
                other.transform.GetComponent<Platform>().objected = true;
                // Restarting the fraction at 0 places the spawner at the start of the new path on
                // the next step.
                currentPathPercent = 0;
            }
        }
    }

    public void Produce()
    {
        // Int Random.Range excludes the upper bound, so r is 1 to 6: patterns 1–3 place one
        // obstacle at local x −1, 0 or +1, and 4–6 place two, at −1 and 0, 0 and +1, or −1 and +1.
        r = UnityEngine.Random.Range(1, 7);

        if (drobObstacle)
        {
            switch (r)
            {
                case 1:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        // A cone ("obstacle1") is laid at every trail position instead of one
                        // spot; each takes the spawner's rotation and is then shifted along its
                        // own x by the lane offset.
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(-1, 0, 0);
                                obstace1.transform.name = "obstacle1";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            // Other types go at the lane offset converted from the spawner's local
                            // space, so the lane follows the spawner's current heading.
                            obstace1.transform.position = transform.TransformPoint(-1, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle1";
                        }
                    } break;
                case 2:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {

                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(0, 0, 0);
                                obstace1.transform.name = "obstacle2";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            obstace1.transform.position = transform.TransformPoint(0, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle2";
                        }
                    } break;
                case 3:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {

                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(1, 0, 0);
                                obstace1.transform.name = "obstacle3";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            obstace1.transform.position = transform.TransformPoint(1, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle3";
                        }
                    } break;
                case 4:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {

                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(-1, 0, 0);
                                obstace1.transform.name = "obstacle4";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            obstace1.transform.position = transform.TransformPoint(-1, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle4";
                        }

                        ObscuredString secondObstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (secondObstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(secondObstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(0, 0, 0);
                                obstace1.transform.name = "obstacle4";
                            }
                        }
                        else
                        {
                            obstace2 = CreateObstacle(secondObstacleName);
                            obstace2.transform.position = transform.TransformPoint(0, 0, 0);
                            obstace2.transform.rotation = transform.rotation;
                            obstace2.transform.name = "obstacle4";
                        }
                    } break;
                case 5:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(0, 0, 0);
                                obstace1.transform.name = "obstacle5";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            obstace1.transform.position = transform.TransformPoint(0, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle5";
                        }

                        ObscuredString secondObstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (secondObstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(secondObstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(1, 0, 0);
                                obstace1.transform.name = "obstacle5";
                            }
                        }
                        else
                        {
                            obstace2 = CreateObstacle(secondObstacleName);
                            obstace2.transform.position = transform.TransformPoint(1, 0, 0);
                            obstace2.transform.rotation = transform.rotation;
                            obstace2.transform.name = "obstacle5";
                        }
                    } break;
                case 6:
                    {
                        ObscuredString obstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (obstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(obstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(-1, 0, 0);
                                obstace1.transform.name = "obstacle6";
                            }
                        }
                        else
                        {
                            obstace1 = CreateObstacle(obstacleName);
                            obstace1.transform.position = transform.TransformPoint(-1, 0, 0);
                            obstace1.transform.rotation = transform.rotation;
                            obstace1.transform.name = "obstacle6";
                        }

                        ObscuredString secondObstacleName = obstacle[UnityEngine.Random.Range(0, obstacle.Length)];
                        if (secondObstacleName == "obstacle1")
                        {
                            for (int i = 0; i < mulitiObstacle.Length; i++)
                            {
                                obstace1 = CreateObstacle(secondObstacleName);
                                obstace1.transform.position = mulitiObstacle[i];
                                obstace1.transform.rotation = transform.rotation;
                                obstace1.transform.Translate(1, 0, 0);
                                obstace1.transform.name = "obstacle6";
                            }
                        }
                        else
                        {
                            obstace2 = CreateObstacle(secondObstacleName);
                            obstace2.transform.position = transform.TransformPoint(1, 0, 0);
                            obstace2.transform.rotation = transform.rotation;
                            obstace2.transform.name = "obstacle6";
                        } 
                    } break;
            }
        }

        // The spacing mark and the gap shrink update on every call, including while drobObstacle
        // is still false.
        obstacleDistance = transform.position;

        if (obstacleGap > 12)
            obstacleGap -= 0.1f;

        BGMPlayer.instance.UpdateMuting();
    }
    
    void SideObjects()
    {
    }

    /// <summary>
    /// Shifts every entry one place toward the end, dropping the oldest; e.g. [a, b, c] becomes [p,
    /// a, b] with p the current position. Stopping at i &gt; 0 leaves index 0 free for the new
    /// value.
    /// </summary>
    void Fence()
    {
        for (int i = mulitiObstacle.Length - 1; i > 0; i--)
        {
            mulitiObstacle[i] = mulitiObstacle[i - 1];
        }

        mulitiObstacle[0] = transform.position;
    }

    void Slowdown()
    {
        if (initialSpeed > 0)
            initialSpeed -= 1;
    }

    void EnableObstacle()
    {
        drobObstacle = true;
    }

    /// <summary>
    /// Returns an active instance of the named type from its pool, reusing the first inactive one
    /// or instantiating and adding a new one when all are in use, so each pool grows with peak
    /// demand. obstacleForm is cleared first so an earlier call's object is not handed out again.
    /// </summary>
    GameObject CreateObstacle(ObscuredString name)
    {
        obstacleForm = null;

        if (name == "obstacle1")
        {
            // The search takes the first idle pooled instance, the newest one included.
            for (int i = 0; i < coneList.Count; i++)
            {
                if (!coneList[i].activeInHierarchy)
                {
                    obstacleForm = coneList[i];
                    break;
                }
            }

            if (obstacleForm == null)
            {
                obstacleForm = (GameObject)GameObject.Instantiate(coneCloner);
                coneList.Add(obstacleForm);
            }
        }
        if (name == "carObstacle")
        {
            for (int i = 0; i < carList.Count; i++)
            {
                if (!carList[i].activeInHierarchy)
                {
                    obstacleForm = carList[i];
                    break;
                }
            }

            if (obstacleForm == null)
            {
                obstacleForm = (GameObject)GameObject.Instantiate(carCloner);
                carList.Add(obstacleForm);
            }
        }
        if (name == "hole")
        {
            for (int i = 0; i < holeList.Count; i++)
            {
                if (!holeList[i].activeInHierarchy)
                {
                    obstacleForm = holeList[i];
                    break;
                }
            }

            if (obstacleForm == null)
            {
                obstacleForm = (GameObject)GameObject.Instantiate(holeCloner);
                holeList.Add(obstacleForm);
            }
        }
        if (name == "oil")
        {
            for (int i = 0; i < oilList.Count; i++)
            {
                if (!oilList[i].activeInHierarchy)
                {
                    obstacleForm = oilList[i];
                    break;
                }
            }

            if (obstacleForm == null)
            {
                obstacleForm = (GameObject)GameObject.Instantiate(oilCloner);
                oilList.Add(obstacleForm);
            }
        }

        // Activation marks the instance as taken; it counts as free again only once it is
        // deactivated.
        obstacleForm.SetActive(true);

        return obstacleForm;
    }

    /// <summary>
    /// Clamps to the range 1 to 2, e.g. 0.5 gives 1 and 3 gives 2.
    /// </summary>
    public void SetModifier(float p_percentage)
    {
        distanceModifier = Mathf.Max(1.0f, Mathf.Min(2.0f, p_percentage));
    }
}
