/*
 * InputManager runs this coroutine, which checks every frame for a new left mouse press or space
 * key and raises Click once for that frame.
 */
using UnityEngine;
using System.Collections;

public class Input_Keyboard{

	public delegate void InputEventFlag(EnumInputEvents inputEvt);
	public static event InputEventFlag InputEvent;

	public static IEnumerator Start() {
		while (true) {
			// Left-click or space bar
			if ((Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space)) && InputEvent != null) {
				InputEvent(EnumInputEvents.Click);
			}
			yield return null;
		}
	}
}
