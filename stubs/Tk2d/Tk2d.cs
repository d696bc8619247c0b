// Stand-in for 2D Toolkit (tk2d) sprites, text meshes and UI items: plain holders of what the scripts set; a click
// or a toggle-group change (from the host) sends the message-on-click/-change to the target object. Not the real
// library.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public int SortingOrder;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	/// <summary>A click by the player: sends the message-on-click to the target; false when the item is inactive.</summary>
	public bool SimulateClick()
	{
		if (!gameObject.activeInHierarchy || !enabled)
			return false;
		Send(sendMessageTarget, SendMessageOnClickMethodName, this);
		return true;
	}

	/// <summary>The message to the target object, with the sender where the method takes it.</summary>
	internal static void Send(GameObject target, string method, Component sender)
	{
		if (target && !string.IsNullOrEmpty(method))
			target.SendMessage(method, sender, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dUITextInput : MonoBehaviour
{
	[SerializeField]
	string text = "";
	public string emptyDisplayText = "";

	public string Text
	{
		get => text;
		set => text = value;
	}
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnChangeMethodName = "";
	/// <summary>The index as a scene sets it (no message).</summary>
	public int selectedIndex;

	public int SelectedIndex
	{
		get => selectedIndex;
		set
		{
			if (value == selectedIndex)
				return;
			selectedIndex = value;
			tk2dUIItem.Send(sendMessageTarget, SendMessageOnChangeMethodName, this);
		}
	}
}
