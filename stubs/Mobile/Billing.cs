// Stand-in for the mobile plugins: the store's in-app billing. The store answers unpaid; only a test's own
// call (TestAnswerPaid) makes a purchase answer paid.
using System;
using System.Collections.Generic;

/// <summary>
/// The store connection: products with prices after Init, purchases that fail.
/// </summary>
public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;
    public static event Action<UM_BaseResult> OnPurchasesRestoreFinishedAction;

    /// <summary>Test side only: when true the store answers the next purchases as paid.</summary>
    public static bool TestAnswerPaid;

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>
    {
        new UM_InAppProduct("full_game"),
        new UM_InAppProduct("full_game_sale")
    };

    public bool IsInited { get; private set; }

    /// <summary>Connects to the store: the prices arrive and the connection result is sent.</summary>
    public void Init()
    {
        IsInited = true;
        foreach (UM_InAppProduct product in InAppProducts)
        {
            product.LocalizedPrice = product.id == "full_game_sale" ? "$2.99" : "$5.99";
        }
        if (OnBillingConnectFinishedAction != null)
        {
            OnBillingConnectFinishedAction(new UM_BillingConnectionResult());
        }
    }

    /// <summary>Asks the store to buy the product; the store answers not paid.</summary>
    public void Purchase(string productId)
    {
        UM_PurchaseResult result = new UM_PurchaseResult();
        result.isSuccess = TestAnswerPaid && InAppProducts.Exists(p => p.id == productId);
        if (result.isSuccess)
        {
            result.Google_PurchaseInfo.originalJson = "{\"productId\":\"" + productId + "\"}";
        }
        if (OnPurchaseFlowFinishedAction != null)
        {
            OnPurchaseFlowFinishedAction(result);
        }
    }

    /// <summary>Forgets the local record of a bought product; none is kept here.</summary>
    public void DeleteNonConsumablePurchaseRecord(UM_InAppProduct product)
    {
    }
}

/// <summary>A product of the store.</summary>
public class UM_InAppProduct
{
    public UM_InAppProduct(string id)
    {
        this.id = id;
        LocalizedPrice = string.Empty;
    }

    public string id { get; private set; }
    /// <summary>The price in the store's currency; empty until the store connects.</summary>
    public string LocalizedPrice { get; internal set; }
}

public class UM_BaseResult
{
}

public class UM_BillingConnectionResult : UM_BaseResult
{
}

public class UM_PurchaseResult : UM_BaseResult
{
    public bool isSuccess;
    public GooglePurchaseTemplate Google_PurchaseInfo = new GooglePurchaseTemplate();
}

/// <summary>A purchase as the phone's store reports it.</summary>
public class GooglePurchaseTemplate
{
    public string originalJson = string.Empty;
}

/// <summary>The purchases the phone's store knows of; none here.</summary>
public class GooglePurchaseInventory
{
    public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
}

/// <summary>The phone's store service.</summary>
public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager Instance { get; } = new AndroidInAppPurchaseManager();

    public GooglePurchaseInventory Inventory { get; } = new GooglePurchaseInventory();
}
