using UnityEngine;

public class ShowWhenNear : MonoBehaviour {
    [SerializeField]
    Transform car;

	// Use this for initialization
	void Start () {
        car = GameObject.Find("car").transform;
    }
	
	// Update is called once per frame
	void Update () {
        // The renderer is shown only within 27 units of the car.
        if(Vector3.Distance(transform.position, car.transform.position) < 27)
        {
            transform.renderer.enabled = true;
        }
        else
        {
            transform.renderer.enabled = false;
        }    
    }
}
