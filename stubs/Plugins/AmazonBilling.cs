// Stand-in for the Amazon billing plug-ins (AMN_*/SA_* manager and com.amazon.device.iap.cpt): answers as for a player who has not paid (products listed, no receipts, every purchase fails).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AMN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (!_instance)
			{
				var go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}

public class AMN_Result
{
	public bool isSuccess;
}

public class AMN_PurchaseResponse : AMN_Result
{
	public string Sku, Status;
}

public class AMN_GetProductDataResponse : AMN_Result { }

public class AMN_GetPurchaseProductsUpdateResponse : AMN_Result { }

public class SA_AmazonReceipt
{
	public string Sku;
}

public class SA_AmazonBillingManager : AMN_Singleton<SA_AmazonBillingManager>
{
	public List<SA_AmazonReceipt> listReceipts = new List<SA_AmazonReceipt>();
	public event Action<AMN_PurchaseResponse> OnPurchaseProductReceived;
	public event Action<AMN_GetProductDataResponse> OnGetProductDataReceived;
	public event Action<AMN_GetPurchaseProductsUpdateResponse> OnGetPurchaseProductsUpdatesReceived;

	public void Initialize()
	{
		Debug.Log("[AmazonBilling] initialize");
		PluginRunner.Later(() =>
		{
			OnGetProductDataReceived?.Invoke(new AMN_GetProductDataResponse { isSuccess = true });
			PurchaseUpdatesReceived(new AMN_GetPurchaseProductsUpdateResponse { isSuccess = true });
		});
	}

	public void Purchase(string sku)
	{
		Debug.Log("[AmazonBilling] purchase " + sku);
		// In this stub every purchase answers with status FAILED, while the Amazon plug-in passes
		// it to the Amazon store and reports that store's answer.
		PluginRunner.Later(() => PurchaseProductReceived(new AMN_PurchaseResponse { Sku = sku, Status = "FAILED" }));
	}

	internal void PurchaseProductReceived(AMN_PurchaseResponse response) { OnPurchaseProductReceived?.Invoke(response); }
	internal void PurchaseUpdatesReceived(AMN_GetPurchaseProductsUpdateResponse response) { OnGetPurchaseProductsUpdatesReceived?.Invoke(response); }
}

namespace com.amazon.device.iap.cpt
{
	public class AmazonException : Exception { }
	public class GetUserDataResponse { }
	public class GetPurchaseUpdatesResponse { }
	public class PurchaseResponse { }
	public class GetProductDataResponse { }
}

namespace com.amazon.device.iap.cpt.json
{
	public static class Json
	{
		// JSON text to Dictionary<string, object>, List<object>, string, long, double, bool or null; null if the text is not JSON.
		public static object Deserialize(string json)
		{
			try
			{
				var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
				return Plain(JToken.ReadFrom(reader));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Plain(JToken token)
		{
			if (token is JObject o)
			{
				var dict = new Dictionary<string, object>();
				foreach (var p in o.Properties()) dict[p.Name] = Plain(p.Value);
				return dict;
			}
			if (token is JArray a)
			{
				var list = new List<object>();
				foreach (var item in a) list.Add(Plain(item));
				return list;
			}
			return ((JValue)token).Value;
		}
	}
}
