/*
 * Routes player input from a per-platform source to game code through one static InputEvent, kept
 * on a single persistent instance: the instance getter finds or creates one, and Awake destroys
 * any later copy. Start subscribes to the source picked by inputType. Only Click events are passed
 * on, and only while inputEnabled is true.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InputManager : MonoBehaviour {

	public delegate void InputEventBroadcast(EnumInputEvents inputEvt);
	public static event InputEventBroadcast InputEvent;

	private static InputManager _instance;

	/// <summary>
	/// Looks for an instance in the scene first, builds a "_InputManager" object only when none
	/// exists, and keeps it across scene loads.
	/// </summary>
	public static InputManager instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType(typeof(InputManager)) as InputManager;
				if (_instance == null) {
					_instance = new GameObject("_InputManager").AddComponent<InputManager>();
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	[SerializeField]
	private InputType inputType;

	public bool inputEnabled = true;

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else {
			if (this != _instance) {
				Destroy(gameObject);
			}
		}
	}

	void Start()
	{
		switch (inputType) {
		case InputType.KEYBOARD:
			StartCoroutine(Input_Keyboard.Start());
			Input_Keyboard.InputEvent += OnInputEventHandler;
			break;
		}
	}

	void OnDisable()
	{
		switch (inputType) {
		case InputType.KEYBOARD:
			Input_Keyboard.InputEvent -= OnInputEventHandler;
			break;
		}
	}

	private void OnInputEventHandler(EnumInputEvents inputEvt)
	{
		// MenuManager clears this after the start-screen tap, so later clicks stop here.
		if (!inputEnabled)
			return;

		switch (inputEvt) {
		case EnumInputEvents.Click:
			Debug.Log(inputEvt);
			if (InputEvent != null) {
				InputEvent(inputEvt);
			}
			break;
		}
	}

}
