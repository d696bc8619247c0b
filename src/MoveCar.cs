/*
 * Drives the player car forward each frame at the shared game speed plus booster minus slowdown.
 * It steers sideways toward the current waypoint of the road platform it last entered. Every 2
 * units of forward travel adds to the stage distance, and after the countdown also to the run
 * distance and ecometer. Engine pitch follows the slowdown, and the engine is muted when effects
 * are muted or time is stopped.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Mirage;

public class MoveCar : MonoBehaviour
{
	[SerializeField] private Transform[] wayPoints;
	[SerializeField] private Vector3 distance;
	[SerializeField] private AudioClip[] startEngine;

	void Awake()
    {
		TryToMuteEngine();
    }

    // Use this for initialization
    void Start ()
	{
		distance = transform.position;
		TryToMuteEngine();
		// Random.Range with int arguments excludes the maximum, so any clip can be picked; an
		// empty startEngine array makes the index fail.
		BGMPlayer.instance.PlayOneShotSFX(startEngine[Random.Range(0, startEngine.Length)]);
	}
	
    void Update ()
	{
        // distance holds the position at the last counted step; e.g. starting at z 0, reaching z 2
        // counts one step and moves the mark to 2.
        if (transform.position.z - 2 >= distance.z)
        {
            if(CountDown.finishedCountdown)
            {
                GameManager.distance.Value += 1;
                GameManager.ecometer.Value += 0.004761905f;
            }
            
            GameManager.stageDistance += 1;
            distance = transform.position;
        }
        
        if (wayPoints != null && GameManager.wayPointIndex < wayPoints.Length)
        {
            // The blend factor is deltaTime times effective speed times 0.5, e.g. 0.02 × 20 × 0.5
            // = 0.2 per frame; Slerp clamps factors above 1.
            transform.rotation = Quaternion.Slerp(transform.rotation, wayPoints[GameManager.wayPointIndex].transform.rotation, Time.deltaTime * (GameManager.speed.GameValue + GameManager.booster - GameManager.slowDown) * 0.5f);
            // Only x is pulled toward the waypoint while y and z are kept, so forward motion comes
            // solely from the Translate below.
            transform.position = Vector3.Slerp(transform.position, new Vector3(wayPoints[GameManager.wayPointIndex].transform.position.x, transform.position.y, transform.position.z), Time.deltaTime * (GameManager.speed.GameValue + GameManager.booster - GameManager.slowDown) * 0.5f);
            
            // Once the car is 10 units past the current waypoint, it snaps behind the last
            // waypoint and the index moves past the end, so the check above stops steering until
            // another platform resets it.
            if (transform.position.z - 10 >= wayPoints[GameManager.wayPointIndex].transform.position.z)
            {
                transform.position = wayPoints[wayPoints.Length - 1].transform.TransformPoint(0, 0, -1);
                transform.LookAt(wayPoints[wayPoints.Length - 1].transform.position);
                GameManager.wayPointIndex = wayPoints.Length;
            }
        }

		transform.Translate (0, 0, Time.deltaTime * (GameManager.speed.GameValue + GameManager.booster - GameManager.slowDown));
		// Pitch eases toward (UIValue − slowDown) / UIValue, e.g. 20 and 5 give 0.75.
		transform.GetComponent<AudioSource>().pitch = Mathf.Lerp(transform.GetComponent<AudioSource>().pitch, (GameManager.speed.UIValue - GameManager.slowDown) / GameManager.speed.UIValue, Time.deltaTime);

		TryToMuteEngine();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "road")
        {
            // The platform's started flag lets each platform hand over its waypoints only once.
            if (!other.transform.GetComponent<Platform>().started)
            {
                wayPoints = null;
                wayPoints = other.transform.GetComponent<Platform>().wayPoints;
                GameManager.wayPointIndex = 0;
                other.transform.GetComponent<Platform>().started = true;
            }
        }
    }

	/// <summary>
	/// Called from Awake, Start and every Update, so mute state tracks the settings and a pause
	/// (timeScale 0) each frame; objects without an AudioSource are skipped here.
	/// </summary>
	private void TryToMuteEngine()
	{
		if(transform.GetComponent<AudioSource>())
		{
			transform.GetComponent<AudioSource>().mute = GameSettingsManager.instance.GetSFXMuted() || Time.timeScale == 0;
		}
	}
}
