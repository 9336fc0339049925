/*
 * Connects Soomla store purchases to the coin shop UI. Awake initializes Unity Ads and keeps one
 * persistent instance, and Start initializes the store with CoinAssets and subscribes to purchase
 * events. Each static wN_click shows BlockPanel2 and requests an item by id. OnMarketPurchase or
 * onMarketPurchaseCancelled later hides that panel again. A successful purchase adds coins to the
 * string-stored "coin" PlayerPrefs value and refreshes the shop label.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
namespace Soomla.Store.Example
{
    public class PuchaseWindow : MonoBehaviour
    {
        private static PuchaseWindow instance = null;

        void Awake()
        {
            // Ads are initialized only where Advertisement reports support. Elsewhere a message is
            // logged, and the rest of Awake still runs.
            if (Advertisement.isSupported)
            { // If the platform is supported, Initialize with your GameID
                Advertisement.allowPrecache = true; // This flag allows ads to display faster, but it increases memory usage
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false); // The "false" parameter indicates that the game will be in production mode.
            }
            else
            { // Else if the platform is NOT supported, let's log the error to the console
                Debug.Log("Platform not supported");
            }
            // The first instance to reach Awake is kept across scene loads; any later copy
            // destroys its own game object.
            if (instance == null) { instance = this; DontDestroyOnLoad(gameObject); }
            else { Destroy(gameObject); }
        }

        // Use this for initialization
        void Start()
        {
            // The initialized handler is attached before Initialize, so it is in place if the
            // store raises that event during the call.
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
            SoomlaStore.Initialize(new CoinAssets());
            // The purchase and cancel handlers are instance methods, and both of them hide
            // BlockPanel2.
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        }


        /// <summary>
        /// Empty handler: store initialization triggers no UI change.
        /// </summary>
        public void onSoomlaStoreInitialized()
        {

        }

        /// <summary>
        /// Static, so callers need no reference to the instance. BlockPanel2 is activated before
        /// the request, and in this class only the purchase and cancel handlers hide it again. If
        /// BuyItem throws, NgPanel on ShopPanel is also shown.
        /// </summary>
        public static void w1000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w1000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Same flow as w1000_click with the id w3000_item_id; the buttons below differ only in the
        /// id they request.
        /// </summary>
        public static void w3000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w3000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        public static void w5000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w5000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        public static void w10000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w10000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        public static void w30000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w30000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        public static void w50000_click()
        {
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
            try
            {
                StoreInventory.BuyItem("w50000_item_id");
            }
            catch (System.Exception)
            {
                GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Asks the store to restore earlier transactions. Any exception is only logged by its
        /// message, with no UI change.
        /// </summary>
        public void RestorePuschases_Click()
        {
            try
            {
                SoomlaStore.RestoreTransactions();
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        /// <summary>
        /// Matches the purchased item's Name, not its item id, against six names, and each match
        /// adds a fixed coin amount. Names outside the list only hide BlockPanel2.
        /// </summary>
        public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> payload)
        {
            // Hidden first, so the UI is unblocked whichever item arrived.
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(false);
            if (pvi.Name == "w1000")
            {
                // The coin total is kept as a string because PlayerPrefs has no long setter, and
                // totals here can pass the int range; parsing gives a long again. With no saved
                // value, it starts from 0.
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                // Example: a saved "1200" plus a w1000 purchase gives 501200. That total is saved
                // and shown on Coin_All, and ConfirmPanel is closed.
                coin_ii += 500000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                // The label is set directly from the new total rather than reread from
                // PlayerPrefs.
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
            else if (pvi.Name == "w3000")
            {
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                coin_ii += 2000000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
            else if (pvi.Name == "w5000")
            {
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                coin_ii += 5000000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
            else if (pvi.Name == "w10000")
            {
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                coin_ii += 50000000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
            else if (pvi.Name == "w30000")
            {
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                coin_ii += 200000000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
            else if (pvi.Name == "w50000")
            {
                long coin_ii = long.Parse(PlayerPrefs.GetString("coin", "0"));
                // The largest pack adds 400,000,000. Six such purchases from zero give
                // 2,400,000,000, beyond the int range but well within a long.
                coin_ii += 400000000;
                PlayerPrefs.SetString("coin", coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("Coin_All").GetComponent<UILabel>().text = (coin_ii.ToString());
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A cancelled purchase grants nothing; it logs and unblocks the UI by hiding BlockPanel2.
        /// </summary>
        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            UnityEngine.Debug.Log("Cancelled");
            GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(false);
        }
    }
}
