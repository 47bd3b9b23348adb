/*
 * Checks the full-access purchase and the product info screen from the home screen, which Home
 * reaches by starting the app scene and running StartUI. ServerModel posts this device's id and
 * asset id straight to the back end and parses the reply, so purchase state is checked on the
 * server, not only in the app.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PurchaseTests : World
{
	void Home()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12");
	}

	bool ProductInfoShown { get { return Find("/ProductInfoCanvas").activeSelf; } }

	// The model as the back end answers it for this device.
	static JElabModel ServerModel()
	{
		WWWForm f = new WWWForm();
		f.AddField("digi_id", CElabController.Instance.mDigiId);
		f.AddField("asset_id", CElabController.Instance.ASSET_ID);
		WWW www = new WWW("http://api.elab.example/digi/getdata.php", f);
		// Two frames are stepped so the request can finish before its text is read.
		Engine.Frames(2);
		return LitJson.JsonMapper.ToObject<JElabModel>(www.text);
	}

	[Fact]
	public void UnpaidPurchaseFailsAndStaysLockedCloseQuits()
	{
		Home();
		Run("send /GUIController OnClick_btn_buy_full_access", "frames 5");
		Assert.Equal("Failed to purchase Full Access", MsgBoxController.Instance.MessageText.text);
		Assert.True(GUIController.InteractivityLocked);
		Assert.False(GUIController.FULL_ACCESS);
		Assert.False(ServerModel().is_purchased);
		Run("send /GUIController OnClick_btn_Close");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void PaidPurchaseUnlocksReopensModelAndHidesProductInfo()
	{
		// Set before Home so the store answers this purchase as paid.
		UM_InAppPurchaseManager.TestAnswerPaid = true;
		Home();
		Run("send /GUIController OnClicked_RB_Draw");
		Assert.True(ProductInfoShown);
		Run("send /GUIController OnClick_btn_buy_full_access");
		Assert.Contains("MSGBOX: Full Access was successfully purchased!", Log);
		Assert.False(ProductInfoShown);
		Assert.False(CElabController.Instance.ProductInfoShown);
		Run("wait 15");
		Assert.True(ServerModel().is_purchased);
		Assert.True(GUIController.FULL_ACCESS);
		Assert.True(Find("/PanelsCanvas").activeSelf);
	}

	[Fact]
	public void LockedActionShowsProductInfoEscapeHidesItThenQuits()
	{
		Home();
		Run("send /GUIController OnClicked_RB_Draw");
		Assert.True(ProductInfoShown);
		Assert.False(Find("/DrawCanvas").activeSelf);
		// The first Escape only closes the product info; a second, with nothing open, quits.
		Run("key Escape");
		Assert.False(ProductInfoShown);
		Assert.False(Engine.QuitRequested);
		Run("key Escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ExpiredTrialShowsProductInfoInsteadOfTheModel()
	{
		// Written before Home so the app reads an expired trial at startup.
		StartupTests.WriteRecord(Path.Combine(DataDir, "trial", "tdata.bin"), -20, -1, 16);
		Home();
		Run("send /GUIController OnModelClick", "wait 15");
		Assert.True(ProductInfoShown);
		Assert.False(Find("/PanelsCanvas").activeSelf);
		Assert.Equal(0, Find("/HOLDER").transform.childCount);
	}
}
