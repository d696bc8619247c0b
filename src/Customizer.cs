using UnityEngine;

/// <summary>
/// Tints the car model's body and decal materials with the current car's colours.
/// </summary>
public class Customizer : MonoBehaviour {

	[SerializeField]
	private Material body;
	[SerializeField]
	private Material decal;

	void Start()
	{
		UpdateCarColor();
	}

	public void UpdateCarColor()
	{
		CarStats car = CarPartManager.instance.GetCurrentCarStats();
		body.color = CarPartManager.GetColorFromCarColor(car.carColor);
		decal.color = CarPartManager.GetColorFromCarColor(car.decalColor);
	}
}
