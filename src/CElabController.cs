/*
 * Drives a Unity front end that identifies the device to a web service, checks purchase and trial
 * status, and opens a 3D model from a local per-model cache. Start and the account callbacks set
 * fetchedDeviceAccounts and mAccountName, then StartUI runs LoadSubjects, which waits for the
 * account, registers the device to obtain mDigiId, and shows the home canvas. OnModelClick asks
 * the server for the model record, gates it on purchase or trial, fills the cache folder through
 * DownloadAndUnzip when needed, and hands the folder to GUIController. Download state is shared
 * through flags that Update and the waiting coroutines poll. Purchases go through
 * UM_InAppPurchaseManager, and each handler unsubscribes itself after it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using JsonFx.Json;
using Vectrosity;

public class CElabController : MonoBehaviour
{
#region CONSTANTS
	public const string ZIPFILENAME = "Arrangement_and_Types_of_Teeth.zip";
	/// <summary>
	/// Seconds LoadSubjects waits for the device account before it proceeds without one.
	/// </summary>
	private const int TIMEOUT_READ_ACCOUNT = 10;
#endregion

#region STATICS
	/// <summary>
	/// Set in the constructor, so the last instance built is the one other scripts reach.
	/// </summary>
	public static CElabController Instance;

	public delegate void OnModelDownloaded_Action(string path);
	/// <summary>
	/// Raised by OnModelClick with the cache folder path once the model files are ready and the
	/// download was not cancelled.
	/// </summary>
	public static event OnModelDownloaded_Action OnModelDownloaded;
#endregion

#region VARIABLES
	public GameObject MenuCanvas;

	public GameObject ScrollContent;                // view: layout -> grid layout group component
	public GameObject SubjectPrefab;                // prefab: single subject item
	public Animator SubjectsPanelAnimator;          // animator: subjects panel
	public Animator ModelsPanelAnimator;            // animator: models panel
	public GameObject ModelScrollContent;           // view: layout -> grid layout group component
	public Text SelectedSubject;					// textobj: text for display selected subject (in models panel)
	public GameObject ModelPrefab;                  // prefab: model item in sub categories list
	public ScrollRect ModelsScrollView;             // reference: scroll view for scrolling to top of panel

	//--Globals---------------------------------------------------------------
	public String APP_NAME = "Heart";
	public String ASSET_ID = "Sectional_View_of_Heart";
	public String PRODUCT_ID = "Full Access";
	public String INAPP_SKU = "full_access_heart";
    public String MAINAPP_URL_ANDROID = "market://details?id=com.augmented.android";
    public String MAINAPP_ID_IOS = string.Empty;
	public String BASEPATH = string.Empty;

	[HideInInspector]
	public bool SubjectsLoaded = false;
	[HideInInspector]
	public bool IsPurchased = false;
	/// <summary>
	/// Stays at -1 until InitDevice parses the server reply. A reply that is not an integer leaves
	/// it at 0, because int.TryParse writes 0 on failure. It is sent as digi_id in every later
	/// request.
	/// </summary>
	public int mDigiId = -1;			                // customer id from server
	//--End Globals-----------------------------------------------------------

	//--Locals----------------------------------------------------------------
	private bool UsedRefcode = false;
	[HideInInspector]
	public string mAccountName;
	/// <summary>
	/// LoadSubjects polls this flag. The Android account callback, the iOS branch of Start or the
	/// LoadSubjects timeout sets it to true.
	/// </summary>
	private bool fetchedDeviceAccounts = false;         // determines if device account has been fetched from device
	private bool inited = false;		                // determines if digi_id has been inited

	/// <summary>
	/// Remembers where PurchaseProduct was called from, so the purchase callbacks can decide
	/// whether to hide the home canvas or show a failure message.
	/// </summary>
	private bool isCalledFromHome;
	[HideInInspector]
	public bool ProductInfoShown = false;
	
	//--Download--------------------------------------------------------------
	private string zipfilepath;
	private string unzipLocation;
	/// <summary>
	/// Exists only while an HTTP download runs. HandleDownloadFileCompleted disposes it and sets it
	/// to null, and HandleOnClicked_Cancel cancels through it.
	/// </summary>
	private WebClient client;
	/// <summary>
	/// Written by the WebClient callbacks and polled by DownloadAndUnzip and Update, so the
	/// coroutines never touch the client directly.
	/// </summary>
	private bool _downloadCompleted = false;
	private bool _downloadCancelled = false;
	private bool _updateProgress = false;
	private float updatedProgressValue;
	//--End Locals------------------------------------------------------------
#endregion

#region INIT
	private CElabController()
	{
		Instance = this;
	}
	private void Start()
	{
		MenuCanvas.SetActive(false);
		inited = false;
		CTManager.Instance.Init();

		// Every model gets its own subfolder under this root, named by the MD5 of its URL.
		BASEPATH = Application.persistentDataPath + "/ELAB";
		if (!Directory.Exists(BASEPATH))
		{
			Directory.CreateDirectory(BASEPATH);
		}

        //Initing In App Purchases

        UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
        UM_NotificationController.OnPushIdLoadResult += OnPushIdLoaded;
        SA_Singleton<UM_NotificationController>.instance.RetrieveDevicePushId();

		//Fetching Android Device Accounts
		fetchedDeviceAccounts = false;
		
		if(Application.platform == RuntimePlatform.Android) 
		{
            GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
			SA_Singleton<GooglePlayManager>.instance.RetrieveDeviceGoogleAccounts();
		}
	
		//Fetching IOS Device Identifier

		if(Application.platform == RuntimePlatform.IPhonePlayer ) 
		{
			// iOS has no account lookup, so the wait in LoadSubjects is skipped. On platforms that
			// are neither Android nor iOS the flag stays false, and LoadSubjects waits the full
			// timeout.
			fetchedDeviceAccounts = true;
			mAccountName = "IOS Device";
		}
	}

	private void OnPushIdLoaded(UM_PushRegistrationResult res) {
		if(res.IsSucceeded) {
			StartCoroutine(SendTokenToServer(res.deviceId));
		} else {
			Debug.LogError("Push notification register FAILED!");
		}
	}

	private void ActionAvailableDeviceAccountsLoaded(List<string> accounts)
	{
		// An empty account list leaves mAccountName unchanged, but the flag is still set so
		// LoadSubjects does not wait for nothing.
		if(accounts.Count > 0)
		{
			mAccountName = accounts[0];
		}
		
		fetchedDeviceAccounts = true;
	}
#endregion

#region FUNCTIONS
	public void StartUI()
	{
		// Clears the first-run marker before the connectivity check, so it is cleared even when
		// the app then quits.
		PlayerPrefs.SetInt(Constants.KEY_FIRST_RUN, 0);
		if (!CTools.IsInternetConnected())
		{
			// The handler unsubscribes itself before quitting, so the OK button does not keep this
			// quit hook.
			MsgBoxController.OnClicked_OK += MsgBox_OK_Quit_Handler;
			MsgBoxController.Instance.DisplayMessageBox("No internet connection found!\nPlease connect your mobile to internet and try again.");
			return;
		}

		StartCoroutine(LoadSubjects());
	}

	private void MsgBox_OK_Quit_Handler()
	{
		MsgBoxController.OnClicked_OK -= MsgBox_OK_Quit_Handler;
		Application.Quit();
	}

	private void Update()
	{
		// Escape is also the Android back key. It first closes the product info overlay, and only
		// a second press quits.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (ProductInfoShown)
			{
				CanvasManager.Instance.HideProductInfoCanvas();
				ProductInfoShown = false;
			}
			else
			{
				Application.Quit();
			}
		}

		// The download callbacks only store the percentage and raise this flag. The progress bar
		// is updated here, once per frame.
		if (_updateProgress)
		{
			UpdateProgress();
		}
	}

	private void HandleOnClicked_Cancel()
	{
		if (client != null)
		{
			client.CancelAsync();
		}
	}

	private void ShowPreloader(string title, string msg)
	{
		MNP.ShowPreloader (title, msg);
	}

	private void HidePreloader()
	{
		MNP.HidePreloader ();
	}

	private IEnumerator SendTokenToServer(string token)
	{
		ShowPreloader(String.Empty, String.Empty);

		string url = "http://api.elab.example/digi/edit_tokenid.php";
		WWWForm post = new WWWForm();
		post.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
		post.AddField("token_id", token);
		post.AddField("sendtoken", "yes");
		
		WWW www = new WWW(url, post);
		yield return www;

		HidePreloader();
	}

	private IEnumerator InitDevice()
	{
		ShowPreloader(String.Empty, "Loading components...");

		string url = "http://api.elab.example/digi/get_credentials.php";
		WWWForm post = new WWWForm();
		post.AddField("email", mAccountName);
		post.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
		post.AddField("latitude", CLocation.Instance.GetLatitude().ToString());
		post.AddField("longitude", CLocation.Instance.GetLongitude().ToString());
		post.AddField("app_name", APP_NAME);
		post.AddField("getcreden", "yes");

		WWW www = new WWW(url, post);
		yield return www;

		HidePreloader();
		// This is the only place mDigiId is assigned, so later requests depend on this call
		// finishing first.
		int.TryParse(www.text, out mDigiId);
	}

	private IEnumerator LoadSubjects()
	{
		//Wait until device account has been loaded
		if (!fetchedDeviceAccounts)
		{
			Handheld.StartActivityIndicator();

			// Waits 0.5 s, then checks once per second. With TIMEOUT_READ_ACCOUNT = 10 the loop
			// gives up after about 10.5 s and goes on with whatever mAccountName holds.
			yield return new WaitForSeconds(0.5f);
		
			int secondsWaited = 0;
			while (!fetchedDeviceAccounts)
			{
				yield return new WaitForSeconds(1.0f);
				secondsWaited += 1;

				if (secondsWaited >= TIMEOUT_READ_ACCOUNT)
				{
					fetchedDeviceAccounts = true;
				}
			}
			
			Handheld.StopActivityIndicator();
		}

		//init process: initializing device
		if (!inited)
		{
			// Runs InitDevice to completion before the home canvas appears, so mDigiId is set
			// first.
			yield return StartCoroutine(InitDevice());
		}

		//Activate Homepage
		CanvasManager.Instance.ShowHomeCanvas();
		yield return null;
	}

	private string GetMainAppUrlForActivePlatform()
	{
		string appUrl = string.Empty;

		if(Application.platform == RuntimePlatform.Android) {
			appUrl = MAINAPP_URL_ANDROID;
		}
		
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			appUrl = MAINAPP_ID_IOS;
		}
		
		return appUrl;
	}

	public IEnumerator OpenMainApp()
	{
		Application.OpenURL(GetMainAppUrlForActivePlatform());
		yield return null;
	}

	private void DestroyChildren(Transform parent)
	{
		// Destroy only takes effect at the end of the frame, so childCount stays the same during
		// the loop and every child gets visited.
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			Destroy(child.gameObject);
		}
	}

	public void PurchaseProduct(string productId, bool calledFromHome)
	{
		isCalledFromHome = calledFromHome;

		// Subscribes on every purchase. OnPurchaseFlowFinishedAction unsubscribes itself, so each
		// purchase gets one callback.
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
		SA_Singleton<UM_InAppPurchaseManager>.instance.Subscribe(productId);
	}

	private void DelayedQuit()
	{
		GC.Collect();
		Application.Quit();
	}

	private IEnumerator GetModelURL(Action<string> setURL)
	{
		string url = "http://api.elab.example/digi/getdata.php";

		int os_type = 0;
		// Android and the Windows editor send 1. iOS, the OSX editor and any other platform send
		// 0.
		if (Application.platform == RuntimePlatform.Android)
        {
			os_type = 1;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
			os_type = 0;
		}
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            os_type = 1;
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            os_type = 0;
        }

		WWWForm form = new WWWForm();
		form.AddField("digi_id", mDigiId);
		form.AddField("product_type", INAPP_SKU);
		form.AddField("asset_id", ASSET_ID);
		form.AddField("os_type", os_type);
		form.AddField("get", "data");

		WWW www = new WWW(url, form);
		yield return www;

		bool error = false;

		//Check www error
		if (!String.IsNullOrEmpty(www.error))
		{
			MobileNativeMessage msg = new MobileNativeMessage("Error", "Error occurred while downloading data!\nPlease check your internet connection and try again.");
			error = true;
		}

		//Check for expired trial
		if (!error)
		{
			JElabModel model = null;

			try
			{
				model = JsonMapper.ToObject<JElabModel>(www.text);

			} catch(Exception e)
			{
				Debug.LogException(e);
				new MobileNativeMessage("Error", "Unknown error while parsing models!");
				// A parse failure ends the coroutine after reporting an empty string, so the
				// caller treats it the same as a network error.
				setURL(String.Empty);
				yield break;
			}

			// A url value that does not start with "http:" is treated as a server error message,
			// which is shown to the user.
			if (model.url.StartsWith("http:") == false)
			{
				error = true;
				MobileNativeMessage msg = new MobileNativeMessage("Error", model.url);
			}
		}

		//Initialize json
		if (!error)
		{
			// Hands back the whole response text, not just the url field. OnModelClick parses it
			// again as JElabModel.
			setURL(www.text);
		}
		else
		{
			setURL(String.Empty);
		}

		yield return null;
	}

	private IEnumerator OnModelClick(CModelBundle bundle)
	{
		//Getting model url from server
		string jsoncontent = string.Empty;
		// The callback writes into jsoncontent. An empty value means the request, the parse or the
		// URL check failed, and a message has already been shown.
		yield return StartCoroutine(GetModelURL(Value => jsoncontent = Value));

		if (String.IsNullOrEmpty(jsoncontent))
		{
			yield break;
		}

		JElabModel model = JsonMapper.ToObject<JElabModel>(jsoncontent);

		//Check trial or not
		if (model.is_purchased == false)
		{
			// Starts as true, so if IsTrialExpired never calls back, the trial counts as expired
			// and the product info screen is shown.
			bool expired = true;
			yield return StartCoroutine(CTManager.Instance.IsTrialExpired(Value => expired = Value));

			if (expired)
			{
				CanvasManager.Instance.ShowProductInfoCanvas();
				yield break;
			}
		}

		// The cache folder name comes from the model URL, so a changed URL lands in a new folder
		// instead of reusing stale files.
		string urlmd5 = CTools.MD5(model.url);
		string cachedDir = BASEPATH + "/" + urlmd5;

		//Check existing cache
		bool needDownload = true;
		if (Directory.Exists(cachedDir))
		{
			// Only top-level files are checked. The cache counts as complete only when all three
			// kinds are present: .tub on Android or .info on iOS, plus .unity3d and .json. On any
			// other platform the first kind is never found, so the archive is always unpacked.
			string[] files = Directory.GetFiles(cachedDir);

			bool tubexists = false;
			bool abexists = false;
			bool resexists = false;

			foreach (string entry in files)
			{
				string ext = Path.GetExtension(entry);

				if ((Application.platform == RuntimePlatform.Android) && (ext == ".tub"))
				{
					tubexists = true;
				}
				
				if ((Application.platform == RuntimePlatform.IPhonePlayer) && (ext == ".info"))
				{
					tubexists = true;
				}
				
				if (ext == ".unity3d")
				{
					abexists = true;
				}

				if (ext == ".json")
				{
					resexists = true;
				}
			}

			needDownload = (tubexists && abexists && resexists) ? false : true;
		}

		//Download and unzip
		if (needDownload)
		{
			// The archive is always the bundled ZIPFILENAME from streaming assets. model.url only
			// decides which cache folder it goes into.
			string filepath = Path.Combine(Application.streamingAssetsPath, ZIPFILENAME);
			yield return StartCoroutine(DownloadAndUnzip(filepath, cachedDir));
		}

		//invoke event
		if (!_downloadCancelled)
		{
			if (OnModelDownloaded != null)
			{
				OnModelDownloaded(cachedDir);
			}
		}

		//Loading model into scene
		if (!_downloadCancelled)
		{
			GUIController.Instance.ModelNameToLoad = model.model_name;
			GUIController.Instance.IsAnimatedModel = model.is_animated;
			// The trailing slash lets later code append file names directly. The fields are set
			// before SendMessage so the handler can read them.
			GUIController.Instance.ContentDir = cachedDir + "/";

			GUIController.Instance.SendMessage("OnClicked_GalleryItem", model.model_name);
			GUIController.InteractivityLocked = false;
			GUIController.FULL_ACCESS = model.is_purchased;
			GUIController.INTERACTIVE_MODEL = true;
		}
		else
		{
			yield break;
		}
		
		//Hiding home canvas
		CanvasManager.Instance.HideHomeCanvas();
		yield return null;
	}

	IEnumerator DownloadAndUnzip(string url, string exportLocation)
	{
		unzipLocation = exportLocation;

		//Create the extraction directory
		if (!Directory.Exists(exportLocation))
		{
			Directory.CreateDirectory(exportLocation);
		}

		if (url.Contains("://"))
		{
			if (url.StartsWith("jar:file://"))
			{
				//Android streaming asset case
				zipfilepath = Application.temporaryCachePath + "/" + ZIPFILENAME;

				MsgBoxController.Instance.DisplayMessageBox("Extracting model...");
				yield return new WaitForSeconds(0.1f);

				WWW www = new WWW(url);
				yield return www;

				if (String.IsNullOrEmpty(www.error))
				{
					// The archive is first written to temporaryCachePath, because ZipUtil unpacks
					// from a file path.
					File.WriteAllBytes(zipfilepath, www.bytes);
				}
				else
				{
					MsgBoxController.Instance.CloseMessageBox();
					yield return new WaitForSeconds(0.1f);
					MsgBoxController.Instance.DisplayMessageBox(www.error);
					_downloadCancelled = true;
					yield break;
				}

				MsgBoxController.Instance.CloseMessageBox();
				www.Dispose();
				www = null;
			}
			else
			{
				//Download zipfile from url
				_downloadCompleted = false;
				// The flags are reset before the async download starts, because the completion
				// callback may set them.
				_downloadCancelled = false;
				zipfilepath = DownloadZipfileEx(url);

				//Wait for the filedownload to complete

				while (!_downloadCompleted)
				{
					yield return new WaitForSeconds(1.0f);
				}
			}
		}
		else
		{
			//Copy path to temporary cache
			zipfilepath = Application.temporaryCachePath + "/" + ZIPFILENAME;
			// Overwrites any copy left by an earlier run.
			File.Copy(url, zipfilepath, true);
			_downloadCancelled = false;
		}
		
		if (!_downloadCancelled)
		{
			//Unzipping model
			ZipUtil.Unzip(zipfilepath, exportLocation);
		}
		yield return null;
	}

	private string DownloadZipfileEx(string url)
	{
		// The Substring keeps the last slash. For a URL ending in /model.zip the file becomes
		// temporaryCachePath + "/model.zip". The path is returned even if starting the download
		// throws.
		string filepath = Application.temporaryCachePath + url.Substring(url.LastIndexOf("/"));
		try
		{
			client = new WebClient();

			client.DownloadProgressChanged += HandleDownloadProgressChanged;
			client.DownloadFileCompleted += HandleDownloadFileCompleted;

			Uri location = new Uri(url);
			client.DownloadFileAsync(location, filepath);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			
			if (client != null)
			{
				client.Dispose();
				client = null;
			}
		}

		return filepath;
	}

	private void HandleDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
	{
		_updateProgress = false;
		// A cancel and an error both count as cancelled. DownloadAndUnzip then skips unzipping,
		// and OnModelClick stops before loading.
		_downloadCancelled = e.Cancelled || e.Error != null;

		//Dispose
		if (client != null)
		{
			client.Dispose();
			client = null;
		}

		_downloadCompleted = true;
	}

	private void HandleDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
	{
		// ProgressPercentage runs from 0 to 100. It is scaled to 0–1, so 45 becomes 0.45.
		updatedProgressValue = e.ProgressPercentage / 100.0f;
		_updateProgress = true;
	}

	private void UpdateProgress()
	{
		MsgBoxController.Instance.SetProgressValue(updatedProgressValue);
	}

	public void OnClick_Close_ModelsPanel()
	{
		// A non-null ProjectAssetBundle means a model is already loaded, so closing returns to the
		// panels instead of the subject list.
		if (GUIController.ProjectAssetBundle != null)
		{
			//coming from gallery
			//hide panel
			CanvasManager.Instance.ShowPanelsCanvas();
			return;
		}
		OnClick_Back_ModelsPanel();
	}

	public void OnClick_Gallery_Button()
	{
		if (GUIController.ProjectAssetBundle != null)
		{
			//hide panel
			CanvasManager.Instance.ShowPanelsCanvas();
			return;
		}
	}

	public void OnClick_Back_ModelsPanel()
	{
		// Invoke finds the method by name after 0.4 s, and the compiler does not check the string.
		Invoke("ShowSubjectsPanel", 0.4f);
	}

	IEnumerator reportModelTrack(int modelId)
	{
		// Stays -1 on platforms other than Android and iOS.
		int os_type = -1;
		if (Application.platform == RuntimePlatform.Android)
		{
			os_type = 1;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			os_type = 0;
		}

		if (!CTools.IsInternetConnected())
		{
			Debug.LogError("No internet connection found. Aborting reportModelTrack!");
			yield break;
		}

		string url = "http://api.elab.example/digi/digi_activity.php";
		WWWForm form = new WWWForm();
		form.AddField("model_id", modelId);
		form.AddField("digi_id", mDigiId);
		form.AddField("os_type", os_type);
		
		WWW www = new WWW(url, form);
		yield return www;
		
		if (!String.IsNullOrEmpty(www.error))
		{
			Debug.LogError("WWW error while tracking model!\n" + www.error);
		}

		yield return null;
	}
#endregion

#region INAPP_PURCHASE
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)  {
        // Only unsubscribes, so the handler runs once per Init.
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
    }

    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
        
        if (result.isSuccess) {

			if (isCalledFromHome)
			{
				CanvasManager.Instance.HideHomeCanvas();
			}

			MsgBoxController.OnClicked_OK += HandleOnClicked_OK;
			MsgBoxController.Instance.DisplayMessageBox(result.product.Description + " was successfully purchased!");
			// The purchase time is the local DateTime.Now text, in the device culture's format.
			StartCoroutine(reportPurchaseToServer(result.ProductId, result.product.ActualPrice, result.product.CurrencyCode, result.TransactionId, DateTime.Now.ToString()));

			GUIController.FULL_ACCESS = true;
			// Grants full access, then runs the model flow again so the purchased model opens
			// right away.
			StartCoroutine(OnModelClick(new CModelBundle()));

			CanvasManager.Instance.HideProductInfoCanvas();
			ProductInfoShown = false;
        } else {
			// A failure is reported only when the purchase did not start from the home screen.
			if (!isCalledFromHome)
			{
				MsgBoxController.Instance.DisplayMessageBox("Failed to purchase " + result.product.Description);
			}
        }
    }

	private void HandleOnClicked_OK()
	{
		MsgBoxController.OnClicked_OK -= HandleOnClicked_OK;
		// Runs when the user confirms the purchase message, and unlocks interaction after the
		// purchase flow.
		if (isCalledFromHome)
		{
			CanvasManager.Instance.HideHomeCanvas();
		}
		
		GUIController.InteractivityLocked = false;
	}

	IEnumerator reportPurchaseToServer(string productId, string amount, string currency, string order_id, string purchase_time)
	{
		string url = "http://api.elab.example/digi/digiapp_act_n.php";
		
		// With no connection the purchase is simply not reported, and nothing retries it.
		if (CTools.IsInternetConnected())
		{
			WWWForm post = new WWWForm();
			post.AddField("activate", "yes");
			post.AddField("digi_id", mDigiId);
			post.AddField("product_type", productId);
			post.AddField("amount", amount);
			post.AddField("currency_code", currency);
			post.AddField("order_id", order_id);
			post.AddField("purchase_time", purchase_time);
			WWW www = new WWW(url, post);
			yield return www;
		}
	}
#endregion
}


/// <summary>
/// Component holding one model entry's id, name, description, URL and its animated, open and free
/// flags.
/// </summary>
public class CModelBundle : MonoBehaviour
{
#region VARIABLES
	public int mModelId;
	public string mModelName;
	public string mDescription;
	public string mUrl;
	public bool mIsAnimated;
	public bool mIsOpen;
	public bool mIsFree;
#endregion
}


/// <summary>
/// Component holding one subject entry's id and name.
/// </summary>
public class CSubjectBundle : MonoBehaviour
{
#region VARIABLES
	public int mSubjectId;
	public string mSubjectName;
#endregion
}


/// <summary>
/// Holds a subject list together with a purchased flag.
/// </summary>
public class JElabSubjects
{
#region VARIABLES
	public bool purchased;
	public JElabSubject[] subjects;
#endregion
}


/// <summary>
/// One subject as an id and name pair.
/// </summary>
public class JElabSubject
{
#region VARIABLES
	public int subject_id;
	public string subject_name;
#endregion
}


/// <summary>
/// Holds one subject with its array of JElabModel entries.
/// </summary>
public class JElabModels
{
#region VARIABLES
	public int subject_id;
	public string subject_name;
	public JElabModel[] models;
#endregion
}

/// <summary>
/// JsonMapper fills this by matching field names to JSON keys, so these field names must match the
/// server response. OnModelClick reads url, model_name, is_animated and is_purchased.
/// </summary>
public class JElabModel
{
#region VARIABLES
	public int model_id;
	public string model_name;
	public string title;
	public string description;
	public string url;
	public bool is_animated;
	public bool is_purchased;
#endregion
}
