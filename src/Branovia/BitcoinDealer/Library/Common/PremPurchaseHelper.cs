/*
 * Drives in-app purchases and restores through the VoxelBusters native billing plugin.
 * MakePurchase and RestoreCompletedTransactions first make sure the product list is loaded. If it
 * is not, they request it and remember the pending operation, and OnDidFinishProductsRequest
 * resumes that operation by calling the same public method again. Bought or restored products are
 * reported to OnApplyPurchase subscribers by product id, and the stored OperationCompletedHandler
 * receives an error string, where null means success. Only one operation is tracked at a time,
 * because each call overwrites the stored handler.
 */
using System;
using System.Linq;

using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

using UnityEngine;
using System.Collections.Generic;


namespace Branovia.BitcoinDealer.Library.Common
{


    public class PremPurchaseHelper : MonoBehaviour
    {

        #region Fields

        /// <summary>
        /// Null until the first successful products request. Whether it is null decides if an
        /// operation must load products first.
        /// </summary>
        private BillingProduct[] _loadedProducts;
        /// <summary>
        /// Shared by purchase and restore. A new call replaces the previous handler, so the earlier
        /// caller is no longer notified.
        /// </summary>
        private OperationCompletedHandler _operationCompletedHandler;
        /// <summary>
        /// Set only while a purchase waits for products. OnDidFinishProductsRequest treats null
        /// here as a pending restore.
        /// </summary>
        private string _processingSku;

        #endregion

        #region Events

        public event ApplyPurchaseHandler OnApplyPurchase;

        #endregion


        #region Unity Methods

        private void Awake()
        {
            Debug.Log("[PurchaseController] Awake: ");
        }


        private void OnEnable()
        {
            Debug.Log("[PurchaseController] OnEnable: ");

            // Subscribed in OnEnable and removed in OnDisable, so a disabled helper receives no
            // billing events.
            Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
        }


        private void OnDisable()
        {
            Debug.Log("[PurchaseController] OnDisable: ");

            Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
            Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
            Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
        }

        #endregion


        #region Public Methods

        private void LoadProducts()
        {
            // When billing is unavailable, nothing is requested and no handler is called from
            // here. The public callers check availability before reaching this point.
            if(NPBinding.Billing.IsAvailable()) {
                Debug.Log("[PurchaseController] LoadProducts: c=" + NPSettings.Billing.Products.Length);
                NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
            }
        }


        public void RestoreCompletedTransactions(PremPurchaseHelper.OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PurchaseController] RestoreCompletedTransactions: ");
            if(!NPBinding.Billing.IsAvailable()){
                // Unavailability is reported synchronously, before any state is stored.
                completeHandler("Billing is not available.");
                return;
            }
            _operationCompletedHandler = completeHandler;
            // The deferred restore relies on _processingSku being null, so that the products
            // callback routes back to this method.
            if(_loadedProducts == null) {
                LoadProducts();
            } else {
                NPBinding.Billing.RestorePurchases();
            }
        }


        public void MakePurchase(string sku, PremPurchaseHelper.OperationCompletedHandler completeHandler)
        {
            Debug.Log("[PurchaseController] MakePurchase: " + sku);
            if(!NPBinding.Billing.IsAvailable()){
                completeHandler("Billing is not available.");
                return;
            }
            _operationCompletedHandler = completeHandler;
            if(_loadedProducts == null) {
                // Kept so the products callback can retry this purchase with the same sku.
                _processingSku = sku;
                LoadProducts();
            } else {
                // Matching uses exact, case-sensitive ProductIdentifier equality. An unknown sku
                // throws instead of calling the handler.
                BillingProduct product = _loadedProducts.FirstOrDefault((tmpProduct) => sku.Equals(tmpProduct.ProductIdentifier));
                if(product == null) {
                    throw new SystemException("No BillingProduct found for Purchase '" + sku + "'.");
                }
                Debug.Log("[PurchaseController] MakePurchase: " + product);
                // An owned product is not bought again; the handler receives the text 'Already
                // purchased.' as its error.
                if(!NPBinding.Billing.IsProductPurchased(product)) {
                    NPBinding.Billing.BuyProduct(product);
                } else {
                    completeHandler("Already purchased.");
                }
            }
        }

        #endregion


        #region Callbacks

        public delegate void OperationCompletedHandler(string error);

        public delegate void ApplyPurchaseHandler(string sku);

        private void OnDidFinishProductsRequest(BillingProduct[] regProducts, string error)
        {
            Debug.Log("[PurchaseController] OnDidFinishProductsRequest: " +
                "succcess=" + (error == null) + "; " +
                "error='" + error + "'; " +
                "count=" + (regProducts == null ? 0 : regProducts.Length)
            );
            // Clearing the sku on failure keeps a later successful load from being taken as a
            // purchase retry.
            if(error != null || regProducts == null) {
                _processingSku = null;
                _operationCompletedHandler?.Invoke(error);
            } else {
                foreach(BillingProduct product in regProducts)
                {
                    Debug.Log("[PurchaseController] OnDidFinishProductsRequest product: " + product);
                }
                // Storing the products before calling the public method again makes that call take
                // its loaded branch instead of requesting products again.
                _loadedProducts = regProducts;
                if(_processingSku == null) {
                    RestoreCompletedTransactions(_operationCompletedHandler);
                } else {
                    MakePurchase(_processingSku, _operationCompletedHandler);
                    _processingSku = null;
                }
            }
        }


        private void OnDidFinishTransaction(BillingTransaction transaction)
        {
            Debug.Log("[PurchaseController] OnDidFinishTransaction: " + transaction);
            if(transaction != null) {
                // An unverified transaction is only marked SUCCESS here. The purchase is applied,
                // and the handler notified, only for a transaction that arrives with another
                // verification state and the PURCHASED state.
                if(transaction.VerificationState == eBillingTransactionVerificationState.NOT_CHECKED) {
                    transaction.OnCustomVerificationFinished(eBillingTransactionVerificationState.SUCCESS);
                } else if(transaction.TransactionState == eBillingTransactionState.PURCHASED) {
                    ApplyPurchase(transaction);
                    // transaction.Error is passed through unchanged, so null tells the caller the
                    // purchase succeeded.
                    _operationCompletedHandler?.Invoke(transaction.Error);
                }
            }
        }


        private void OnDidFinishRestoringPurchases(BillingTransaction[] transactions, string error)
        {
            Debug.Log("[PurchaseController] OnDidFinishRestoringPurchases: " +
                "count = " + transactions.Length + "; " +
                "sucess = " + (error == null) + "; " +
                error
            );
            if(error == null) {
                List<string> productIds = new List<string>();
                foreach(BillingTransaction transaction in transactions)
                {
                    // A product may appear in more than one transaction. The productIds list makes
                    // each identifier apply once; for example, transactions A, B, A apply A and B.
                    if(!productIds.Contains(transaction.ProductIdentifier)) {
                        Debug.Log("[PurchaseController] OnDidFinishRestoringPurchases transaction: " + transaction);
                        ApplyPurchase(transaction);
                        productIds.Add(transaction.ProductIdentifier);
                    }
                }
            }
            // The handler is called whether restoring failed or not, with the error or null.
            _operationCompletedHandler?.Invoke(error);
        }


        private void ApplyPurchase(BillingTransaction transaction)
        {
            Debug.Log("[PurchaseController] ApplyPurchase: " + transaction);
            // Subscribers receive only the product identifier, not the transaction.
            OnApplyPurchase(transaction.ProductIdentifier);
        }

        #endregion

    }
}
