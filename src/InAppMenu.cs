/*
 * Runs an audio-only in-app purchase menu for either the Amazon or the Google Play store, picked
 * by GameController.Amazon_Store. Init must run first: it claims the singleton, hooks the store
 * events and starts billing. On Google, billing support triggers an inventory query, and a
 * successful product list (or Amazon product data) reaches onProductsReceived, whose handler
 * builds the menu tree and sets started so Update reads input. Validating a node calls
 * purchaseProduct, store callbacks funnel into onPurchase, and its handler credits lives or the
 * viesinfinies unlock and then calls onExit. Most spoken cues are queued on the shared sequencer
 * seq and played one-shot on the game's SFX source.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using datastructure;
using Prime31;


public class InAppMenu : MonoBehaviour {

	/// <summary>
	/// Gets one root child per product, and each node's data[0] holds the store product id that
	/// OnMenuElementValidate reads back.
	/// </summary>
	protected TreeStructure menuTree;
	public List<Sound> menuSounds;
	/// <summary>
	/// Assigned only in StartMenu, so code that queues sounds on it relies on the menu having been
	/// built.
	/// </summary>
	protected CoroutineSequencer seq;
	protected AudioSource source;
	protected GameController game;
	protected InputController input;
	/// <summary>
	/// Gates Update's input handling: set true once the menu is built, and false on validate, on
	/// front-exit and in OnRecoverInfiniteLives.
	/// </summary>
	private bool started = false;

	// Singleton
	public static InAppMenu instance;

	/// <summary>
	/// Raised with true when product data arrives and false when the query fails; Init adds
	/// HandleProductReceived.
	/// </summary>
	public delegate void OnProductsReceived(bool success);
	public OnProductsReceived onProductsReceived;
	/// <summary>
	/// Status is compared to "success", "failed" or "cancelled"; passing callExitCode false credits
	/// a restored purchase without leaving the menu.
	/// </summary>
	public delegate void OnPurchase(string statut, string id, bool callExitCode = true);
	public OnPurchase onPurchase;


	/// <summary>
	/// Last id passed to purchaseProduct, read back when the store reports an already-owned item.
	/// </summary>
	private string _productPurchaseID;
	/// <summary>
	/// SKU details kept from the Google inventory query so consumePurchaseSucceededEvent can look
	/// up price and currency.
	/// </summary>
	private List<GoogleSkuInfo> _skus;

	// optional actions to call
	public Action onExit; // call function onExit to call external script callback

	/// <summary>
	/// Action that moves down into the selected node; sayAgain below replays the current node's
	/// prompt.
	/// </summary>
	private InputActionName inputValidate = InputActionName.DRAW;
	private InputActionName sayAgain = InputActionName.TAP;

	/// <summary>
	/// Must run before any purchase. A second instance destroys only this component and returns
	/// before subscribing to anything. Store events are subscribed before the store is initialised,
	/// so callbacks raised by initialisation reach this object; on Google, requestProductDatas is
	/// reached through billingSupportedEvent.
	/// </summary>
	public void Init(){

		if (instance == null) {
			instance = this;
		}
		else {
			Destroy(this);
			return;
		}

		game = GameController.current;
		input = game.input;
		source = game.audioSFX;
		menuTree = new TreeStructure();

		// Set OnAnyValidate, it will be called every time we select a node.
		menuTree.onAnyValidate = (node) => {
			seq.AddPlay(PlaySoundCoroutine("selection", false, -0.3f));
		};

		if (GameController.Amazon_Store) {
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnPurchaseProductReceived += OnPurchaseProductReceived;
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnGetProductDataReceived += OnGetProductDataReceived;
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnGetPurchaseProductsUpdatesReceived += OnGetPurchaseProductsUpdatesReceived;
		}
		else {
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += productListRequestFailedEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}

		if (GameController.Amazon_Store) {
			AMN_Singleton<SA_AmazonBillingManager>.instance.Initialize();
		}
		else {
			var key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			GoogleIAB.init( key );
		}
		
		onProductsReceived += HandleProductReceived;
		onPurchase += HandlePurchase;
	}

	/// <summary>
	/// Only "success" credits anything; any other status plays the unavailable message and exits
	/// through CantBuy. Consumable ids add 2, 5, 10 or 20 to boughtLives and write the stats, while
	/// the viesinfinies id marks the user logged in and syncs. An unknown id with "success" credits
	/// nothing but still exits.
	/// </summary>
	void HandlePurchase (string status, string id, bool callExitCode = true)
	{
		Debug.Log("[InAppMenu] purchase... "+status);
		bool goldUnlocked = false;
		string goldSoundName = string.Empty;
		if (status == "success") {
			// Analytics labels use EN for English and FR for every other language.
			string lang = (game.gameData.lang == Lang.EN) ? "EN" : "FR";
			switch (id) {
				case "com.velrania.ablindlegend.viesinfinies":
					Debug.Log("vies infinies OK !!");
					GameController.USER_LOGGED_IN = true;
					game.gameData.isLoggedIn = true;
					game.gameData.Sync();
					game.analytics.SendEvent(
						"inapp", "buy", lang+"_gold"
						);
					GAnalytics.gua.sendEventHit("inapp", "buy", lang + "_gold", -1);
					goldUnlocked = true;
					goldSoundName = "inappGoldUnlocked";
				break;
				case "com.velrania.ablindlegend.vies0":
					game.gameData.stats.boughtLives += 2;
					game.gameData.WriteFULLStats();
					game.analytics.SendEvent(
						"inapp", "buy", lang+"_2_vies"
						);
					GAnalytics.gua.sendEventHit("inapp", "buy", lang + "_2_vies", -1);
				break;
				case "com.velrania.ablindlegend.vies1":
					game.gameData.stats.boughtLives += 5;
					game.gameData.WriteFULLStats();
					game.analytics.SendEvent(
						"inapp", "buy", lang+"_5_vies"
						);
					GAnalytics.gua.sendEventHit("inapp", "buy", lang + "_5_vies", -1);
				break;
				case "com.velrania.ablindlegend.vies2":
					game.gameData.stats.boughtLives += 10;
					game.gameData.WriteFULLStats();
					game.analytics.SendEvent(
						"inapp", "buy", lang+"_10_vies"
						);
					GAnalytics.gua.sendEventHit("inapp", "buy", lang + "_10_vies", -1);
				break;
				case "com.velrania.ablindlegend.vies3":
					game.gameData.stats.boughtLives += 20;
					game.gameData.WriteFULLStats();
					game.analytics.SendEvent(
						"inapp", "buy", lang+"_20_vies"
						);
					GAnalytics.gua.sendEventHit("inapp", "buy", lang + "_20_vies", -1);
				break;
			}
			// Handling transaction here
			if (callExitCode) {
				// For the viesinfinies unlock the gold sound and the exit are both queued on seq,
				// so onExit waits for the sound; other products exit at once.
				if (goldUnlocked && !string.IsNullOrEmpty(goldSoundName)) {
					seq.AddPlay( PlaySoundCoroutine(goldSoundName, false, -0.3f) );
					seq.AddPlay( CallOnExitCoroutine());
				}
				else if (onExit != null) {
					onExit();
				}
			}
		} else {
			StartCoroutine(CantBuy());
		}
	}

	/// <summary>
	/// Waits one frame, and when queued after a sound on seq it runs once that sound's wait is
	/// over.
	/// </summary>
	protected IEnumerator CallOnExitCoroutine () {
		yield return null;
		if (onExit != null) {
			onExit();
		}
	}

	/// <summary>
	/// Each success call adds a fresh set of product nodes to the same root; a failure plays the
	/// unavailable message and exits.
	/// </summary>
	void HandleProductReceived (bool success)
	{
		if (success) {
			StartMenu ();
		} else {
			StartCoroutine(CantBuy());
		}
	}

	/// <summary>
	/// Waits for the whole unavailable message (clip length minus 0.3 s) before calling onExit.
	/// </summary>
	IEnumerator CantBuy ()
	{
		yield return StartCoroutine(PlaySoundCoroutine("achatindisponible", false, -0.3f) );
		if (onExit != null) {
			onExit();
		}

	}

	/// <summary>
	/// Adds the products in spoken order: gold first, then 2 lives (Google only), 5, 10 and 20.
	/// Each node's onSelect speaks its own prompt and onValidate starts the purchase. The lambdas
	/// read seq only when invoked, so assigning it after them is enough; init and Down are called
	/// only once every child exists.
	/// </summary>
	void StartMenu ()
	{
		TreeNode node = null;
		node = new TreeNode();
		node.name = "inappGold";
		node.data = new object[1] {
			"com.velrania.ablindlegend.viesinfinies"
		};
		node.onSelect = (n) => {
			seq.AddPlay( PlaySoundCoroutine("inappGold", false, -0.3f));
		};
		node.onValidate = OnMenuElementValidate;
		
		menuTree.root.AddChild(node);

		// No more vie0 since Google Pack and Amazon 
		if (!GameController.Amazon_Store) {
			node = new TreeNode();
			node.name = "inapp2";
			node.data = new object[1] {
				"com.velrania.ablindlegend.vies0"
			};
			node.onSelect = (n) => {
				seq.AddPlay( PlaySoundCoroutine("inapp2", false, -0.3f));
			};
			node.onValidate = OnMenuElementValidate;
			menuTree.root.AddChild(node);
		}
		node = new TreeNode();
		node.name = "inapp5";
		node.data = new object[1] {
			"com.velrania.ablindlegend.vies1"
		};
		node.onSelect = (n) => {
			seq.AddPlay( PlaySoundCoroutine("inapp5", false, -0.3f));
		};
		node.onValidate = OnMenuElementValidate;
		menuTree.root.AddChild(node);

		node = new TreeNode();
		node.name = "inapp10";
		node.data = new object[1] {
			"com.velrania.ablindlegend.vies2"
		};
		node.onSelect = (n) => {
			seq.AddPlay( PlaySoundCoroutine("inapp10", false, -0.3f));
		};
		node.onValidate = OnMenuElementValidate;
		menuTree.root.AddChild(node);

		node = new TreeNode();
		node.name = "inapp20";
		node.data = new object[1] {
			"com.velrania.ablindlegend.vies3"
		};
		node.onSelect = (n) => {
			seq.AddPlay( PlaySoundCoroutine("inapp20", false, -0.3f));
		};
		node.onValidate = OnMenuElementValidate;
		menuTree.root.AddChild(node);

		seq = CoroutineSequencer.CreateSequencer(gameObject, false);
		menuTree.init();
		menuTree.Down(false);
		started = true;
	}

	/// <summary>
	/// Only stops Update from reading menu input.
	/// </summary>
	void OnRecoverInfiniteLives (TreeNode node)
	{
		started = false;
	}

	IEnumerator ExitCoroutine ()
	{
		yield return null;
		if (onExit != null) {
			onExit();
		}
	}

	/// <summary>
	/// Clears started first so no more menu input is handled while the store processes the
	/// purchase.
	/// </summary>
	void OnMenuElementValidate (TreeNode node)
	{
		started = false;
		purchaseProduct(node.data[0].ToString());
	}
	/// <summary>
	/// Events
	/// </summary>

	void billingSupportedEvent()
	{
		// Google only: supported billing leads straight to the inventory query, whose result
		// builds the menu.
		Debug.Log( "billingSupportedEvent" );

		// get all available products
		requestProductDatas();

	}


	void billingNotSupportedEvent( string error )
	{
		// Without billing the player hears the unavailable message and the menu exits.
		Debug.Log( "billingNotSupportedEvent: " + error );
		StartCoroutine(CantBuy());

	}
	
	public bool canMakePayements()
	{
		// Always reports true; no store is consulted.
		return true;
	}
	
	public void requestProductDatas()
	{
		// A product missing from this list gets no SKU entry, so consumePurchaseSucceededEvent
		// sends no analytics transaction for it.
		string[] skus = new string[] {
			"com.velrania.ablindlegend.viesinfinies",
			"com.velrania.ablindlegend.vies0",
			"com.velrania.ablindlegend.vies1",
			"com.velrania.ablindlegend.vies2",
			"com.velrania.ablindlegend.vies3"
		};
		GoogleIAB.queryInventory(skus);
	}
	
	
	public void purchaseProduct(string id = "com.velrania.ablindlegend.vies1")
	{
		// Stored before calling the store so purchaseFailedEvent and OnPurchaseProductReceived
		// know which product was requested.
		_productPurchaseID = id;
		if (GameController.Amazon_Store) {
			AMN_Singleton<SA_AmazonBillingManager>.instance.Purchase(id);
		}
		else {
			GoogleIAB.purchaseProduct( id );
		}
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		// An owned viesinfinies purchase is credited with callExitCode false, so the menu still
		// opens afterwards through onProductsReceived(true).
		foreach (var item in purchases) {
			if (item.productId == "com.velrania.ablindlegend.viesinfinies") {
				onPurchase("success", item.productId, false);
			}
		}
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
		_skus = skus;
		onProductsReceived(true);
	}

	void OnGetProductDataReceived (AMN_GetProductDataResponse result)
	{
		// Amazon: any product data response counts as success; the result is not inspected.
		onProductsReceived(true);
	}


	void productListRequestFailedEvent( string error )
	{
		Debug.Log( "productListRequestFailedEvent: " + error );
		onProductsReceived(false);
	}

	void purchaseFailedEvent( string error, int response = 0)
	{
		Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response);
		// Google Play's billing response 7 means the item is already owned: a consumable is
		// purchased again under the same id, while viesinfinies simply exits. Any other failure
		// reports "failed", which plays the unavailable message.
		if(response == 7)
		{
			Debug.Log("already owned item!!");
			// si déjà acheté, on upgrade.
			if(_productPurchaseID != "com.velrania.ablindlegend.viesinfinies"){
				purchaseProduct(_productPurchaseID);
			}
			else {
				if (onExit != null) {
					onExit();
				}
			}
		}
		else
		{
			onPurchase("failed", string.Empty);
		}
	}

	void purchaseCancelledEvent( string error )
	{
		Debug.Log( "purchaseCancelledEvent: " + error );
		// HandlePurchase treats "cancelled" like any other non-success status.
		onPurchase("cancelled", string.Empty);

	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);

		// Handling infinite life
		if(purchase.productId == "com.velrania.ablindlegend.viesinfinies"){
			onPurchase("success", purchase.productId);
		}
		else {
			GoogleIAB.consumeProduct(purchase.productId);
		}

	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);
		// priceAmountMicros counts millionths of the currency unit, so 2990000 becomes 2.99 in
		// priceCurrencyCode. With no matching SKU no transaction is sent, but the purchase is
		// still credited below.
		foreach (var item in _skus) {
			if(item.productId == purchase.productId){
				UnityEngine.Analytics.Analytics.Transaction(
					purchase.productId,
					Convert.ToDecimal(item.priceAmountMicros) / 1000000,
					item.priceCurrencyCode,
					purchase.originalJson,
					purchase.signature
					);
				break;
			}
		}
		onPurchase("success", purchase.productId);
	}

	void consumePurchaseFailedEvent( string error )
	{
		// Only logs; the consumable is not credited.
		Debug.Log ("consumePurchaseFailedEvent: " + error );
	}


	void OnPurchaseProductReceived (AMN_PurchaseResponse result) {
		// Amazon: a failure with status ALREADY_PURCHASED for viesinfinies is treated as success,
		// restoring the unlock; other failures report "cancelled".
		if (result.isSuccess) {
			onPurchase("success", result.Sku);
		} 
		else {
			if (_productPurchaseID == "com.velrania.ablindlegend.viesinfinies" && result.Status == "ALREADY_PURCHASED") {
				onPurchase("success", _productPurchaseID);
			}
			else {
				onPurchase("cancelled", string.Empty);
			}
		}
	}

	void OnGetPurchaseProductsUpdatesReceived (AMN_GetPurchaseProductsUpdateResponse result) {
		// Credits viesinfinies once for each matching receipt in the manager's list, each time
		// with the default exit behaviour.
		foreach (SA_AmazonReceipt receipt in AMN_Singleton<SA_AmazonBillingManager>.instance.listReceipts) {
			if (receipt.Sku == "com.velrania.ablindlegend.viesinfinies") {
				onPurchase("success", receipt.Sku);
			}
		}
	}

	/// <summary>
	/// Handles at most one of right, left, front and validate per frame, in that priority; each
	/// first stops the current speech and the sequencer before queuing its cue. Right and left act
	/// only when the tree has a neighbour, and front leaves the menu. Validate returns early, so
	/// say-again is skipped then; otherwise say-again replays the current node's onSelect only
	/// while seq is idle.
	/// </summary>
	void Update () {
		if (started) {
			if(input.justDid(InputActionName.ATTACK_RIGHT) != null && (menuTree.HasRight())){
				source.Stop();
				seq.StopSequence();
				seq.AddPlay( PlaySoundCoroutine("gauche-droite", false, -0.3f));
				menuTree.Right (false);
			}
			else if (input.justDid(InputActionName.ATTACK_LEFT) != null && (menuTree.HasLeft())) {
				source.Stop();
				seq.StopSequence();
				seq.AddPlay( PlaySoundCoroutine("droite-gauche", false, -0.3f));
				menuTree.Left (false);
			}
			else if (input.justDid(InputActionName.ATTACK_FRONT) != null) {
				source.Stop();
				seq.StopSequence();
				seq.AddPlay( PlaySoundCoroutine("retour", false, -0.3f));
				started = false;
				if (onExit != null) {
					onExit();
				}
			}
			else if (input.justDid(inputValidate) != null)
			{
				source.Stop();
				seq.StopSequence();
				seq.AddPlay( PlaySoundCoroutine("selection", false, -0.3f));
				menuTree.Down(false);
				return;
			}

			// say again
			if (input.justDid(sayAgain) != null && !seq.isPlaying)
			{
				menuTree.currentNode.onSelect(menuTree.currentNode);
				return;
			}
		}
	}

	void OnDestroy () {
		// Removes the handlers Init added, choosing the store by the same flag, and clears the
		// singleton only if it is this instance.
		if (GameController.Amazon_Store) {
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnPurchaseProductReceived -= OnPurchaseProductReceived;
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnGetProductDataReceived -= OnGetProductDataReceived;
			AMN_Singleton<SA_AmazonBillingManager>.instance.OnGetPurchaseProductsUpdatesReceived -= OnGetPurchaseProductsUpdatesReceived;
		}
		else {
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= productListRequestFailedEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

		if (instance == this) {
			instance = null;
		}
		Destroy (seq);
	}

	/// <summary>
	/// Plays at once, not through seq, and returns a coroutine started on the game controller that
	/// waits the clip length before onComplete; clips shorter than 0.1 s wait a full second
	/// instead. Returns null when the sound is missing.
	/// </summary>
	public Coroutine PlaySound(string soundName, Action onComplete = null, float v = 1)
	{
		Sound sound = getSoundByName(soundName);
		if( sound != null)
		{
			sound.playOneShot(source); // don't change source volume
			return game.StartCoroutine( WaitForSoundEnd (sound.audioClip.length < 0.1f?1:sound.audioClip.length, onComplete));
		}
		else
		{
			Debug.Log ("Sound " + soundName + " not found");
		}
		return null;
	}

	/// <summary>
	/// Waits in real time, so Time.timeScale has no effect; with duration 0 the call runs on the
	/// first step without yielding.
	/// </summary>
	protected IEnumerator DelayCallCoroutine (Action call, float duration = 0) {
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < duration) {
			yield return null;
		}
		if (call!= null) call();
	}

	/// <summary>
	/// Holds for clip length plus delay in real time; the default -0.3 lets the next queued cue
	/// start 0.3 s early, so a 1.5 s clip holds 1.2 s. A missing sound logs an error and ends at
	/// once.
	/// </summary>
	protected IEnumerator PlaySoundCoroutine (string soundName, bool stop = false, float delay = -0.3f)
	{
		Sound s = getSoundByName(soundName);
		if( s != null)
		{
			if(stop)
			{
				source.Stop();
			}
			s.playOneShot(source); // no need to have a sound source =, we can just call it from here

			float startTime = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - startTime < (s.audioClip.length + delay)) {
				yield return null;
			}
		}
		else
		{
			Debug.LogError("Couldn't find sound named : " + soundName);
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, unlike the real-time waits of the other coroutines.
	/// </summary>
	protected IEnumerator WaitForSoundEnd (float duration, Action onComplete) {
		yield return new WaitForSeconds(duration);
		if (onComplete != null) {
			onComplete();
		}
	}

	/// <summary>
	/// Returns the first non-null sound whose description name matches exactly, or null.
	/// </summary>
	protected Sound getSoundByName(string name)
	{
		foreach (Sound sound in menuSounds) {
			if(sound != null && sound.description.name == name)
				return sound;
		}
		return null;
	}
	
}
