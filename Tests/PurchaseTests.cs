/*
 * Tests the billing object that Splash creates. Billing restarts the game for one store and
 * returns its UnibillHelper. Purchase hands the helper a purchase event directly and runs two
 * frames before reading the message. The tests cover the inventory's three items, billing turning
 * itself off without an inventory or on Desktop, receipts refused by each store's check or by the
 * server, a locked restore, failure and deferral messages, and a bad refreshed Apple receipt.
 */
using System;
using System.IO;
using System.Linq;
using Unibill;
using UnityEngine;
using Xunit;

public class PurchaseTests : Game
{
	UnibillHelper Billing(AppStore store)
	{
		// Resets the statics a previous store left behind before the restart.
		UnibillHelper.IAPready = false;
		GUIAbout.messageString = string.Empty;
		Start(store);
		Do("wait 1");
		return Engine.Objects.Single(o => o.name == "Billing").GetComponent<UnibillHelper>();
	}

	// a purchase that the store reports, as only a test delivers it
	static string Purchase(UnibillHelper helper, string receipt)
	{
		// Marks the purchase as started by the player. With this flag false, as further down, even
		// a non-empty receipt gets the empty-receipt message.
		UnibillHelper.purchaseInitiated = true;
		GUIAbout.messageString = string.Empty;
		helper.onPurchased(new PurchaseEvent { PurchasedItem = UnibillHelper.items[0], Receipt = receipt });
		Engine.Frame();
		Engine.Frame();
		return GUIAbout.messageString;
	}

	[Fact]
	public void BillingStartsFromTheInventoryWithItsThreeItems()
	{
		Billing(AppStore.GooglePlayStore);
		Assert.True(GUIAbout.unibill && UnibillHelper.IAPready);
		Assert.Equal(new[] { "com.quabetix.domino.fullgame", "com.quabetix.domino.tokens", "com.quabetix.domino.subscription" }, UnibillHelper.items.Select(i => i.LocalId));
	}

	[Fact]
	public void WithoutTheInventoryBillingSwitchesItselfOff()
	{
		string inventory = Path.Combine(AppContext.BaseDirectory, "Resources", "unibillInventory.json");
		// The finally block puts the inventory back even when Billing throws, so later tests still
		// find it.
		File.Move(inventory, Path.Combine(folder, "inventory"));
		try {
			Billing(AppStore.AmazonAppstore);
		} finally {
			File.Move(Path.Combine(folder, "inventory"), inventory);
		}
		Assert.False(Engine.Objects.Single(o => o.name == "Billing").activeSelf);
		Assert.False(UnibillHelper.IAPready);
	}

	[Fact]
	public void ADesktopBuildHasNoBilling()
	{
		Billing(AppStore.Desktop);
		Assert.False(GUIAbout.unibill || UnibillHelper.IAPready);
	}

	[Fact]
	public void ReceiptsFailTheStoresCheckOrAreRefusedByTheValidationServer()
	{
		UnibillHelper helper = Billing(AppStore.SamsungAppstore);
		// Samsung: a 64-character receipt reaches the server and is rejected, "short" fails the
		// local check, and an empty receipt is reported as empty.
		Assert.Equal("The purchase receipt was rejected by the server.", Purchase(helper, new string('a', 64)));
		Assert.Equal("The purchase receipt could not be verified.", Purchase(helper, "short"));
		Assert.Equal("The purchase receipt is empty.", Purchase(helper, string.Empty));
		UnibillHelper.purchaseInitiated = false;
		helper.onPurchased(new PurchaseEvent { PurchasedItem = UnibillHelper.items[0], Receipt = "short" });
		Engine.Frame();
		Assert.Equal("The purchase receipt is empty.", GUIAbout.messageString);

		helper = Billing(AppStore.AmazonAppstore);
		// Amazon: a receipt with userId, receiptId and sku goes to the server. Without sku it
		// fails before reaching the server.
		Assert.Equal("The purchase receipt was rejected by the server.", Purchase(helper, "{\"userId\": \"u1\", \"receiptId\": \"r1\", \"sku\": \"full\"}"));
		Assert.Equal("The purchase receipt could not be verified.", Purchase(helper, "{\"userId\": \"u1\", \"receiptId\": \"r1\"}"));

		helper = Billing(AppStore.AppleAppStore);
		Assert.Equal("The purchase receipt could not be verified.", Purchase(helper, "not a receipt"));
		// Apple: neither non-Base64 text nor the Base64 of three bytes can be verified, and
		// neither unlocks the game or adds koins.
		Assert.Equal("The purchase receipt could not be verified.", Purchase(helper, Convert.ToBase64String(new byte[] { 1, 2, 3 })));
		Assert.False(GUIAbout.unlocked);
		Assert.Equal(0, GUIAbout.koins);
	}

	[Fact]
	public void ALockedRestoreAsksTheServerDirectlyAndIsRefusedOrUnreachable()
	{
		UnibillHelper helper = Billing(AppStore.GooglePlayStore);
		// A restore while locked asks the server directly. The server first answers with no
		// purchase found; then, with nothing listening on port 1, the server is unreachable.
		helper.onTransactionsRestored(true);
		Engine.Frame();
		Assert.Equal("No previous purchase was found for this device.", GUIAbout.messageString);
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:1");
		helper.onTransactionsRestored(true);
		Engine.Frame();
		Assert.Equal("Could not verify your purchase. Check your Internet connection.", GUIAbout.messageString);
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void FailuresAndDeferralsAreTold()
	{
		UnibillHelper helper = Billing(AppStore.GooglePlayStore);
		string[] keys = { "IAPSystemNotReady", "IAPSystemNotAvailable", "IAPPressRestore", "IAPItemNotAvailable", "IAPInvalidReceipt", "IAPPurchaseCancelled", "IAPPaymentDeclined", "IAPUnknownError" };
		for (int reason = 0; reason < keys.Length; reason++) {
			GUIAbout.showOK = false;
			// Reasons 0 to 7 are cast in order, and each must show the text of the matching key
			// and the OK button.
			helper.onFailed(new PurchaseFailedEvent { Reason = (PurchaseFailureReason)reason });
			Assert.Equal(LanguageManager.GetText(keys[reason]), GUIAbout.messageString);
			Assert.True(GUIAbout.showOK);
		}
		helper.onDeferred(UnibillHelper.items[1]);
		Assert.Equal("Your purchase is waiting for approval.", GUIAbout.messageString);
	}

	[Fact]
	public void ARefreshedAppleReceiptThatFailsItsCheckDeactivates()
	{
		UnibillHelper helper = Billing(AppStore.AppleAppStore);
		UnibillHelper.doDeactivate = false;
		// A refreshed receipt that fails its check sets doDeactivate. Within 5 s the Game level is
		// loaded and the flag is cleared again.
		helper.onAppReceiptRefreshed("not a receipt");
		Assert.True(UnibillHelper.doDeactivate);
		Assert.StartsWith("level Game", Do("wait 5"));
		Assert.False(UnibillHelper.doDeactivate);
	}
}
