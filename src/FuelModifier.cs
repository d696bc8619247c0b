/*
 * Sets the Gas modifier from distance travelled, blending linearly between two amounts across a
 * distance range; debug builds reapply it every frame, and Revert restores 1.
 */
using UnityEngine;

public class FuelModifier : MonoBehaviour {
	
	[SerializeField] private Gas gas;
	
	
	[SerializeField] private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat distanceModifierStart;
	[SerializeField] private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat distanceModifierEnd;
	[SerializeField] private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat modifierAmountStart;
	[SerializeField] private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat modifierAmountEnd;
	
	void Start ()
	{	
		if (!gas) gas = this.GetComponent<Gas>();
	}
	
	void LateUpdate ()
	{
		if (Debug.isDebugBuild) Apply ();
	}
	
	public void Revert ()
	{
		gas.SetModifier(1.0f);
	}
	
	public void Apply ()
	{
		float progress = (GameManager.distance.GameValue - distanceModifierStart)
				/ (distanceModifierEnd - distanceModifierStart);
		// With start 100, end 200 and distance 150, progress is 0.5, giving the midpoint;
		// distances outside the range clamp to either amount.
		gas.SetModifier(Mathf.Lerp(modifierAmountStart, modifierAmountEnd, Mathf.Min (1.0f, Mathf.Max (0.0f, progress))));
	}
}
