// Stand-in for the Telvelix.IAP billing service: it answers unpaid, and only a test's own call makes it paid.
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Telvelix.IAP
{
	public enum Error { NotInitialized, UserCancelled, PurchaseFailed }

	public interface IPurchaseListener
	{
		void OnInitSuccess();
		void OnInitFailure(Error reason);
		void OnPurchaseSuccess(Product product);
		void OnPurchaseFailure(Error reason);
	}

	public class IAPStore
	{
		static IAPStore instance;
		readonly List<IPurchaseListener> listeners = new List<IPurchaseListener>();
		bool paid;
		bool owned;

		public static IAPStore Instance { get { return instance ?? (instance = new IAPStore()); } }

		/// <summary>For tests only: a store whose purchases go through, or one that is unpaid and owns nothing again.</summary>
		public void SetPaidForTest(bool value)
		{
			paid = value;
			if (!value) owned = false;
		}

		public void InitializeAndRegisterListener(IPurchaseListener listener)
		{
			if (!listeners.Contains(listener)) listeners.Add(listener);
			listener.OnInitSuccess();
		}

		public void RemoveListener(IPurchaseListener listener) { listeners.Remove(listener); }

		/// <summary>Premium is owned only after a purchase went through.</summary>
		public bool HasPremium() { return paid && owned; }

		public void PurchasePremium()
		{
			if (!paid)
			{
				foreach (IPurchaseListener l in listeners.ToArray()) l.OnPurchaseFailure(Error.PurchaseFailed);
				return;
			}
			owned = true;
			Product product = new Product { id = "premium", metadata = new ProductMetadata { localizedPrice = 2.99m, isoCurrencyCode = "USD", localizedPriceString = "$2.99" } };
			foreach (IPurchaseListener l in listeners.ToArray()) l.OnPurchaseSuccess(product);
		}
	}
}
