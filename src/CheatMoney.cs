/*
 * Adds 99999999 coins through the settings manager once, when this object starts.
 */
using UnityEngine;

public class CheatMoney : MonoBehaviour
{
	private void Start()
	{
		Mirage.GameSettingsManager.instance.DepositCoins(99999999);
	}

	private void Update()
	{
	}
}
