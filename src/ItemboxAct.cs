/*
 * Drives one shop entry. The gold-pack handlers store a pack code in LobbyManager.p_item and open
 * the shared confirm dialog with a matching prompt. BtnClick either buys the entry's item or
 * equips it, depending on its button caption. Buying compares the saved coin balance with the
 * entry's price label, then opens the same dialog and hands this entry over through p_obj.
 * Equipping moves the equipped marker from whichever ItemBox holds it to this one, rewrites the
 * saved equipped-item string and stores the item's stats under the slot named by jr.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class ItemboxAct : MonoBehaviour {

    /// <summary>
    /// Slot this entry belongs to. BtnClick compares it with head, body, sword and shild to pick
    /// which set of point_*_plus_ keys receives the item stats; any other value saves no stats.
    /// </summary>
    [HideInInspector]
    public string jr;
	// Use this for initialization
	void Start () {

	}

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Each pack handler calls CommonManager.Button_click, stores a pack code in
    /// LobbyManager.p_item and shows the prompt. No balance is checked or changed in these
    /// handlers.
    /// </summary>
    public void w1000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w1000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "50만골드를 구입하겠습니까?";
    }
    public void w3000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w3000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "200만골드를 구입하겠습니까?";
    }

    public void w5000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w5000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "500만골드를 구입하겠습니까?";
    }

    public void w10000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w10000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "5천만골드를 구입하겠습니까?";
    }

    public void w30000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w30000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "2억골드를 구입하겠습니까?";
    }

    public void w50000_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "w50000";
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
        GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = "4억골드를 구입하겠습니까?";
    }
    /// <summary>
    /// The caption of PBtn/Label decides the action: the buy caption runs the price check and the
    /// equip caption runs the equip swap. The equipped caption matches neither branch, so pressing
    /// an already equipped entry only refreshes the stats.
    /// </summary>
    public void BtnClick()
    {

        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
        if (this.transform.FindChild("PBtn/Label").GetComponent<UILabel>().text == "구매")
        {

            // The balance is kept as a string pref, read as a long, with 0 when unset. The price
            // comes from this entry's Coin_value label. Example: balance 1200 against price 1500
            // opens WarningPanel, while balance 1500 opens the dialog because equality passes.
            long c_coin = long.Parse(PlayerPrefs.GetString("coin", "0"));

            if (c_coin < int.Parse(transform.FindChild("Coin_value").GetComponent<UILabel>().text))
            {
                GameObject.Find("ShopPanel").transform.FindChild("WarningPanel").gameObject.SetActive(true);
            }
            else
            {
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(true);
                GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel/Box/Label").GetComponent<UILabel>().text = transform.FindChild("Name").GetComponent<UILabel>().text + "을(를) 구입하겠습니까?";
                // p_item is set to item rather than a pack code, and p_obj keeps a reference to
                // this entry, which marks an item purchase instead of a gold pack.
                GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_item = "item";
                GameObject.Find("SceneManager").GetComponent<LobbyManager>().p_obj = this.gameObject;
            }

        }
        else if (this.transform.FindChild("PBtn/Label").GetComponent<UILabel>().text == "장착")
        {
            // eitems holds the equipped item ids as #id# tokens joined by |, one per slot. The
            // default lists ids 1, 17, 33 and 49.
            string playerequiped = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");
            GameObject[] ItemBoxes = GameObject.FindGameObjectsWithTag("ItemBox");
            // If no tagged box shows the equipped caption, cItem stays #1#, and that token is the
            // one replaced below.
            string cItem = "#1#";
            ItemsDataList mItemsDataList = new ItemsDataList("Data/items");
            mItemsDataList.Load();
            ItemsData cItemsData;
            // Every ItemBox whose caption reads equipped is reset to the equip sprite and caption.
            // The id of the last one found, parsed from its Image sprite name, becomes the token
            // to replace.
            foreach (GameObject itemBox in ItemBoxes)
            {
                if (itemBox.transform.FindChild("PBtn/Label").GetComponent<UILabel>().text == "장착중")
                {
                    int equipped_id = int.Parse(itemBox.transform.FindChild("Image").GetComponent<UISprite>().spriteName);
                    cItem = "#" + equipped_id + "#";
                    mItemsDataList.GetItemsData(equipped_id, out cItemsData);
                    itemBox.transform.FindChild("PBtn").GetComponent<UISprite>().spriteName = "Button_Equip";
                    itemBox.transform.FindChild("PBtn").GetComponent<UIButton>().normalSprite = "Button_Equip";
                    itemBox.transform.FindChild("PBtn/Label").GetComponent<UILabel>().text = "장착";
                    itemBox.transform.FindChild("Emark").gameObject.SetActive(false);

                }
            }
           
            this.transform.FindChild("Emark").gameObject.SetActive(true);
            this.transform.FindChild("PBtn").GetComponent<UISprite>().spriteName = "Button_Equipped";
            this.transform.FindChild("PBtn").GetComponent<UIButton>().normalSprite = "Button_Equipped";
            this.transform.FindChild("PBtn/Label").GetComponent<UILabel>().text = "장착중";


            // The Image sprite name doubles as the item id, so it must parse as an integer.
            int item_id = int.Parse(this.transform.FindChild("Image").GetComponent<UISprite>().spriteName);

            // Tokens are wrapped in #, so replacing #1# leaves #17# untouched. Example: with
            // eitems #1#|#17#|#33#|#49#, an equipped box with sprite 17 and this entry's sprite 20
            // give #1#|#20#|#33#|#49#.
            playerequiped = playerequiped.Replace(cItem, "#" + item_id + "#");
            mItemsDataList.GetItemsData(item_id, out cItemsData);

            if (jr == "head")
            {
                PlayerPrefs.SetInt("point_d_plus_head", cItemsData.defense); PlayerPrefs.SetInt("point_a_plus_head", cItemsData.attack);
                PlayerPrefs.SetInt("point_m_plus_head", cItemsData.magic); PlayerPrefs.SetInt("point_c_plus_head", cItemsData.critical);
            }
            else if (jr == "body")
            {
                PlayerPrefs.SetInt("point_d_plus_body", cItemsData.defense); PlayerPrefs.SetInt("point_a_plus_body", cItemsData.attack);
                PlayerPrefs.SetInt("point_m_plus_body", cItemsData.magic); PlayerPrefs.SetInt("point_c_plus_body", cItemsData.critical);
            }
            else if (jr == "sword")
            {
                PlayerPrefs.SetInt("point_d_plus_sword", cItemsData.defense); PlayerPrefs.SetInt("point_a_plus_sword", cItemsData.attack);
                PlayerPrefs.SetInt("point_m_plus_sword", cItemsData.magic); PlayerPrefs.SetInt("point_c_plus_sword", cItemsData.critical);
            }
            else if (jr == "shild")
            {
                PlayerPrefs.SetInt("point_d_plus_shild", cItemsData.defense); PlayerPrefs.SetInt("point_a_plus_shild", cItemsData.attack);
                PlayerPrefs.SetInt("point_m_plus_shild", cItemsData.magic); PlayerPrefs.SetInt("point_c_plus_shild", cItemsData.critical);
            }

            PlayerPrefs.SetString("eitems", playerequiped);
        }
        
        // Runs after every branch, including the buy path and the case where no caption matched.
        GameObject.Find("ShopPanel").GetComponent<ShopAct>().KnightDataSet();
    }
}
