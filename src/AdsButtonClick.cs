using UnityEngine;

public class AdsButtonClick : MonoBehaviour
{
	public  PurchaseManager purchaseManager;

    // Start is called before the first frame update
    void Start()
    {
		// Throws at startup unless an object tagged PurchManager with a PurchaseManager exists.
		purchaseManager = GameObject.FindGameObjectWithTag("PurchManager").GetComponent<PurchaseManager>();
    }

    public void BuyPurchase()
    {
		purchaseManager.BuyNonConsumable();
	}
}
