using UnityEngine;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// The billing service: sets up the shop's products, buys them and grants what a paid product
/// gives. The screens set the callbacks before they call it.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Inst;

    #region Products
    public const string PRODUCT_StoreGold50 = "store_gold_50";
    public const string PRODUCT_StoreGold500 = "store_gold_500";
    public const string PRODUCT_StoreGold2500 = "store_gold_2500";
    public const string PRODUCT_StoreCoin50000 = "store_coin_50000";
    public const string PRODUCT_StoreCoin500000 = "store_coin_500000";
    public const string PRODUCT_StoreRecover = "store_recover";
    #endregion

    #region Callbacks
    public delegate void OnIAPInitComplete();
    public delegate void OnIAPInitFault();
    public delegate void OnIAPComplete();

    public OnIAPInitComplete onIAPInitComplete;
    public OnIAPInitFault onIAPInitFailed;
    /// <summary>Called after a paid product was granted.</summary>
    public OnIAPComplete onIAPComplete;
    #endregion

    IStoreController m_StoreController;
    IExtensionProvider m_StoreExtensionProvider;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Builds the products and starts the billing service; OnInitialized then calls
    /// onIAPInitComplete, OnInitializeFailed onIAPInitFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_StoreGold50, ProductType.Consumable);
        builder.AddProduct(PRODUCT_StoreGold500, ProductType.Consumable);
        builder.AddProduct(PRODUCT_StoreGold2500, ProductType.Consumable);
        builder.AddProduct(PRODUCT_StoreCoin50000, ProductType.Consumable);
        builder.AddProduct(PRODUCT_StoreCoin500000, ProductType.Consumable);
        builder.AddProduct(PRODUCT_StoreRecover, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Buys the product; ProcessPurchase grants it once it is paid, and a failed purchase
    /// changes nothing.
    /// </summary>
    public void StoreIAPDoing(string productId)
    {
        if (!IsInitialized())
        {
            print("IAP 尚未初始化 : " + productId);
            return;
        }

        Product product = m_StoreController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            print("IAP 購買 : " + productId);
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            print("IAP 沒有這個商品 : " + productId);
        }
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (onIAPInitComplete != null)
            onIAPInitComplete();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        print("IAP 初始化失敗 : " + error);

        if (onIAPInitFailed != null)
            onIAPInitFailed();
    }

    /// <summary>
    /// A paid product: gold or coins by the amount in its name, or the refill of energy and hearts
    /// (as the ad reward in LocalCampStage gives), then onIAPComplete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;

        switch (productId)
        {
            case PRODUCT_StoreGold50:
                GameMain.saveData.Gold += 50;
                break;
            case PRODUCT_StoreGold500:
                GameMain.saveData.Gold += 500;
                break;
            case PRODUCT_StoreGold2500:
                GameMain.saveData.Gold += 2500;
                break;
            case PRODUCT_StoreCoin50000:
                GameMain.saveData.Coin += 50000;
                break;
            case PRODUCT_StoreCoin500000:
                GameMain.saveData.Coin += 500000;
                break;
            case PRODUCT_StoreRecover:
                GameMain.saveData.Hp = 10;
                GameMain.saveData.Energy = GameMain.saveData.EnergyLimitValue;
                GameMain.saveData.EnergyLessPointTime = 0;
                long Now = DateTime.Now.Ticks;
                GameMain.saveData.EnergyRecoverFullTime = Now;
                GameMain.saveData.EnergyOffLineTime = Now;
                GameMain.Inst.RecoverTime = TimeSpan.Zero;
                break;
            default:
                print("IAP 未知的商品 : " + productId);
                return PurchaseProcessingResult.Complete;
        }

        print("IAP 購買完成 : " + productId);

        if (onIAPComplete != null)
            onIAPComplete();

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Nothing is granted; the player is told the purchase did not go through.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        print("IAP 購買失敗 : " + product.definition.id + " , " + failureReason);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(52000), null);
    }
    #endregion
}
