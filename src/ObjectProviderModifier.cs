/*
 * Scales ObjectProvider's obstacle spacing by run distance. Between distanceModifierStart and
 * distanceModifierEnd the factor rises from modifierAmountStart to modifierAmountEnd at the
 * midpoint and falls back. LateUpdate applies it only in debug builds, and Revert restores 1.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ObjectProviderModifier : MonoBehaviour {

    [SerializeField]
    private ObjectProvider objectProvider;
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

    void Start()
    {
        // Falls back to an ObjectProvider on the same object when none is assigned.
        if(!objectProvider)
        {
            objectProvider = GetComponent<ObjectProvider>();
        }
    }

    void LateUpdate()
    {
        if(Debug.isDebugBuild)
        {
            Apply();
        }
    }

    public void Revert()
    {
        objectProvider.SetModifier(1);
    }

    public void Apply()
    {
        // E.g. start 100 and end 300: distance 150 gives 0.25 and a triangle value of 0.5, while
        // distance 200 gives 0.5 and the full end amount. Distances outside the range give the
        // start amount.
        interpolateValue = Mathf.Min(1.0f, Mathf.Max(0.0f, (GameManager.distance.GameValue - distanceModifierStart) / (distanceModifierEnd - distanceModifierStart)));

        subInterpolateValue = 1.0f - (Mathf.Abs(interpolateValue - 0.5f) * 2.0f);

        objectProvider.SetModifier(Mathf.Lerp(modifierAmountStart, modifierAmountEnd, Mathf.Min(1.0f, Mathf.Max(0.0f, subInterpolateValue))));
    }
}
