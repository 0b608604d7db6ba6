// Stands in for the in-app billing service. It always answers unpaid: nothing is bought or
// restored, and nothing here sets RemoveAds.
using UnityEngine;

public class PurchaseController {
	private static PurchaseController instance;

	public static PurchaseController Instance{
		get{
			if (instance == null) {
				instance = new PurchaseController ();
			}
			return instance;
		}
	}

	public void BuyProduct (int product) { Debug.Log ("PurchaseController: product " + product + " was not bought"); }

	public void RestoreProduct () { Debug.Log ("PurchaseController: nothing was restored"); }
}
