using UnityEngine;

/// <summary>
/// Counts the player's first pass through this waypoint into GameManager.wayPointIndex. It also
/// turns coin and object providers that enter to match its own rotation.
/// </summary>
public class WayPointTrigger : MonoBehaviour {

	bool playerbool;
	bool coinbool;
	bool objectbool;

	void OnEnable()
	{
		// Cleared on each enable so a reused waypoint counts the player again.
		playerbool = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
        if (other.transform.tag == "Player" && playerbool == false)
		{
			GameManager.wayPointIndex++;
			playerbool = true;
		}
        if (other.transform.tag == "objectProvider")
		{
			
            other.transform.rotation = transform.rotation;
		}
        if (other.transform.tag == "coinProvider")
		{
			
            other.transform.rotation = transform.rotation;
		}
	}
}
