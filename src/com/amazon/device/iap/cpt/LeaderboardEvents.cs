/*
 * Declares leaderboard time and audience scopes, and delegate types for Amazon in-app purchase
 * responses covering user data, purchase updates, purchases and product data.
 */
using UnityEngine;

public enum LeaderboardScope { GlobalAllTime, GlobalWeek, GlobalDay, FriendsAllTime }

namespace com.amazon.device.iap.cpt
{
	public delegate void GetUserDataResponseDelegate (GetUserDataResponse eventName);
	public delegate void GetPurchaseUpdatesResponseDelegate (GetPurchaseUpdatesResponse eventName);
	public delegate void PurchaseResponseDelegate (PurchaseResponse eventName);
	public delegate void GetProductDataResponseDelegate (GetProductDataResponse eventName);
}
