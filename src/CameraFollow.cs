using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class CameraFollow : MonoBehaviour {
    [SerializeField]
    private Transform target;
    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
    void LateUpdate()
    {
        // Fixed offset of 1.5 up and 3.5 behind on world Z, with no smoothing; LateUpdate runs
        // after the target has moved this frame.
        transform.position = new Vector3(target.transform.position.x,target.transform.position.y + 1.5f, target.transform.position.z -3.5f);
    }
}
