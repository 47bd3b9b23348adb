/*
 * Backs a product info screen: one button asks CElabController to purchase its PRODUCT_ID with
 * false as the second argument, and the other quits the application.
 */
using UnityEngine;
using System.Collections;

public class ProductInfoController : MonoBehaviour 
{
	
	public static ProductInfoController Instance;
	
	/// <summary>
	/// Instance is set when Unity constructs the component, so it points at the latest one built.
	/// </summary>
	private ProductInfoController()
	{
		Instance = this;
	}
	
	
	/// <summary>
	/// Called when "free and full version" is clicked
	/// </summary>
	public void OnClick_btn_buy_full_access ()
	{
		CElabController.Instance.PurchaseProduct (CElabController.Instance.PRODUCT_ID, false);
	}
	
	public void OnClick_btn_Close ()
	{
		Application.Quit();
	}
	
	IEnumerator TrackReferClick ()
	{
		string url = "http://tracker.example/digi/update_clicks.php";
		WWWForm post = new WWWForm ();
		post.AddField ("refer", "yes");
		
		WWW www = new WWW (url, post);
		
		yield return www;
		
		Debug.LogError ("TRACK REFER RESPONSE: " + www.text);
	}
	
}
