// Stand-in for the Unibill billing plug-in (Unibill, Unibill.Impl.MiniJSON): it reads the purchasable
// inventory from the game's Resources, raises its ready event as UnibillHelper expects, and answers
// unpaid: no purchase count, and no purchase or restore unless a test delivers one to UnibillHelper
// itself. Not Unibill's code.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Unibill
{
	public enum UnibillState { SUCCESS, CRITICAL_ERROR }

	public enum PurchaseFailureReason { BILLER_NOT_READY, BILLING_UNAVAILABLE, ITEM_ALREADY_OWNED, ITEM_UNAVAILABLE, INVALID_RECEIPT, USER_CANCELLED, PAYMENT_DECLINED, UNKNOWN }

	public class PurchasableItem
	{
		public string LocalId;
		public string receipt;
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;
	}

	public class PurchaseFailedEvent
	{
		public PurchaseFailureReason Reason;
	}

	public interface IAppleExtensions
	{
		event Action<string> onAppReceiptRefreshed;
		event Action onAppReceiptRefreshFailed;
	}

	class AppleExtensions : IAppleExtensions
	{
		public event Action<string> onAppReceiptRefreshed { add { } remove { } }
		public event Action onAppReceiptRefreshFailed { add { } remove { } }
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<PurchasableItem> onPurchaseDeferred;

		public static PurchasableItem[] AllPurchasableItems { get; private set; }

		// reads the inventory: {"items": [{"id": ...}, ...]}
		public static void Initialise(object unused)
		{
			TextAsset inventory = (TextAsset)Resources.Load("unibillInventory.json");
			List<PurchasableItem> items = new List<PurchasableItem>();
			if (inventory != null)
				foreach (JsonElement item in JsonDocument.Parse(inventory.text).RootElement.GetProperty("items").EnumerateArray())
					items.Add(new PurchasableItem { LocalId = item.GetProperty("id").GetString(), receipt = string.Empty });
			AllPurchasableItems = items.ToArray();
			if (onBillerReady != null) onBillerReady(items.Count > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
		}

		public static int GetPurchaseCount(PurchasableItem item) { return 0; }

		public static IAppleExtensions getAppleExtensions() { return new AppleExtensions(); }
	}
}

namespace Unibill.Impl
{
	public static class MiniJSON
	{
		// JSON text to dictionaries, lists, strings, doubles, booleans and nulls; null for bad text
		public static object jsonDecode(string json)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Value(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement i in e.EnumerateArray()) l.Add(Value(i));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
