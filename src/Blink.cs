/*
 * Makes the renderer blink by flipping renderer.enabled every 0.1 seconds from 0.1 seconds after
 * Start, so it is visible half the time.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class Blink : MonoBehaviour {

	// Use this for initialization
	void Start () {
        InvokeRepeating("Blinker", 0.1f, 0.1f);
	}
	void Blinker()
    {
        if(renderer.enabled)
        {
            renderer.enabled = false;
        }
        else if(!renderer.enabled)
        {
            renderer.enabled = true;
        }
    }
}
