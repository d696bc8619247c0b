using UnityEngine;

public class DestroyUsed : MonoBehaviour {

	public Transform car;
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider other){
		// Passed obstacles, gas and spawn groups are only deactivated, but side objects are
		// destroyed and GameManager.obj is lowered to keep its count right.
		if(other.transform.tag == "obstacle"){
			other.gameObject.SetActive(false);	
		}
		//have to check if it's side object so we count it
		if(other.transform.name == "sideObject"){
			Destroy(other.gameObject);	
			GameManager.obj--;

		}

		// The spawn marker's parent is hidden, which takes its whole group out.
		if(other.transform.name == "spawn"){
			other.transform.parent.gameObject.SetActive(false);
		}
		if(other.transform.name == "gas"){
			other.gameObject.SetActive(false);	
		}


	}
}
