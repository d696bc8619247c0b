using UnityEngine;

/// <summary>
/// Rotates the meter mask about Z toward -180 degrees times the eco meter's UI value.
/// </summary>
public class EcometerMask : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	float current;
	// Update is called once per frame
	void Update () {
		transform.localRotation = Quaternion.Euler(0, 0, current);
		// The rate of 1 * deltaTime gives a slow sweep; the rotation applied this frame is the one
		// eased on the previous frame.
		current = Mathf.Lerp(current, 180 * (float)GameManager.ecometer.UIValue * -1, Time.deltaTime * 1);
	}
}
