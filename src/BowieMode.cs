/*
 * Once, 60 seconds of scaled game time after Start, sets the linked Obstacle's slow-down effect to
 * 0.75 through ChangeSlowDownEffect.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class BowieMode : MonoBehaviour
{

    [SerializeField]
    private Obstacle obstacle;
	// Use this for initialization
	void Start ()
    {
        Invoke("BowieModeActivate", 60);
	}

    private void BowieModeActivate()
    {
        obstacle.ChangeSlowDownEffect(0.75f);
    }

}
