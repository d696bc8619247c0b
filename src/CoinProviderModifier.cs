/*
 * Scales CoinProvider's power-up spacing by game distance: Apply maps GameManager.distance to a
 * position between distanceModifierStart and distanceModifierEnd and passes the result to
 * SetModifier, while Revert restores 1. LateUpdate calls Apply every frame only in debug builds.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using System.Linq;
using CodeStage.AntiCheat.Storage;

public class CoinProviderModifier : MonoBehaviour {

    [SerializeField]
    private CoinProvider coinProvider;
    [SerializeField]
    private ObscuredFloat distanceModifierStart;
    [SerializeField]
    private ObscuredFloat distanceModifierEnd;
    [SerializeField]
    private ObscuredFloat modifierAmountStart;
    [SerializeField]
    private ObscuredFloat modifierAmountEnd;
    [SerializeField]
    private float interpolateValue;
    [SerializeField]
    private float subInterpolateValue;

    void Start () {
        // Falls back to a CoinProvider on the same object when none is assigned.
        if(!coinProvider)
        {
            coinProvider = GetComponent<CoinProvider>();
        }
        
	}

    void LateUpdate()
    {
        if (Debug.isDebugBuild == true)
        {
            Apply();
        }
    }

    public void Revert()
    {
        coinProvider.SetModifier(1f);
    }

	public void Apply ()
    {
        
        interpolateValue = Mathf.Min(1, Mathf.Max(0, ((float)GameManager.distance.GameValue - (float)distanceModifierStart) / ((float)distanceModifierEnd - (float)distanceModifierStart)));
            // Tent shape, 0 at both ends and 1 halfway: with start 100 and end 300, distance 150
            // gives 0.25 then 0.5, and distance 200 gives 1, so modifierAmountEnd applies at the
            // midpoint and modifierAmountStart at both ends.
            subInterpolateValue = 1 - Mathf.Abs(interpolateValue - 0.5f) * 2f;
            coinProvider.SetModifier(Mathf.Lerp(modifierAmountStart, modifierAmountEnd, subInterpolateValue));

        
 }
}
