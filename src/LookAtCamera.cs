using UnityEngine;

/// <summary>
/// Billboard that faces the camera each frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {

	[SerializeField] GameObject camera;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(camera.transform.position);
		// The extra 90 degrees about X turns the facing axis from forward to up, for meshes whose
		// visible face points along local Y.
		transform.Rotate(90,0,0);
	}
}
