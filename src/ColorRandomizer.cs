using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.Storage;

public class ColorRandomizer : MonoBehaviour {
    public Transform car;
	// Use this for initialization
	void Start () {
        // Red is drawn from 0..2; colour channels above 1 give stronger reds.
        car.renderer.materials[0].color = new Vector4(UnityEngine.Random.Range(0f, 2f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
