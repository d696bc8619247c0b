using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A gas pickup on the road; the car's touch refuels by amount times the modifier FuelModifier sets.
/// </summary>
public class Gas : MonoBehaviour {

	[SerializeField]
	private ObscuredFloat amount = 25;

	private ObscuredFloat modifier = 1;

	public void SetModifier(float p_modifier)
	{
		modifier = p_modifier;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player") {
			GameManager.AddGas((float)amount * (float)modifier);
			gameObject.SetActive(false);
		}
	}
}
