using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SpeedOMeterTK : MonoBehaviour {

    [SerializeField]
    ObscuredFloat speedZeroRotation;
    public ObscuredFloat x = 100;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        // 9.115385 degrees per unit of net speed; a net speed of 26 gives about 237 degrees.
        x = 9.115385f * ((float)GameManager.speed.UIValue - (float)GameManager.slowDown);
        // Subtracting 360, modulo 360, reads the angle as (-360, 0], so a needle at rest reads 0;
        // the factor Time.deltaTime eases the needle toward -x rather than snapping.
        transform.localRotation = Quaternion.Euler(new Vector3(0,0,Mathf.Lerp((transform.localEulerAngles.z-360)%360,-x,Time.deltaTime* 1)));
    }
}
