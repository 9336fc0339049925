// Stand-in for the Soomla store SDK (billing): it holds the game's store assets and answers
// unpaid. Buying an item that the assets hold reports the purchase cancelled; any other id throws,
// as the store does. A paid purchase happens only when a test raises StoreEvents.OnMarketPurchase.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public abstract class PurchasableVirtualItem
	{
		public string Name;
		public string ItemId;

		protected PurchasableVirtualItem(string name, string itemId)
		{
			Name = name;
			ItemId = itemId;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string itemId) : base(name, itemId) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId) : base(name, itemId) { }
	}

	public interface IStoreAssets
	{
		VirtualGood[] GetGoods();
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized;
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
	}

	public static class SoomlaStore
	{
		internal static IStoreAssets assets;
		public static int restoreRequests;

		public static bool Initialize(IStoreAssets storeAssets)
		{
			assets = storeAssets;
			if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		public static void RestoreTransactions() => restoreRequests++;

		internal static void Reset()
		{
			assets = null;
			restoreRequests = 0;
			StoreEvents.OnSoomlaStoreInitialized = null;
			StoreEvents.OnMarketPurchase = null;
			StoreEvents.OnMarketPurchaseCancelled = null;
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			VirtualGood item = SoomlaStore.assets == null ? null : Array.Find(SoomlaStore.assets.GetGoods(), g => g.ItemId == itemId);
			if (item == null) throw new InvalidOperationException("Couldn't find a VirtualItem with itemId: " + itemId);
			if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(item);
		}
	}
}
