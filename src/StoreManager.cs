using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store's tabs: power-ups and items bought with coins, coin packs and ad removal bought in
/// the app store.
/// </summary>
public class StoreManager : MonoBehaviour
{
    public PowerUPsUI powerUPsPrefab;
    public CoinsUI coinsPrefab;
    public GameObject itemsHolder;

    public ExternalStore externalStore = new ExternalStore();

    // The "new" badge of each tab, in tab order.
    private static readonly TagsNewType[] tabTags = { TagsNewType.LOJA_POWERUP_NEW_POWER, TagsNewType.LOJA_ITEM_NEW_ITEM, TagsNewType.LOJA_MOEDA_NEW_MOEDA };

    private int currentTab;
    private List<GameObject> currentItems = new List<GameObject>();

    private static StoreManager instance;
    public static StoreManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void LoadStoreItems(int tab)
    {
        currentTab = tab;
        TipManager.Instance.ShowLoader();
        ServerCommunicator.Instance.LoadStoreItems();

        TagNewManager.Instance.SetActiveUniTag(tabTags[tab].GetHashCode(), false);
        TagNewManager.Instance.ValidateTagLoja();
    }

    public void ItemsLoaded(List<Item> items)
    {
        externalStore.Initialize(items);

        foreach (GameObject go in currentItems)
        {
            Destroy(go);
        }
        currentItems.Clear();

        foreach (Item item in items)
        {
            if (TabOf(item) != currentTab)
            {
                continue;
            }

            GameObject entry;
            if (currentTab == ItemUI.COINS)
            {
                CoinsUI coinsUI = Instantiate(coinsPrefab);
                coinsUI.SetParams(item, item.typeID == ItemType.ADS.GetHashCode());
                entry = coinsUI.gameObject;
            }
            else
            {
                PowerUPsUI powerUPsUI = Instantiate(powerUPsPrefab);
                powerUPsUI.SetParams(item);
                entry = powerUPsUI.gameObject;
            }
            entry.transform.SetParent(itemsHolder.transform);
            entry.transform.localPosition = Vector3.zero;
            entry.transform.localScale = Vector3.one;
            currentItems.Add(entry);
        }

        TipManager.Instance.HideLoader();
    }

    private int TabOf(Item item)
    {
        if (item.typeID == ItemType.POWERUP.GetHashCode())
        {
            return ItemUI.POWER_UPS;
        }
        if (item.typeID <= ItemType.SCENARIO.GetHashCode())
        {
            return ItemUI.ITEMS;
        }
        return ItemUI.COINS;
    }
}

/// <summary>
/// The app store's products and their purchases: a failed one hides the loader, a paid one is
/// validated by the game's server with the store's receipt.
/// </summary>
public class ExternalStore : IStoreListener
{
    private IStoreController controller;
    private bool initialized;

    // Once, with the products that the store's items name: ad removal is kept, coins are spent.
    public void Initialize(List<Item> items)
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (Item item in items)
        {
            if (!string.IsNullOrEmpty(item.storeID))
            {
                builder.AddProduct(item.storeID, item.typeID == ItemType.ADS.GetHashCode() ? ProductType.NonConsumable : ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public void BuyItem(string storeID)
    {
        controller.InitiatePurchase(storeID);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        ReceiptGoogle receipt = JsonConvert.DeserializeObject<ReceiptGoogle>(product.receipt);
        int playerID = PlayerManager.Instance.player.id;

        if (receipt.Store == "GooglePlay")
        {
            PayloadGoogle payload = JsonConvert.DeserializeObject<PayloadGoogle>(receipt.Payload);
            JsonGoogle json = JsonConvert.DeserializeObject<JsonGoogle>(payload.json);
            ServerCommunicator.Instance.ValidateAndroidPurchase(json.purchaseToken, playerID, product.definition.id, receipt.TransactionID);
        }
        else
        {
            ServerCommunicator.Instance.ValidateApplePurchase(receipt.Payload, playerID);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + " " + reason);
        TipManager.Instance.HideLoader();
    }
}
