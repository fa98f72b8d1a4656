// Stand-in for Prime31 Google in-app billing: answers as for a player who has not paid (billing supported, products listed with prices, no purchases, every purchase fails).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId, originalJson, signature;
	}

	public class GoogleSkuInfo
	{
		public string productId, priceCurrencyCode;
		public long priceAmountMicros;
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey)
		{
			Debug.Log("[GoogleIAB] init");
			PluginRunner.Later(GoogleIABManager.billingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			var infos = new List<GoogleSkuInfo>();
			for (int i = 0; i < skus.Length; i++)
				infos.Add(new GoogleSkuInfo { productId = skus[i], priceCurrencyCode = "EUR", priceAmountMicros = 990000 + i * 1000000L });
			PluginRunner.Later(() => GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), infos));
		}

		public static void purchaseProduct(string sku)
		{
			Debug.Log("[GoogleIAB] purchase " + sku);
			// Every purchase fails in this stub instead of going through Google Play's purchase
			// flow.
			PluginRunner.Later(() => GoogleIABManager.purchaseFailed("Billing unavailable: no payment can be made here", 3));
		}

		public static void consumeProduct(string sku)
		{
			Debug.Log("[GoogleIAB] consume " + sku);
			PluginRunner.Later(() => GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku));
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // never raised: billing is supported, the inventory query succeeds and no purchase goes through
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
#pragma warning restore CS0067
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void billingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void purchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
		internal static void consumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }

		internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			queryInventorySucceededEvent?.Invoke(purchases, skus);
		}
	}
}
