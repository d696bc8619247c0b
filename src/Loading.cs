using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The loading screen: shows for a frame, then loads the scene MenuManager.ChangeScene saved under "scene".
/// </summary>
public class Loading : MonoBehaviour {

	IEnumerator Start()
	{
		yield return null;
		Application.LoadLevel(ObscuredPrefs.GetString("scene"));
	}
}
