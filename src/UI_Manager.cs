using UnityEngine;

/// <summary>
/// Declares no members; it only provides a component type.
/// </summary>
public class UI_Manager : MonoBehaviour {
}
