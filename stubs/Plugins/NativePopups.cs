// Stand-in for Mobile Native Popups (MobileNativeMessage/Dialog/RateUs, MNP preloader): popups are logged and answered by the host.
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public abstract class MobileNativePopup : EventDispatcherBase
{
	public string title, message;
	public string[] buttons;

	protected MobileNativePopup(string title, string message, params string[] buttons)
	{
		this.title = title; this.message = message; this.buttons = buttons;
	}

	public string Description
	{
		get { return title + " | " + (message ?? "").Replace("\n", "\\n") + " | [\"" + string.Join("\", \"", buttons) + "\"]"; }
	}

	protected void Show()
	{
		Debug.Log("POPUP: " + Description);
		NativePopups.Push(this);
	}

	internal virtual void OnAnswer(int button) { dispatch("complete", button); }
}

public class MobileNativeMessage : MobileNativePopup
{
	public MobileNativeMessage(string title, string message) : base(title, message, "OK") { Show(); }
}

public class MobileNativeDialog : MobileNativePopup
{
	public MobileNativeDialog(string title, string message, string yes, string no) : base(title, message, yes, no) { Show(); }
}

public class MobileNativeRateUs : MobileNativePopup
{
	public string url;

	public MobileNativeRateUs(string title, string message) : base(title, message, "Later", "No, thanks", "Rate") { }

	public void SetAndroidAppUrl(string appUrl) { url = appUrl; }

	public void Start() { Show(); }

	internal override void OnAnswer(int button)
	{
		if (button == 2 && !string.IsNullOrEmpty(url))
			Application.OpenURL(url);
		base.OnAnswer(button);
	}
}

public static class MNP
{
	public static void ShowPreloader(string title, string message) { Debug.Log("PRELOADER: " + title + " | " + message); }
	public static void HidePreloader() { Debug.Log("PRELOADER: hidden"); }
}

// Host side (not plug-in API): the open popups, the most recent on top.
public static class NativePopups
{
	static readonly List<MobileNativePopup> stack = new List<MobileNativePopup>();

	internal static void Push(MobileNativePopup p) { stack.Add(p); }

	public static string Open { get { return stack.Count == 0 ? null : stack[stack.Count - 1].Description; } }

	public static int Count { get { return stack.Count; } }

	// Closes the open popup and raises its "complete" with the button index; false when none is open or no such button.
	public static bool Answer(int button)
	{
		if (stack.Count == 0)
			return false;
		var p = stack[stack.Count - 1];
		if (button < 0 || button >= p.buttons.Length)
			return false;
		stack.RemoveAt(stack.Count - 1);
		Debug.Log("POPUP ANSWER: " + button + " \"" + p.buttons[button] + "\"");
		p.OnAnswer(button);
		return true;
	}

	public static void Clear() { stack.Clear(); }
}
