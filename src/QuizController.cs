/*
 * Runs a picture quiz over a downloaded model. The download handler runs once, stores the folder
 * and enables the quiz button when that folder holds a .dat file. Starting the quiz reads a JSON
 * question file, fades every child of the current project's first item with a Transparenter, and
 * then shows one question at a time. For each question the named child is restored, the previous
 * one is faded again, and the four options are shuffled onto the buttons. A right pick advances
 * until the finished panel appears, and closing restores the materials and swaps the canvases
 * back.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System;
using UnityEngine.UI;

public class QuizController : MonoBehaviour {

	
	public static QuizController Instance;
	
	public Button btnQuiz;

	public Text option1;
	public Text option2;
	public Text option3;
	public Text option4;
	
	public Button btnCorrect;
	public Button btnWrong;
	
	public GameObject panelFinished;
	
	/// <summary>
	/// Read by each Transparenter through Instance as the replacement for every material slot.
	/// </summary>
	public Material TransparentMaterial;
	
	private GameObject _object;
	private string _datapath;
	
	private JQuizData _data;
	private int questionIndex;
	/// <summary>
	/// Name of the child last restored by ShowObject, which is faded again when the next question
	/// starts.
	/// </summary>
	private string lastobject;
	
	private QuizController ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		CElabController.OnModelDownloaded += ModelDownloadedHandler;
	}
	
	public void ModelDownloadedHandler (string path)
	{
		this._datapath = path;
		
		// Unsubscribing here means only the first download after Start is handled.
		CElabController.OnModelDownloaded -= ModelDownloadedHandler;
		
		if (Directory.Exists (path))
		{
			// GetFiles lists only the top level of the folder, and any .dat file enables the quiz,
			// not just the one StartQuiz reads. A missing folder leaves the button and QUIZ_EXISTS
			// unchanged.
			string[] files = Directory.GetFiles (path);
			bool quizExists = false;
			
			foreach (string filename in files)
			{
				string extension = Path.GetExtension (filename);
				
				if (extension == ".dat")
				{
					quizExists = true;
					break;
				}
			}
			
			GUIController.QUIZ_EXISTS = quizExists;
			btnQuiz.gameObject.SetActive (quizExists);
		}
	}
	
	public void OnClick_StartQuiz ()
	{
		MsgBoxController.Instance.DisplayMessageBox ("Loading...");
		StartCoroutine(StartQuiz ());
	}
	
	public void OnClick_Close ()
	{
		panelFinished.SetActive (false);
		Cleanup ();
		CanvasManager.Instance.HideQuizCanvas ();
		CanvasManager.Instance.ShowPanelsCanvas ();
	}
	
	IEnumerator StartQuiz ()
	{
		// For example, folder /m and model name heart give /m/heart-test.dat.
		string filename = _datapath + "/"  + GUIController.Instance.ModelNameToLoad + "-test.dat";
		string json = string.Empty;
		
		bool error = false;
		
		// Any failure here, such as a missing file, bad JSON or an empty step list, sets error, so
		// the panels canvas stays, the faded parts are restored and the quiz canvas is not shown.
		try 
		{
			json = File.ReadAllText (filename);
			_data = JsonMapper.ToObject<JQuizData> (json);
			
			questionIndex = 0;
			
			// If no instantiated object matches, _object keeps its previous value, and ShowObject
			// then reports an object reference error when that value is null.
			CObject obj = IOManager.GetInstantiatedObject (ProjectManager.CurrentProject.StepList[0].Items[0].ItemId);
			
			if (obj != null)
			{
				_object = obj.gameObject;
				
				for (int i=0; i<_object.transform.childCount; i++)
				{
					Transform child = _object.transform.GetChild (i);
					// Each child gets a fresh Transparenter that records its materials before
					// fading. Cleanup destroys it, so the next quiz adds new ones.
					Transparenter t = child.gameObject.AddComponent<Transparenter>();
					t.Init ();
					t.Transparent ();
				}
			}
			
			MsgBoxController.Instance.CloseMessageBox ();
			ShowQuestion ();
		}
		catch (Exception e)
		{
			Debug.LogException (e);
			
			Cleanup ();
			MsgBoxController.Instance.DisplayMessageBox ("Failed to load data!\n" + e.Message);
			error = true;
		}
		
		if (!error)
		{
			CanvasManager.Instance.HidePanelsCanvas ();
			CanvasManager.Instance.ShowQuizCanvas ();
		}
		
		// All the work happens before this first yield, in the frame where StartCoroutine is
		// called.
		yield return null;
	}
	
	
	void ShowQuestion ()
	{
		if (!string.IsNullOrEmpty (lastobject))
		{
			TransparentObject (lastobject);
		}
		
		JQuestion q = _data.questions [questionIndex];
		
		ShowObject (q.answerobj);
		
		// q.options needs at least four entries; only the first four reach the buttons, in
		// shuffled order.
		int[] indexes = new int[] {0, 1, 2, 3};
		
		reshuffle (indexes);
		
		option1.text = q.options[indexes[0]];
		option2.text = q.options[indexes[1]];
		option3.text = q.options[indexes[2]];
		option4.text = q.options[indexes[3]];
	}
	
	void ShowObject (string objectName)
	{
		if (_object == null)
		{
			MsgBoxController.Instance.DisplayMessageBox ("Object reference error!");
			return;
		}

		for (int i=0; i<_object.transform.childCount; i++)
		{
			Transform child = _object.transform.GetChild (i);
			
			if (child.gameObject.name == objectName)
			{
				child.gameObject.GetComponent<Transparenter>().Restore ();
				lastobject = objectName;
				break;
			}
		}
	}
	
	void TransparentObject (string objectName)
	{
		for (int i=0; i<_object.transform.childCount; i++)
		{
			Transform child = _object.transform.GetChild (i);
			
			if (child.gameObject.name == objectName)
			{
				child.gameObject.GetComponent<Transparenter>().Transparent ();
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Swaps each slot with one picked from itself to the end, since the int Range excludes its
	/// upper bound, so every ordering is equally likely. For example, i=0 picks from 0 to 3, while
	/// i=3 can only pick 3.
	/// </summary>
	void reshuffle (int[] indexes) 
	{
		for (int i=0; i<indexes.Length; i++)
		{
			int temp = indexes[i];
			int random = UnityEngine.Random.Range (i, indexes.Length);
			indexes[i] = indexes [random];
			indexes [random] = temp;
		}
	}
	
	
	/// <summary>
	/// Restore runs before Destroy so every child leaves the quiz with its own materials; a child
	/// that was not faded, or a missing object, is left as it is.
	/// </summary>
	void Cleanup ()
	{
		if (_object == null) return;
		for (int i=0; i<_object.transform.childCount; i++)
		{
			Transform child = _object.transform.GetChild (i);
			Transparenter t = child.gameObject.GetComponent<Transparenter>();
			if (t == null) continue;
			t.Restore ();
			Destroy (t);
		}
	}
	
	
	public void OnClick_Option1 ()
	{
		CheckAnswer (option1.text);
	}
	
	public void OnClick_Option2 ()
	{
		CheckAnswer (option2.text);
	}
	
	public void OnClick_Option3 ()
	{
		CheckAnswer (option3.text);
	}
	
	public void OnClick_Option4 ()
	{
		CheckAnswer (option4.text);
	}
	
	
	/// <summary>
	/// Compares the displayed text with answer by exact string equality. Once the last question has
	/// advanced, questionIndex equals Length and clicks are ignored.
	/// </summary>
	void CheckAnswer (string clicked)
	{
		if (questionIndex >= _data.questions.Length) return;
		
		JQuestion q = _data.questions [questionIndex];
		
		if (clicked == q.answer)
		{
			RightAnswerIndicator ();
		}
		else
		{
			WrongAnswerIndicator ();
		}
	}
	
	void HandleOnClicked_OK ()
	{
		MsgBoxController.OnClicked_OK -= HandleOnClicked_OK;
		OnClick_Close ();
	}
	
	void RightAnswerIndicator ()
	{
		btnWrong.gameObject.SetActive (false);
		btnCorrect.gameObject.SetActive (true);
		
		// Only a right answer advances. A wrong one flashes for one second and keeps the same
		// question. A second right click within that second restarts the wait, so only one advance runs.
		CancelInvoke ("NextQuestion");
		Invoke ("NextQuestion", 1f);
	}
	
	void WrongAnswerIndicator ()
	{
		btnCorrect.gameObject.SetActive (false);
		btnWrong.gameObject.SetActive (true);
		
		Invoke ("HideWrong", 1f);
	}
	
	void HideWrong ()
	{
		btnWrong.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// With three questions, the third right answer moves the index from 2 to 3 and shows
	/// panelFinished. Otherwise the next question appears 1.5 seconds after the click.
	/// </summary>
	void NextQuestion ()
	{
		btnCorrect.gameObject.SetActive (false);
		btnWrong.gameObject.SetActive (false);
		
		questionIndex++;
		
		if (questionIndex >= _data.questions.Length)
		{
			panelFinished.SetActive (true);
		}
		else
		{
			Invoke ("ShowQuestion", 0.5f);
		}
	}
	
}

public class JQuizData
{
	public JQuestion[] questions;
}

/// <summary>
/// Filled by LitJson from matching field names. answerobj names the model child kept visible, and
/// answer must match one option exactly.
/// </summary>
public class JQuestion
{
	public string answer;
	public string answerobj;
	public string[] options;
}
