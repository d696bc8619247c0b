/*
 * Moves the car body between lateral offsets -1, 0 and 1 on this transform's local x, chosen by
 * horizontal swipes. Each frame it eases the body's position and heading toward that offset at a
 * rate that grows with game speed.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SwipeControl : MonoBehaviour {
	
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	private float swipeDist;
	private float swipeLimit = 1f;

	private bool swipable = true;

	public Transform body;

	public int r = 0;

	public float rotationTime = 0f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The ease fraction is deltaTime × (speed + booster − slowDown) / 2. For example, 0.02 ×
		// (20 + 0 − 4) / 2 = 0.16 of the remaining gap per frame.
		body.transform.position = Vector3.Slerp(body.transform.position, 
		                                          transform.TransformPoint(r, 0f, 0f),
		                                          (Time.deltaTime * ((float)GameManager.speed.GameValue + (float)GameManager.booster - (float)GameManager.slowDown)) / 2);

		// Aims at a point one unit ahead in the target offset, so the body turns toward the side
		// it is moving to.
		Vector3 relativeForward =  transform.TransformPoint(r, 0f, 1f) - body.transform.position;
		Quaternion bodyAim = Quaternion.LookRotation(relativeForward);
		body.rotation = Quaternion.Slerp(body.transform.rotation, bodyAim, 
		                                     (Time.deltaTime * ((float)GameManager.speed.GameValue + (float)GameManager.booster - (float)GameManager.slowDown)) / 2);

		Swipe();

	}

	void OnGUI() {
		
	}

	void Swipe()
	{
		// Only the first touch counts, and input is ignored while the game is paused.
		if (Input.touches.Length > 0 && Time.timeScale != 0)
		{
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began)
			{
				//save began touch 2d point
				firstPressPos = new Vector2(t.position.x, t.position.y);
				secondPressPos = firstPressPos;
			}
			if (t.phase == TouchPhase.Moved)
			{
				//save moved touch 2d point
				secondPressPos = new Vector2(t.position.x, t.position.y);
				
				swipeDist = Vector2.Distance(firstPressPos, secondPressPos);

				// Needs a drag longer than swipeLimit that is more horizontal than vertical.
				if (swipeDist > swipeLimit && swipable && Mathf.Abs(firstPressPos.x - secondPressPos.x) > Mathf.Abs(firstPressPos.y - secondPressPos.y))
				{
					if(firstPressPos.x > secondPressPos.x) {
						if (r > -1) {
							r--;
						}
					}

					if(firstPressPos.x < secondPressPos.x) {
						if (r < 1) {
							r++;
						}
					}

                    // One touch changes r at most once. Lifting the finger (Ended) re-arms it.
                    swipable = false;
					firstPressPos = secondPressPos;

				}
			}
			if(t.phase == TouchPhase.Ended)
			{
				swipeLimit = 1f;
				swipable = true;

			}
		}
	}
}
