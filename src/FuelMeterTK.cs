/*
 * Turns a needle about its local z axis between the empty and full angles by fuel level, scaled by
 * 0.01; Lerp clamps that fraction to 0–1.
 */
using UnityEngine;

public class FuelMeterTK : MonoBehaviour {
    
	[SerializeField]
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fuelZeroRotation;
	[SerializeField]
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fuelFullRotation;
	
	// Update is called once per frame
	void Update() {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat percentRemaining = GameManager.gas.UIValue * 0.01f;
		transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(fuelZeroRotation, fuelFullRotation, percentRemaining));
		
    }
}
