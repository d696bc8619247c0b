using UnityEngine;

/// <summary>
/// Moves the object one unit along its local z-axis each frame, so its speed depends on frame rate.
/// </summary>
public class ObjectMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(0, 0, -1);
	}
}
