using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The feedback dialog on the feedback canvas: a title per action type and a close button.
/// </summary>
public class FeedbackController : MonoBehaviour
{
	public static FeedbackController Instance;

	public Text titleText;
	public int actionType = 0;

	public event Action OnClosedDialog;

	private FeedbackController()
	{
		Instance = this;
	}

	public void SetActionType(int type, string title)
	{
		actionType = type;
		if (titleText != null) titleText.text = title;
	}

	public void OnClick_Close()
	{
		CanvasManager.Instance.FeedbackCanvas.SetActive(false);
		if (OnClosedDialog != null) OnClosedDialog();
	}
}
