using UnityEngine;
using Mirage;

/// <summary>
/// Shows the price of the part the buy panel offers.
/// </summary>
public class PriceTag : MonoBehaviour {

	public EnumSelectedCarPart carPart;
	public int id;

	[SerializeField]
	private tk2dTextMesh text;

	void Update()
	{
		text.text = ((int)CarPartManager.instance.GetCarPart(carPart, id).price).ToString();
	}
}
