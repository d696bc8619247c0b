/*
 * Marks a road segment. Enabling or disabling it clears its use flags, which Spawner checks
 * through roadSpawn. Each enable raises GameManager.roadCount and each disable lowers it.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class Platform : MonoBehaviour 
{
	//WAYPOINTS FOR THE PLATFORM OPPONENTS
    public Transform[] wayPoints;
	
	public bool started = false;
	public bool coined = false;
	public bool objected = false;
    public bool roadSpawn = false;
    
	public GameObject spawnPoint;

    public Transform[] extension;

	public void OnEnable()
	{
		started = false;
		coined = false;
		objected = false;
        roadSpawn = false;
		GameManager.roadCount++;
	}
    public void OnDisable()
    {
		started = false;
		coined = false;
		objected = false;
        roadSpawn = false;
		GameManager.roadCount--;
    }

    void Update()
    {
    }
}
