using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Persistent singleton between the shop buttons and the store: registers the products, gives
/// their store price and buys them, running OnPurchaseCompleteAction once a purchase is paid.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser instance;

    /// <summary>
    /// Store ids of the products sold in the game (skins and packs), all bought once for good.
    /// </summary>
    public string[] ProductIDs;

    /// <summary>
    /// Set by the button that starts a purchase; invoked when that purchase is paid.
    /// </summary>
    public UnityEvent OnPurchaseCompleteAction;

    private IStoreController m_storeController;
    private IExtensionProvider m_storeExtensionProvider;
    private bool m_isBuying;

    /// <summary>
    /// True from BuyProductID until the store answers.
    /// </summary>
    public bool IsBuying
    {
        get { return m_isBuying; }
    }

    private void Awake()
    {
        // Only the first instance survives scene loads, and later copies destroy themselves.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        InitializePurchasing();
    }

    private void InitializePurchasing()
    {
        if (IsReady())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        if (ProductIDs != null)
        {
            foreach (string productId in ProductIDs)
            {
                builder.AddProduct(productId, ProductType.NonConsumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsReady()
    {
        return m_storeController != null && m_storeExtensionProvider != null;
    }

    /// <summary>
    /// The store's localized price string, or an empty string while the store is not ready or for an
    /// unknown product.
    /// </summary>
    public string GetPricefor(string productId)
    {
        if (!IsReady())
        {
            return string.Empty;
        }
        Product product = m_storeController.products.WithID(productId);
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void BuyProductID(string productId)
    {
        if (!IsReady())
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            return;
        }

        Product product = m_storeController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.Log("BuyProductID FAIL. Product not found or not available: " + productId);
            return;
        }

        Debug.Log("Purchasing product: " + productId);
        m_isBuying = true;
        m_storeController.InitiatePurchase(product);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_storeController = controller;
        m_storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        m_isBuying = false;
        Debug.Log("ProcessPurchase: PASS. Product: " + args.purchasedProduct.definition.id);
        if (OnPurchaseCompleteAction != null)
        {
            OnPurchaseCompleteAction.Invoke();
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        m_isBuying = false;
        Debug.Log("OnPurchaseFailed: " + (product != null ? product.definition.id : "unknown product") + ", " + failureReason);
    }
}
