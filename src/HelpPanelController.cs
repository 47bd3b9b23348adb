using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows how to use the chosen model tool for a few seconds.
/// </summary>
public class HelpPanelController : MonoBehaviour
{
	public static HelpPanelController Instance;

	public GameObject panel;
	public Text helpText;
	public float showSeconds = 3f;

	// What the gesture on a part does, per help tag.
	private static readonly Dictionary<string, string> helps = new Dictionary<string, string>()
	{
		{ "tag_peeling", "to peel it" },
		{ "tag_title", "to see its title" },
		{ "tag_glassy", "to make it glassy" },
		{ "tag_hide", "to hide it" },
		{ "tag_analyze", "to analyze it" },
		{ "tag_highlight", "to highlight it" },
	};

	private HelpPanelController()
	{
		Instance = this;
	}

	public void ShowTouchDragHelp(string tag)
	{
		Show("Touch and drag a part", tag);
	}

	public void ShowTouchHelp(string tag)
	{
		Show("Touch a part", tag);
	}

	void Show(string gesture, string tag)
	{
		string what;
		if (helps.TryGetValue(tag, out what)) gesture += " " + what;
		if (helpText != null) helpText.text = gesture;
		if (panel != null) panel.SetActive(true);
		CancelInvoke("HidePanel");
		Invoke("HidePanel", showSeconds);
	}

	void HidePanel()
	{
		if (panel != null) panel.SetActive(false);
	}
}
