// Stand-in for Stan's Assets Ultimate Mobile (SA_Singleton, UM billing and push registration) and Android Native's GooglePlayManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SA_Singleton<T> where T : class
{
	static T _instance;

	// Created once; a MonoBehaviour goes on its own GameObject kept across scenes.
	public static T instance
	{
		get
		{
			var o = _instance as UnityEngine.Object;
			if (_instance == null || (o is UnityEngine.Object && !o))
			{
				if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
				{
					var go = new GameObject(typeof(T).Name);
					UnityEngine.Object.DontDestroyOnLoad(go);
					_instance = (T)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(typeof(T)).Invoke(go, null);
				}
				else
					_instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return _instance;
		}
	}
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
	public string message = "";
}

public class UM_InAppProduct
{
	public string id, Description, ActualPrice, CurrencyCode;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
	public string ProductId { get { return product.id; } }
	public string TransactionId = "";
}

public class UM_InAppPurchaseManager
{
	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	// Only a test sets this; the stand-in answers unpaid.
	public static bool TestAnswerPaid = false;

	/// <summary>
	/// In this stub Init reports a successful connection at once, while the real plugin answers
	/// only after connecting to the store.
	/// </summary>
	public void Init()
	{
		Debug.Log("BILLING: connected");
		if (OnBillingConnectFinishedAction != null)
			OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true });
	}

	/// <summary>
	/// No store purchase flow opens here; the result comes at once from TestAnswerPaid.
	/// </summary>
	public void Subscribe(string productId)
	{
		bool paid = TestAnswerPaid;
		Debug.Log("BILLING: purchase of " + productId + (paid ? " paid" : " not paid"));
		var result = new UM_PurchaseResult {
			isSuccess = paid,
			product = new UM_InAppProduct { id = productId, Description = productId, ActualPrice = "0", CurrencyCode = "USD" },
			TransactionId = paid ? Guid.NewGuid().ToString() : ""
		};
		if (OnPurchaseFlowFinishedAction != null)
			OnPurchaseFlowFinishedAction(result);
	}
}

public class UM_PushRegistrationResult
{
	public bool IsSucceeded;
	public string deviceId;
}

public class UM_NotificationController
{
	public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult;

	public void RetrieveDevicePushId()
	{
		// The deviceId here is the device's unique identifier, not a push token issued by the
		// platform.
		var result = new UM_PushRegistrationResult { IsSucceeded = true, deviceId = SystemInfo.deviceUniqueIdentifier };
		if (OnPushIdLoadResult != null)
			OnPushIdLoadResult(result);
	}
}

public class GooglePlayManager
{
	public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;

	// The device's accounts come from the ELAB_ACCOUNTS setting (comma list, none by default).
	public void RetrieveDeviceGoogleAccounts()
	{
		var accounts = (Environment.GetEnvironmentVariable("ELAB_ACCOUNTS") ?? "").Split(',')
			.Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
		if (ActionAvailableDeviceAccountsLoaded != null)
			ActionAvailableDeviceAccountsLoaded(accounts);
	}
}
