using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Spawner : MonoBehaviour
{
    
    [SerializeField]
    GameObject cam;

    [SerializeField]
    GameObject straightCloner;
    [SerializeField]
    GameObject leftCloner;
    [SerializeField]
    GameObject rightCloner;
    [SerializeField]
    GameObject tunnelCloner;

    List<GameObject> straight;
    List<GameObject> left;
    List<GameObject> right;
    List<GameObject> tunnel;

    [SerializeField]
    GameObject objectProvider;

    GameObject road;

    bool initialized = true;
	// Use this for initialization
	void Start () {
		// Reset also schedules StopTranslate, so two calls end up pending.
		Reset();
        Invoke("StopTranslate", 5f);
        straight = new List<GameObject>();
        left = new List<GameObject>();
        right = new List<GameObject>();
        tunnel = new List<GameObject>();
    }
	
	// Update is called once per frame
	void Update () {
    }

    void StopTranslate() {
        initialized = false;
    }

    public void Reset() {

		initialized = true;

		transform.localPosition = Vector3.zero;

		Invoke("StopTranslate", 5f);
    
    }


    /// <summary>
    /// Each road spawns its successor only once: roadSpawn is set before anything else and cleared
    /// only when the road is pooled again.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        //check if the player is triggering the sping and gets access to the road
        if(other.transform.tag == "road" && other.transform.GetComponent<Platform>().roadSpawn == false)
        {
            other.transform.GetComponent<Platform>().roadSpawn = true;
            // Records where the next road goes for use elsewhere.
            GameManager.spawnPoint = other.transform.GetComponent<Platform>().spawnPoint.transform.position;
            GameManager.rot = other.transform.GetComponent<Platform>().spawnPoint.transform.rotation;
            road = null;
            
            //randomize road spawn process
            int r = Random.Range(0, 10);
            // After more than 200 stage distance a tunnel is forced and the counter restarts.
            if(GameManager.stageDistance > 200)
            {
                r = 10;
                GameManager.stageDistance = 0;
            }

            //left
            if(r == 0)
            {
                //for loop process for object pooling
                for(int i = 0; i < left.Count; i++)
                {
                    if(!left[i].activeInHierarchy)
                    {
                        road = left[i];
                        break;
                    }
                }

                //spawn a new GameObject in case if the object inside the list has not any inactive object
                if(road == null)
                {
                    road = (GameObject)GameObject.Instantiate(leftCloner);
                    left.Add(road);
                }
            }

            //right
            if(r == 1)
            {
                //for loop process for object pooling
                for(int i = 0; i < right.Count; i++)
                {
                    if(!right[i].activeInHierarchy)
                    {
                        right[i].SetActive(true);
                        road = right[i];
                        break;
                    }
                }

                //spawn a new GameObject in case if the object inside the list has not any inactive object
                if(road == null)
                {
                    road = (GameObject)GameObject.Instantiate(rightCloner);
                    right.Add(road);
                }
            }

            //straight
            if(r >= 2 && r <= 9)
            {
                //for loop process for object pooling
                for(int i = 0; i < straight.Count; i++)
                {
                    if(!straight[i].activeInHierarchy)
                    {
                        straight[i].SetActive(true);
                        road = straight[i];
                        break;
                    }
                }

                //spawn a new GameObject in case if the object inside the list has not any inactive object
                if(road == null)
                {
                    road = (GameObject)GameObject.Instantiate(straightCloner);
                    straight.Add(road);
                }
            }

            if(r == 10)
            {
                //for loop process for object pooling
                for(int i = 0; i < tunnel.Count; i++)
                {
                    if(!tunnel[i].activeInHierarchy)
                    {
                        tunnel[i].SetActive(true);
                        road = tunnel[i];
                        break;
                    }
                }

                //spawn a new GameObject in case if the object inside the list has not any inactive object
                if(road == null)
                {
                    road = (GameObject)GameObject.Instantiate(tunnelCloner);
                    tunnel.Add(road);
                }
            }
            // Activating here also covers the left branch, which does not activate in its loop.
            road.SetActive(true);
            road.transform.position = other.transform.GetComponent<Platform>().spawnPoint.transform.position;
            road.transform.rotation = other.transform.GetComponent<Platform>().spawnPoint.transform.rotation;
        }
    }
}
