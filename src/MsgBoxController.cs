using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The app's message box: a message, an optional progress value and an OK button.
/// </summary>
public class MsgBoxController : MonoBehaviour
{
	public static MsgBoxController Instance;
	public static event Action OnClicked_OK;

	public GameObject Panel;
	public Text MessageText;
	public Text ProgressText;
	public GameObject OkButton;

	private float progress = 0f;

	private MsgBoxController()
	{
		Instance = this;
	}

	public float Progress
	{
		get { return progress; }
	}

	/// <summary>
	/// A plain message shows the OK button; a progress box (showOk false) shows the percentage instead.
	/// </summary>
	public void DisplayMessageBox(string msg, float progress = 0f, bool showOk = true)
	{
		Debug.Log("MSGBOX: " + msg);
		if (MessageText != null) MessageText.text = msg;
		if (OkButton != null) OkButton.SetActive(showOk);
		SetProgressValue(progress);
		if (showOk && progress <= 0f && ProgressText != null) ProgressText.text = string.Empty;
		if (Panel != null) Panel.SetActive(true);
	}

	public void SetProgressValue(float value)
	{
		progress = Math.Max(0f, Math.Min(1f, value));
		if (ProgressText != null)
		{
			ProgressText.text = Mathf.RoundToInt(progress * 100f) + "%";
		}
	}

	public void AddProgressValue(float value)
	{
		SetProgressValue(progress + value);
	}

	public void CloseMessageBox()
	{
		if (Panel != null) Panel.SetActive(false);
	}

	/// <summary>
	/// The OK button's handler: closes the box, then tells the listeners.
	/// </summary>
	public void OnClick_OK()
	{
		CloseMessageBox();
		if (OnClicked_OK != null)
		{
			OnClicked_OK();
		}
	}
}
