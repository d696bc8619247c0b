/*
 * Scales a linked Obstacle's slowdown by the distance travelled, interpolating between two amounts
 * across a distance window. It does this every LateUpdate in debug builds, and Revert resets the
 * scale to 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObstacleModifier : MonoBehaviour {
	
	[SerializeField]
	Obstacle obstacle;
	
	[SerializeField]
	ObscuredFloat distanceModifierStart;
	[SerializeField]
	ObscuredFloat distanceModifierEnd;
	[SerializeField]
	ObscuredFloat modifierAmountStart;
	[SerializeField]
	ObscuredFloat modifierAmountEnd;
	
	// Use this for initialization
	void Start () {
		if(!obstacle) {
			obstacle = GetComponent<Obstacle>();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(Debug.isDebugBuild) {
			Apply();
		}
	}
	
	public void Revert() {
		obstacle.ChangeSlowDownEffect(1f);
	}
	
	public void Apply() {
		// With start 100, end 300 and distance 200, the fraction is 0.5. It is clamped to 0–1
		// below, so distances outside the window keep the end amounts.
		float distancePercentage = ((float)GameManager.distance.GameValue - distanceModifierStart) / (distanceModifierEnd - distanceModifierStart);
		obstacle.ChangeSlowDownEffect(Mathf.Lerp(modifierAmountStart, modifierAmountEnd, Mathf.Min(1f, Mathf.Max(0f, distancePercentage))));
	}
}
