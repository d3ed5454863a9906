// Stand-in for the VoxelBusters billing service (no store is reached). It is available and answers
// unpaid: a purchase ends in a failed transaction, nothing counts as purchased and a restore finds
// nothing. Only a test's own call to SetPaying(true) makes it take payments; then a purchase is
// PURCHASED, comes back through OnCustomVerificationFinished, counts as purchased and is restored.
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins {
    public enum eBillingTransactionState {
        PURCHASED,
        FAILED,
        RESTORED
    }

    public enum eBillingTransactionVerificationState {
        NOT_CHECKED,
        SUCCESS,
        FAILED
    }

    public class BillingProduct {
        public string ProductIdentifier { get; set; }

        public override string ToString() {
            return "BillingProduct[" + ProductIdentifier + "]";
        }
    }

    public class BillingTransaction {
        public string ProductIdentifier { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public eBillingTransactionVerificationState VerificationState { get; internal set; }
        public string Error { get; internal set; }

        public void OnCustomVerificationFinished(eBillingTransactionVerificationState state) {
            VerificationState = state;
            NPBinding.Billing.Verified(this);
        }

        public override string ToString() {
            return "BillingTransaction[" + ProductIdentifier + ", " + TransactionState + ", verification " + VerificationState +
                (Error == null ? "" : ", error '" + Error + "'") + "]";
        }
    }

    public class Billing {
        public delegate void ProductsRequestCompletion(BillingProduct[] products, string error);
        public delegate void PurchaseCompletion(BillingTransaction transaction);
        public delegate void RestoreCompletion(BillingTransaction[] transactions, string error);

        public static event ProductsRequestCompletion DidFinishRequestForBillingProductsEvent;
        public static event PurchaseCompletion DidFinishProductPurchaseEvent;
        public static event RestoreCompletion DidFinishRestoringPurchasesEvent;

        /// <summary>
        /// Held only in this object's memory, so a new Billing starts with no purchases, while a
        /// real store keeps them with the player's account.
        /// </summary>
        readonly List<string> purchased = new List<string>();
        bool paying;

        /// <summary>For tests only: whether the store takes payments.</summary>
        public void SetPaying(bool value) {
            paying = value;
        }

        public bool IsAvailable() {
            return true;
        }

        /// <summary>
        /// Answers at once with a copy of the products it was given, with no store details and
        /// never an error; the real service fetches each product's data from the store.
        /// </summary>
        public void RequestForBillingProducts(BillingProduct[] products) {
            DidFinishRequestForBillingProductsEvent?.Invoke((BillingProduct[])products.Clone(), null);
        }

        public bool IsProductPurchased(BillingProduct product) {
            return purchased.Contains(product.ProductIdentifier);
        }

        public void BuyProduct(BillingProduct product) {
            var transaction = new BillingTransaction { ProductIdentifier = product.ProductIdentifier };
            if (paying) {
                transaction.TransactionState = eBillingTransactionState.PURCHASED;
                transaction.VerificationState = eBillingTransactionVerificationState.NOT_CHECKED;
            } else {
                transaction.TransactionState = eBillingTransactionState.FAILED;
                transaction.VerificationState = eBillingTransactionVerificationState.FAILED;
                transaction.Error = "payment not taken: the billing stand-in answers unpaid";
            }
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }

        public void RestorePurchases() {
            var transactions = new List<BillingTransaction>();
            foreach (string sku in purchased) {
                transactions.Add(new BillingTransaction {
                    ProductIdentifier = sku,
                    TransactionState = eBillingTransactionState.RESTORED,
                    VerificationState = eBillingTransactionVerificationState.SUCCESS
                });
            }
            DidFinishRestoringPurchasesEvent?.Invoke(transactions.ToArray(), null);
        }

        internal void Verified(BillingTransaction transaction) {
            if (transaction.TransactionState == eBillingTransactionState.PURCHASED &&
                transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS) {
                purchased.Add(transaction.ProductIdentifier);
            }
            DidFinishProductPurchaseEvent?.Invoke(transaction);
        }
    }
}
