/*
 * Bridges StoreKitManager purchase events to InAppManager while this component is enabled:
 * handlers are attached in OnEnable and removed in OnDisable, so a disabled listener receives
 * nothing. Each received product is registered with its price, title, description and currency; a
 * successful transaction is passed on to be consumed; failed and cancelled purchases both go to
 * PurchaseError. A failed product-list request has no effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppListener : MonoBehaviour 
{
	void OnEnable()
	{
		// Listen for all the purchasing events
		StoreKitManager.productListReceivedEvent += productListReceivedEvent;
		StoreKitManager.productListRequestFailedEvent += productListRequestFailedEvent;
		StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent += purchaseCancelled;
		StoreKitManager.purchaseFailedEvent += purchaseFailed;
	}
	
	void OnDisable()
	{
		// Remove all the event handlers
		StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessful;
		StoreKitManager.purchaseCancelledEvent -= purchaseCancelled;
		StoreKitManager.purchaseFailedEvent -= purchaseFailed;
		StoreKitManager.productListReceivedEvent -= productListReceivedEvent;
		StoreKitManager.productListRequestFailedEvent -= productListRequestFailedEvent;
	}
	
	
	/// <summary>
	/// Makes one AddStoreProductInfo call for each product in the list.
	/// </summary>
	void productListReceivedEvent( List<StoreKitProduct> listProducts )
	{
		// Register all the product info
		foreach( StoreKitProduct product in listProducts )
		{
			InAppManager.Instance.AddStoreProductInfo(product.productIdentifier, product.formattedPrice, product.title, product.description, product.currencySymbol, product.currencyCode);
		}
	}
	
	void productListRequestFailedEvent( string error )
	{
	}
	
	void purchaseSuccessful( StoreKitTransaction transaction )
	{
		InAppManager.Instance.ConsumProduct(transaction);
	}
	
	void purchaseFailed( string error )
	{
		InAppManager.Instance.PurchaseError();
	}
	
	void purchaseCancelled( string error )
	{
		InAppManager.Instance.PurchaseError();
	}
}
