// Stand-in for the Soomla store SDK: the virtual economy kept in store.txt in the data folder; a purchase with money answers unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Soomla.Store
{
	/// <summary>The game's catalogue, handed to SoomlaStore.Initialize.</summary>
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
	}

	public abstract class VirtualItem
	{
		public readonly string Name, Description, ItemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public abstract class PurchaseType { }

	/// <summary>Paid for with Amount of the virtual item TargetItemId.</summary>
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public readonly string TargetItemId;
		public readonly int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}
	}

	/// <summary>Paid for with money (billing).</summary>
	public class PurchaseWithMarket : PurchaseType
	{
		public readonly string ProductId;
		public readonly double Price;

		public PurchaseWithMarket(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public readonly PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
	}

	public static class SoomlaStore
	{
		internal static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();
		internal static bool BillingPaid;

		/// <summary>Tests only: purchases with money are paid (true) or answered unpaid (false, the default).</summary>
		public static void SetBillingPaidForTests(bool paid) => BillingPaid = paid;

		public static void Initialize(IStoreAssets assets)
		{
			Items.Clear();
			foreach (VirtualItem item in assets.GetCurrencies().Concat<VirtualItem>(assets.GetGoods()))
			{
				Items[item.ItemId] = item;
			}
			StoreInventory.RefreshLocalInventory();
			Console.WriteLine("[store] initialized: " + Items.Count + " items, balances in " + StoreInventory.FilePath);
		}
	}

	public static class StoreInventory
	{
		static Dictionary<string, int> balances;
		static string loadedFrom;

		internal static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath ?? ".", "store.txt");

		static Dictionary<string, int> Balances
		{
			get
			{
				if (balances == null || loadedFrom != FilePath)
				{
					RefreshLocalInventory();
				}
				return balances;
			}
		}

		public static void RefreshLocalInventory()
		{
			loadedFrom = FilePath;
			balances = new Dictionary<string, int>();
			if (!File.Exists(loadedFrom))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(loadedFrom))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int balance))
				{
					balances[line.Substring(0, eq)] = balance;
				}
			}
		}

		public static int GetItemBalance(string itemId)
		{
			return itemId != null && Balances.TryGetValue(itemId, out int balance) ? balance : 0;
		}

		public static void GiveItem(string itemId, int amount)
		{
			if (amount != 0)
			{
				Console.WriteLine("[store] give " + itemId + " " + amount + " -> " + Change(itemId, amount));
			}
		}

		public static void TakeItem(string itemId, int amount)
		{
			if (amount != 0)
			{
				Console.WriteLine("[store] take " + itemId + " " + amount + " -> " + Change(itemId, -amount));
			}
		}

		/// <summary>A good priced in a virtual item: its balance covers the price. A market item: only when billing is paid.</summary>
		public static bool CanAfford(string itemId)
		{
			PurchasableVirtualItem item = Find(itemId);
			if (item == null)
			{
				return false;
			}
			if (item.PurchaseType is PurchaseWithVirtualItem price)
			{
				return GetItemBalance(price.TargetItemId) >= price.Amount;
			}
			return SoomlaStore.BillingPaid;
		}

		public static void BuyItem(string itemId, string payload)
		{
			PurchasableVirtualItem item = Find(itemId);
			// An unknown item prints and returns here, unlike Soomla, which throws
			// VirtualItemNotFoundException.
			if (item == null)
			{
				Console.WriteLine("[store] buy " + itemId + ": no such item");
				return;
			}
			if (item.PurchaseType is PurchaseWithVirtualItem price)
			{
				if (GetItemBalance(price.TargetItemId) < price.Amount)
				{
					Console.WriteLine("[store] buy " + itemId + ": not enough " + price.TargetItemId);
					return;
				}
				Change(price.TargetItemId, -price.Amount);
				Console.WriteLine("[store] buy " + itemId + " for " + price.Amount + " " + price.TargetItemId + " -> " + Change(itemId, 1));
			}
			else if (!SoomlaStore.BillingPaid)
			{
				Console.WriteLine("[store] billing " + itemId + ": unpaid, nothing bought");
				return;
			}
			else
			{
				// Billing completes at once and the purchase event fires in the same call, unlike
				// Soomla, which raises it later when the market answers.
				Console.WriteLine("[store] billing " + itemId + ": paid -> " + Change(itemId, 1));
			}
			StoreEvents.OnItemPurchased?.Invoke(item, payload);
		}

		static PurchasableVirtualItem Find(string itemId)
		{
			return itemId != null && SoomlaStore.Items.TryGetValue(itemId, out VirtualItem item) ? item as PurchasableVirtualItem : null;
		}

		static int Change(string itemId, int amount)
		{
			Dictionary<string, int> all = Balances;
			all.TryGetValue(itemId, out int balance);
			all[itemId] = balance + amount;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
			File.WriteAllLines(loadedFrom, all.Select(kv => kv.Key + "=" + kv.Value));
			return balance + amount;
		}
	}
}
