using UnityEngine;

/// <summary>
/// Shows the speed, acceleration and multiplier bonuses of the car being previewed.
/// </summary>
public class CarPartStat : MonoBehaviour {

	public CarStats currentCar;

	[SerializeField]
	private tk2dTextMesh speed;
	[SerializeField]
	private tk2dTextMesh acceleration;
	[SerializeField]
	private tk2dTextMesh multiplier;

	void Start()
	{
		if (currentCar == null) {
			currentCar = CarPartManager.instance.GetCurrentCarStats();
		}
	}

	void Update()
	{
		speed.text = ((float)currentCar.GetSpeedBonus()).ToString();
		acceleration.text = ((float)currentCar.GetAccelerationBonus()).ToString();
		multiplier.text = ((float)currentCar.GetMultiplierBonus()).ToString();
	}
}
