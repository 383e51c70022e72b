// Stand-in for the store (UnityEngine.Purchasing: IAPButton and its store manager), written from the
// callers in src/. It answers unpaid: every purchase fails unless a test has called
// StandInStore.MarkBought for that product. No payment, no receipt, no network.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	/// <summary>The stand-in store's state: only a test's own MarkBought call makes a purchase pass.</summary>
	public static class StandInStore
	{
		private static readonly HashSet<string> s_Bought = new HashSet<string>();

		public static void MarkBought(string productId) { s_Bought.Add(productId); }
		internal static bool IsBought(string productId) { return s_Bought.Contains(productId); }

		internal static void Reset()
		{
			s_Bought.Clear();
			IAPButton.IAPButtonStoreManager.Instance.StoreController = null;
			IAPButton.IAPButtonStoreManager.Instance.ExtensionProvider = null;
		}
	}

	public interface IStoreController {}
	public interface IExtensionProvider {}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
	}

	public enum PurchaseFailureReason { PaymentDeclined }

	/// <summary>On a purchase button: a tap buys productId; the result comes on the next frame.</summary>
	public class IAPButton : MonoBehaviour
	{
		public class OnPurchaseCompletedEvent : UnityEvent<Product> {}
		public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> {}

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		[System.NonSerialized] private bool m_Pending;

		void Awake()
		{
			IAPButtonStoreManager.Instance.Open();
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(() => m_Pending = true);
			}
		}

		void Update()
		{
			if (!m_Pending)
			{
				return;
			}
			m_Pending = false;
			Product product = new Product { definition = new ProductDefinition { id = productId } };
			if (StandInStore.IsBought(productId))
			{
				Debug.Log("[store] purchase complete: " + productId);
				onPurchaseComplete.Invoke(product);
			}
			else
			{
				Debug.Log("[store] purchase failed, unpaid: " + productId);
				onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public class IAPButtonStoreManager
		{
			public static IAPButtonStoreManager Instance { get; } = new IAPButtonStoreManager();

			public IStoreController StoreController { get; internal set; }
			public IExtensionProvider ExtensionProvider { get; internal set; }

			private class Store : IStoreController, IExtensionProvider {}

			private IAPButtonStoreManager() {}

			// The store starts when the first button wakes.
			internal void Open()
			{
				if (StoreController == null)
				{
					Store store = new Store();
					StoreController = store;
					ExtensionProvider = store;
					Debug.Log("[store] store started");
				}
			}
		}
	}
}
