using UnityEngine;

public class Tips : MonoBehaviour {
    [SerializeField]
    string[] tips;

	// Use this for initialization
	void Start () {
        // Int Random.Range excludes the max, so any index from 0 to Length-1 is possible. An empty
        // array throws.
        transform.GetComponent<tk2dTextMesh>().text = string.Empty + tips.GetValue(Random.Range(0, tips.Length));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
