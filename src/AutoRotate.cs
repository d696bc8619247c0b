/*
 * Turns the object about its vertical axis each frame. With state NONE it spins at rotateSpeed
 * degrees per second; with any other state it eases toward one of four fixed yaw headings spaced
 * 90 degrees apart.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	[SerializeField]
	private float rotateSpeed;
	public enum State
	{
		NONE,
		FRONT,
		BACK,
		RIGHT,
		LEFT
	}

	public State state = State.NONE;
	float angleFront = 193f;
	float angleBack = 13f;
	float angleRight = 103f;
	float angleLeft = 283f;

	void Start () {
	}
	
	void Update ()
	{
		// Forces the normal time scale every frame, so Time.deltaTime below is never shrunk by a
		// time scale set elsewhere.
		Time.timeScale = 1.0f;

		switch (state)
		{
			case State.FRONT :
				Quaternion quatFront = Quaternion.Euler(0,angleFront,0);
				
				// Lerping by deltaTime covers a fraction of the remaining gap each frame (at 50
				// fps about 2 percent), so the turn slows as it nears the heading and only
				// approaches it gradually; the other three headings behave the same way.
				this.transform.rotation = Quaternion.Lerp(this.transform.rotation, quatFront, Time.deltaTime) ;

				break;
			
			case State.BACK :
				Quaternion quatBack = Quaternion.Euler(0,angleBack,0);
				
				this.transform.rotation = Quaternion.Lerp(this.transform.rotation, quatBack, Time.deltaTime) ;

				break;
			
			case State.RIGHT :
				Quaternion quatRight = Quaternion.Euler(0,angleRight,0);
				
				this.transform.rotation = Quaternion.Lerp(this.transform.rotation, quatRight, Time.deltaTime) ;

				break;
			
			case State.LEFT :
				Quaternion quatLeft = Quaternion.Euler(0,angleLeft,0);
				
				this.transform.rotation = Quaternion.Lerp(this.transform.rotation, quatLeft, Time.deltaTime) ;

				break;

			default :
				this.transform.Rotate(0,rotateSpeed * Time.deltaTime,0);    
				break;

		}

	}
}
