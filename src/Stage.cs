using UnityEngine;

/// <summary>
/// Shows its renderer only while GameManager.stageCurrentlySpawned, as an int, matches the
/// serialized stage; this is checked on each enable.
/// </summary>
public class Stage : MonoBehaviour {
	
	[SerializeField]
	private int stage;
	
	void OnEnable () {
		SetStage ();
	}
	
	private void SetStage () {
		if((int)GameManager.stageCurrentlySpawned == stage) {
			this.renderer.enabled = true;
		} else {
			this.renderer.enabled = false;
		}
	}
}
