using UnityEngine;

// This script takes the fuel amount, multiplies it by the
// maximum (fully charged) position of the part, and moves the needle to that position.
// Note that this is NOT driven by rotations. Needles could be rotation-driven if you had
// a special mesh, but this simple way works just as fine.

public class FuelMeter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// UIValue is taken as a percentage; the 0.01 factor turns it into 0 to 1.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fuelAmount = GameManager.gas.UIValue * 0.01f;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fuelMax = fuelAmount * 1.6f; // The maximum position you want the needle to go in fuel units - 1.6cm ahead in this case
		// Needle x runs from 0 to 1.6 local units; at 50 fuel it sits at 0.8.
		transform.localPosition = new Vector3(fuelMax, transform.localPosition.y, transform.localPosition.z); // Set the local position of the needle along x from the scaled fuel amount
	}
}
