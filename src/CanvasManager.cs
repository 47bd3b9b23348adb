using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows and hides the scene's uGUI canvases (set in the inspector).
/// </summary>
public class CanvasManager : MonoBehaviour
{
	public static CanvasManager Instance;

	public GameObject TrialInfoCanvas, HomeCanvas, PanelsCanvas, RightPanel, DrawCanvas, FeedbackCanvas, ProductInfoCanvas,
		SBSTypeCanvas, SBSHelpCanvas, AnaglyphDepthCanvas, ShareCanvas, QuizCanvas;
	public Text BackButtonText;

	// How far the panels canvas is moved off screen while it "blinks" (capture, feedback dialog).
	private const float WYNK_OFFSET = 10000f;
	private bool wynkClosed = false;

	private CanvasManager()
	{
		Instance = this;
	}

	private static void SetActive(GameObject canvas, bool flag)
	{
		if (canvas != null)
		{
			canvas.SetActive(flag);
		}
	}

	public void SetBackButtonText(string text)
	{
		if (BackButtonText != null)
		{
			BackButtonText.text = text;
		}
	}

	public void ShowTrialInfoCanvas() { SetActive(TrialInfoCanvas, true); }
	public void ShowHomeCanvas() { SetActive(HomeCanvas, true); }
	public void HideHomeCanvas() { SetActive(HomeCanvas, false); }
	public void ShowPanelsCanvas() { SetActive(PanelsCanvas, true); }
	public void HidePanelsCanvas() { SetActive(PanelsCanvas, false); }
	public void EnableRightPanel(bool flag) { SetActive(RightPanel, flag); }
	public void ShowDrawCanvas() { SetActive(DrawCanvas, true); }
	public void HideDrawCanvas() { SetActive(DrawCanvas, false); }
	public void ShowFeedbackCanvas() { SetActive(FeedbackCanvas, true); }
	public void ShowProductInfoCanvas() { SetActive(ProductInfoCanvas, true); }
	public void HideProductInfoCanvas() { SetActive(ProductInfoCanvas, false); }
	public void ShowSBSTypeCanvas() { SetActive(SBSTypeCanvas, true); }
	public void HideSBSTypeCanvas() { SetActive(SBSTypeCanvas, false); }
	public void ShowSBSHelpCanvas() { SetActive(SBSHelpCanvas, true); }
	public void HideSBSHelpCanvas() { SetActive(SBSHelpCanvas, false); }
	public void ShowAnaglyphDepthCanvas() { SetActive(AnaglyphDepthCanvas, true); }
	public void HideAnaglyphDepthCanvas() { SetActive(AnaglyphDepthCanvas, false); }
	public void ShowShareCanvas() { SetActive(ShareCanvas, true); }
	public void ShowQuizCanvas() { SetActive(QuizCanvas, true); }
	public void HideQuizCanvas() { SetActive(QuizCanvas, false); }

	/// <summary>
	/// Takes the panels canvas off screen without deactivating it, so its state is kept.
	/// </summary>
	public void WynkClosePanelsCanvas()
	{
		if (PanelsCanvas == null || wynkClosed) return;
		wynkClosed = true;
		MovePanels(-WYNK_OFFSET);
	}

	/// <summary>
	/// Brings the panels canvas back to where WynkClosePanelsCanvas took it from.
	/// </summary>
	public void WynkOpenPanelsCanvas()
	{
		if (PanelsCanvas == null || !wynkClosed) return;
		wynkClosed = false;
		MovePanels(WYNK_OFFSET);
	}

	private void MovePanels(float dy)
	{
		var t = PanelsCanvas.transform;
		var pos = t.localPosition;
		pos.y += dy;
		t.localPosition = pos;
	}
}
