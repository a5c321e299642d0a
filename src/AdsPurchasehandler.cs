/*
 * Handles a finished in-app purchase by checking its receipt on the device. If any receipt entry
 * carries the interstitial product id, it sets the ads-removed flag on the interstitial ads
 * component. Awake hides both the purchase button and this object when there is no such component
 * or ads are already removed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
public class AdsPurchasehandler : MonoBehaviour
{
	[SerializeField]
	private RectTransform iapButton;

	private InterstatialAds interstitialAds;

	private void Awake()
	{
		interstitialAds = UnityEngine.Object.FindObjectOfType<InterstatialAds>();
		if (interstitialAds == null || interstitialAds.IsAdsRemoved)
		{
			iapButton.gameObject.SetActive(value: false);
			base.gameObject.SetActive(value: false);
		}
	}

	public void OnPurchaseComplete(Product product)
	{
		ProcessPurchase(product);
	}

	public PurchaseProcessingResult ProcessPurchase(Product purchasedProduct)
	{
		bool flag = false;
		// The validator is built from the store tangle data and the app identifier. Validate
		// throws IAPSecurityException on a bad receipt, which leaves flag false.
		CrossPlatformValidator crossPlatformValidator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
		try
		{
			IPurchaseReceipt[] array = crossPlatformValidator.Validate(purchasedProduct.receipt);
			LullDebug.Debug("Receipt is valid. Contents:");
			IPurchaseReceipt[] array2 = array;
			foreach (IPurchaseReceipt purchaseReceipt in array2)
			{
				if (purchaseReceipt.productID == GlobalParams.ID_INTERSTITIAL)
				{
					flag = true;
					LullDebug.Debug(purchaseReceipt.productID);
				}
			}
		}
		catch (IAPSecurityException)
		{
			LullDebug.Debug("Invalid receipt, not unlocking content");
			flag = false;
		}
		if (flag)
		{
			LullDebug.Debug("Purchase success!!");
			if (interstitialAds != null)
			{
				interstitialAds.IsAdsRemoved = true;
			}
		}
		// Complete is returned whether or not validation passed, so the store treats the purchase
		// as finished either way.
		return PurchaseProcessingResult.Complete;
	}
}
