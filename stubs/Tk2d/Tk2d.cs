// Stand-in for 2D Toolkit (tk2d) sprites, text meshes and UI items: plain holders of what the scripts set; a click
// or a toggle-group change (from the host) sends the message-on-click/-change to the target object. Not the real
// library.
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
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
		tk2dUIMessage.Send(sendMessageTarget, SendMessageOnClickMethodName, this);
		return true;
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
			tk2dUIMessage.Send(sendMessageTarget, SendMessageOnChangeMethodName, this);
		}
	}
}

static class tk2dUIMessage
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>Calls the named method on every MonoBehaviour of the target, with the sender where it takes one parameter.</summary>
	internal static void Send(GameObject target, string method, Component sender)
	{
		if (!target || string.IsNullOrEmpty(method))
			return;
		foreach (var mb in target.GetComponents<MonoBehaviour>())
			for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = FindMethod(t, method, sender);
				if (m == null)
					continue;
				object result;
				try
				{
					result = m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { sender } : null);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					throw;
				}
				if (result is IEnumerator routine)
					mb.StartCoroutine(routine);
				break;
			}
	}

	static MethodInfo FindMethod(System.Type t, string name, Component sender)
	{
		MethodInfo none = null;
		foreach (var m in t.GetMethods(Any))
		{
			if (m.Name != name)
				continue;
			var ps = m.GetParameters();
			if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(sender))
				return m;
			if (ps.Length == 0)
				none = m;
		}
		return none;
	}
}
