// Stand-in for the in-app purchase service. A plain replacement that never takes a payment:
// every purchase answers failed (unpaid). Only a test's own call may invoke the button's
// onPurchaseComplete event, as a store would after a payment.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class Product
    {
        public string id { get; private set; }
        public Product(string id) { this.id = id; }
    }

    /// <summary>A button that buys productId when its Button on the same object is clicked.</summary>
    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId = string.Empty;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(PurchaseProduct);
        }

        public void PurchaseProduct()
        {
            CodelessIAPStoreListener.Instance.InitiatePurchase(this);
        }
    }

    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener instance;
        public static CodelessIAPStoreListener Instance
        {
            get { return instance ?? (instance = new CodelessIAPStoreListener()); }
        }

        /// <summary>Called when the store restores earlier purchases; this store has none to restore.</summary>
        public Action OnRestoring { get; set; }

        /// <summary>There is no store to pay: the purchase fails as unpaid.</summary>
        public void InitiatePurchase(IAPButton button)
        {
            button.onPurchaseFailed.Invoke(new Product(button.productId), PurchaseFailureReason.PaymentDeclined);
        }
    }
}
