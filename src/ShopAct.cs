/*
 * Drives the shop panel. Each category button rebuilds a scroll grid of item boxes read from the
 * Data/items table, and the coin tab fills the grid with six coin-pack boxes instead. Owned and
 * equipped item ids come from the PlayerPrefs strings pitems and eitems. OnEnable and
 * KnightDataSet reload them into fields before each rebuild, so TypeChange can mark each box as
 * owned or equipped. A confirm click in p_ok_click either starts a coin-pack purchase or, for an
 * item, deducts its price from the balance and appends its id to pitems. The balance is kept as a
 * string pref and parsed as a long wherever it changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopAct : MonoBehaviour {

	ItemsData[] t_items;
	/// <summary>
	/// Owned item ids, split from the '|'-separated pitems pref; TypeChange compares each entry
	/// with the current row index as a string.
	/// </summary>
	private string[] pitems;
	/// <summary>
	/// Equipped item ids from the eitems pref, each stored wrapped in '#' (for example "#17#");
	/// TypeChange strips the '#' before comparing.
	/// </summary>
	private string[] eitems;

	/// <summary>
	/// Unity runs this before Start on first activation, so pitems and eitems are filled before
	/// Start's TypeChange reads them. Every later re-enable also refreshes the balance label.
	/// </summary>
	void OnEnable ()
	{
		string playeritems = PlayerPrefs.GetString("pitems", "1|17|33|49");
		string playerequiped = PlayerPrefs.GetString("eitems","#1#|#17#|#33#|#49#");
		pitems = playeritems.Split('|');		
		eitems = playerequiped.Split('|');
		// The balance is parsed as a long, so a non-numeric coin pref throws here. The pattern
		// groups digits, e.g. 1234567 shows as "1,234,567" and 0 as "0".
		transform.FindChild("Coin_All").GetComponent<UILabel>().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin", "0")));
	}
	/// <summary>
	/// Start runs only once, so only the first activation builds the head list; later re-enables
	/// keep whichever grid was last shown.
	/// </summary>
	void Start () {
		TypeChange ("head");
	}

	/// <summary>
	/// Each category handler follows the same order: notify CommonManager.StageButton_click, reset
	/// all tab icons, clear the grid, reload owned and equipped ids so recent purchases show,
	/// rebuild the grid, and then set the chosen tab's highlighted icon.
	/// </summary>
	public void Type_Head()
	{
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		BtnReset ();
		GridClear ();
		KnightDataSet ();
		TypeChange("head");
		transform.FindChild ("Head_icon").GetComponent<UISprite> ().spriteName = "Shop_Head2";
	}
	public void Type_Body()
	{
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		BtnReset ();
		GridClear ();
		KnightDataSet ();
		TypeChange("body");
		transform.FindChild ("Armor_icon").GetComponent<UISprite> ().spriteName = "Shop_Armor2";
	}
	public void Type_Sword()
	{
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		BtnReset ();
		GridClear ();
		KnightDataSet ();
		TypeChange("sword");
		transform.FindChild ("Sword_icon").GetComponent<UISprite> ().spriteName = "Shop_Sward2";
	}
		
	/// <summary>
	/// The key "shild" is compared verbatim with each row's type, so it must match the spelling
	/// used in the item data.
	/// </summary>
	public void Type_Shild()
	{
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		BtnReset ();
		GridClear ();
		KnightDataSet ();
		TypeChange("shild");
		transform.FindChild ("Shield_icon").GetComponent<UISprite> ().spriteName = "Shop_Shild2";
	}

	/// <summary>
	/// Refreshes the balance label from the pref first, so the label reflects any balance written
	/// since the panel opened. It then lists coin packs instead of items.
	/// </summary>
	public void Type_Coin()
	{
		transform.FindChild ("Coin_All").GetComponent<UILabel> ().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin","0")));
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		BtnReset ();
		GridClear ();
		KnightDataSet ();
		CoinTab ();		
		transform.FindChild ("Cash_icon").GetComponent<UISprite> ().spriteName = "Shop_Cash2";
	}

	/// <summary>
	/// Opens the coin tab and then hides WarningPanel under ShopPanel.
	/// </summary>
	public void Go_CoinShop()
	{
		Type_Coin ();
		GameObject.Find ("ShopPanel").transform.FindChild ("WarningPanel").gameObject.SetActive (false);
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the old boxes remain under the grid while
	/// the same call chain adds new ones. The delay in ShopScrollReset lets them disappear before
	/// the scroll position is reset.
	/// </summary>
	void GridClear()
	{
		List<Transform> gridlists = transform.FindChild ("ShopScrollView/Grid").GetComponent<UIGrid> ().GetChildList ();
		foreach(Transform child in gridlists)
		{
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Returns every tab icon to its '1' sprite, so only the icon the caller sets afterwards
	/// appears selected.
	/// </summary>
	void BtnReset()
	{
		transform.FindChild ("Head_icon").GetComponent<UISprite> ().spriteName = "Shop_Head1";
		transform.FindChild ("Armor_icon").GetComponent<UISprite> ().spriteName = "Shop_Armor1";
		transform.FindChild ("Sword_icon").GetComponent<UISprite> ().spriteName = "Shop_Sward1";
		transform.FindChild ("Shield_icon").GetComponent<UISprite> ().spriteName = "Shop_Shild1";
		transform.FindChild ("Cash_icon").GetComponent<UISprite> ().spriteName = "Shop_Cash1";
	}

	/// <summary>
	/// Adds six coin-pack boxes, each from its own prefab with a fixed price label and the same
	/// 1.15 scale as item boxes. The labels are display text only; p_ok_click chooses the pack from
	/// LobbyManager.p_item, not from these labels.
	/// </summary>
	void CoinTab()
	{

		GameObject setBox = Resources.Load("Prefabs/CoinBox") as GameObject;
		GameObject clone = Instantiate(setBox, transform.position, transform.rotation) as GameObject;
		clone.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩1,000";

		GameObject setBox2 = Resources.Load("Prefabs/CoinBox2") as GameObject;
		GameObject clone2 = Instantiate(setBox2, transform.position, transform.rotation) as GameObject;
		clone2.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone2.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone2.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩3,000";

		GameObject setBox3 = Resources.Load("Prefabs/CoinBox3") as GameObject;
		GameObject clone3 = Instantiate(setBox3, transform.position, transform.rotation) as GameObject;
		clone3.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone3.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone3.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩5,000";

		GameObject setBox4 = Resources.Load("Prefabs/CoinBox4") as GameObject;
		GameObject clone4 = Instantiate(setBox4, transform.position, transform.rotation) as GameObject;
		clone4.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone4.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone4.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩10,000";

		GameObject setBox5 = Resources.Load("Prefabs/CoinBox5") as GameObject;
		GameObject clone5 = Instantiate(setBox5, transform.position, transform.rotation) as GameObject;
		clone5.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone5.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone5.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩30,000";

		GameObject setBox6 = Resources.Load("Prefabs/CoinBox6") as GameObject;
		GameObject clone6 = Instantiate(setBox6, transform.position, transform.rotation) as GameObject;
		clone6.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
		clone6.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
		clone6.transform.FindChild ("Price").GetComponent<UILabel> ().text = "₩50,000";

		transform.Find("ShopScrollView/Grid").GetComponent<UIGrid>().repositionNow = true;
		transform.Find("ShopScrollView/Grid").GetComponent<UIGrid>().Reposition();

		StartCoroutine("ShopScrollReset");
	}
	/// <summary>
	/// Loads the item table and walks ids upward from 1 until GetItemsData returns false, so the
	/// first missing id ends the list. Each row whose type equals the key gets an ItemBox. The box
	/// is filled either as locked or with full stats, then marked owned or equipped from pitems and
	/// eitems. The row id is written as the Image sprite name, which p_ok_click later reads back as
	/// the id to append to pitems.
	/// </summary>
	void TypeChange(string type)
	{
		ItemsDataList dataList = new ItemsDataList("Data/items");
		dataList.Load();
		int i = 1;
		ItemsData data;
		while (dataList.GetItemsData(i, out data))
		{
			if (data.type == type) {	
				GameObject setBox = Resources.Load ("Prefabs/ItemBox") as GameObject;
				GameObject clone = Instantiate (setBox, transform.position, transform.rotation) as GameObject;
				clone.transform.parent = transform.FindChild ("ShopScrollView/Grid").transform;
				clone.transform.localScale = new Vector3 (1.15f, 1.15f, 1.0f);
				// The box stores its category key in ItemboxAct.jr.
				clone.GetComponent<ItemboxAct> ().jr = type;
				
				// Below stage id 111 (default 11 when the pref is unset), rows with stage_type 2
				// are shown locked: stats are masked, Coin_value is "0" and the purchase button is
				// disabled. From 111 on, every matching row shows full details.
				if (PlayerPrefs.GetInt ("c_stage_id", 11) < 111) {
					if (data.stage_type == 2) {
						clone.transform.FindChild ("Image").GetComponent<UISprite> ().spriteName = i.ToString ();
						clone.transform.FindChild ("Image").FindChild ("Lock").gameObject.SetActive(true);
						clone.transform.FindChild ("Name").GetComponent<UILabel> ().text = "????";
						clone.transform.FindChild ("Defence").GetComponent<UILabel> ().text = "????";
						clone.transform.FindChild ("Attack").GetComponent<UILabel> ().text = "????";
						clone.transform.FindChild ("Magic").GetComponent<UILabel> ().text = "????";
						clone.transform.FindChild ("Critical").GetComponent<UILabel> ().text = "????";
						clone.transform.FindChild ("Coin").GetComponent<UILabel> ().text = "????";
						clone.transform.transform.FindChild ("Coin_value").GetComponent<UILabel> ().text = "0";
						clone.transform.FindChild ("PBtn").GetComponent<UIButton> ().isEnabled = false;
					} else {
						
						clone.transform.FindChild ("Image").GetComponent<UISprite> ().spriteName = i.ToString ();
						clone.transform.FindChild ("Name").GetComponent<UILabel> ().text = data.name;
						// Defense is shown divided by ten and rounded up, e.g. 25 becomes 2.5,
						// which displays as "3DP".
						clone.transform.FindChild ("Defence").GetComponent<UILabel> ().text = Mathf.CeilToInt (data.defense / 10f) + "DP";
						clone.transform.FindChild ("Attack").GetComponent<UILabel> ().text = data.attack.ToString ();
						clone.transform.FindChild ("Magic").GetComponent<UILabel> ().text = data.magic.ToString ();
						clone.transform.FindChild ("Critical").GetComponent<UILabel> ().text = data.critical.ToString ();
						// Coin shows a grouped price, e.g. 1500 as "1,500"; with this pattern, 0
						// renders as an empty string. Coin_value keeps plain digits because
						// p_ok_click reads it back with int.Parse, which rejects group separators.
						clone.transform.FindChild ("Coin").GetComponent<UILabel> ().text = string.Format("{0:#,###}", data.coin);
						clone.transform.transform.FindChild ("Coin_value").GetComponent<UILabel> ().text = data.coin.ToString ();
					}
				} else {
					clone.transform.FindChild ("Image").GetComponent<UISprite> ().spriteName = i.ToString ();
					clone.transform.FindChild ("Name").GetComponent<UILabel> ().text = data.name;
					clone.transform.FindChild ("Defence").GetComponent<UILabel> ().text = Mathf.CeilToInt (data.defense / 10f) + "DP";
					clone.transform.FindChild ("Attack").GetComponent<UILabel> ().text = data.attack.ToString ();
					clone.transform.FindChild ("Magic").GetComponent<UILabel> ().text = data.magic.ToString ();
					clone.transform.FindChild ("Critical").GetComponent<UILabel> ().text = data.critical.ToString ();
					clone.transform.FindChild ("Coin").GetComponent<UILabel> ().text = string.Format("{0:#,###}", data.coin);
					clone.transform.transform.FindChild ("Coin_value").GetComponent<UILabel> ().text = data.coin.ToString ();
				}

				// An owned id switches the button to the equip state. If the id is also found in
				// eitems, the button switches again to the equipped state and Emark is shown. Ids
				// not in pitems keep the prefab's default button.
				foreach (string pitem in pitems) {
					if(i.ToString() == pitem)
					{
						clone.transform.FindChild ("PBtn").GetComponent<UISprite> ().spriteName = "Button_Equip";
						clone.transform.FindChild ("PBtn").GetComponent<UIButton> ().normalSprite = "Button_Equip";
						clone.transform.FindChild ("PBtn/Label").GetComponent<UILabel> ().text = "장착";
						
						foreach (string e in eitems) {
							string item = e.Replace("#", string.Empty);
							if(i.ToString() == item)
							{
								clone.transform.FindChild ("Emark").gameObject.SetActive (true);
								clone.transform.FindChild ("PBtn").GetComponent<UISprite> ().spriteName = "Button_Equipped";
								clone.transform.FindChild ("PBtn").GetComponent<UIButton> ().normalSprite = "Button_Equipped";
								clone.transform.FindChild ("PBtn/Label").GetComponent<UILabel> ().text = "장착중";
								break;
							}
						}
						break;
					}
				}
			}
			// The index advances for every row, not only for matching rows, so i always equals the
			// id just read.
			i++;
		}

		transform.FindChild ("ShopScrollView/Grid").GetComponent<UIGrid> ().repositionNow = true;
		transform.FindChild ("ShopScrollView/Grid").GetComponent<UIGrid> ().Reposition ();
		// The coroutine is started by name, so renaming ShopScrollReset breaks this call at
		// runtime rather than at compile time.
		StartCoroutine("ShopScrollReset");
	}

	/// <summary>
	/// Waits 0.2 s of scaled time, after the grid has been repositioned and the destroyed boxes are
	/// gone, before resetting the scroll view.
	/// </summary>
	IEnumerator ShopScrollReset()
	{
		yield return new WaitForSeconds(0.2f);
		transform.FindChild ("ShopScrollView").GetComponent<UIScrollView> ().ResetPosition ();
	}

	/// <summary>
	/// Closes the warning panel without opening the coin tab, unlike Go_CoinShop.
	/// </summary>
	public void Warning_Close()
	{
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		GameObject.Find("ShopPanel").transform.FindChild ("WarningPanel").gameObject.SetActive (false);
	}

	/// <summary>
	/// Re-reads pitems and eitems with the same defaults as OnEnable. Each tab handler calls it
	/// before TypeChange so ids appended by p_ok_click show as owned.
	/// </summary>
	public void KnightDataSet()
	{
		string playeritems = PlayerPrefs.GetString("pitems", "1|17|33|49");
		string playerequiped = PlayerPrefs.GetString("eitems","#1#|#17#|#33#|#49#");
		pitems = playeritems.Split('|');		
		eitems = playerequiped.Split('|');
	}

	/// <summary>
	/// Credits a coin pack after a completed payment and hides the BlockPanel2 shown by
	/// NaverPuchase. Each id adds a fixed amount: w1000 500,000, w3000 2,000,000, w5000 5,000,000,
	/// w10000 50,000,000, w30000 200,000,000, w50000 400,000,000. An unknown id changes nothing but
	/// still hides the block panel.
	/// </summary>
	void NaverPuchase_success(string item_id)
	{
		GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(false);
		if (item_id == "w1000") {
			// The balance is a string pref because PlayerPrefs ints are 32-bit, and the long total
			// can exceed 2,147,483,647. Example: a balance of 1,200,000 plus the w1000 amount
			// stores "1700000".
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 500000;
			PlayerPrefs.SetString("coin", coin.ToString());
			// This label gets plain digits, without the grouping used elsewhere, until the next
			// refresh.
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
		else if (item_id == "w3000") {
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 2000000;
			PlayerPrefs.SetString("coin", coin.ToString());
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
		else if (item_id == "w5000") {
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 5000000;
			PlayerPrefs.SetString("coin", coin.ToString());
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
		else if (item_id == "w10000") {
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 50000000;
			PlayerPrefs.SetString("coin", coin.ToString());
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
		else if (item_id == "w30000") {
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 200000000;
			PlayerPrefs.SetString("coin", coin.ToString());
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
		else if (item_id == "w50000") {
			long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
			coin += 400000000;
			PlayerPrefs.SetString("coin", coin.ToString());
			GameObject.Find("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel>().text =  coin.ToString();
			GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts a payment for a coin pack. It shows BlockPanel2, maps the pack id to its product id
	/// and requests the payment with a payload string. An unknown pack id leaves productId empty.
	/// </summary>
	void NaverPuchase(string item_id)
	{
		GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(true);
		string productId = string.Empty;
		if (item_id == "w1000") {
			productId = "1000022720";
		}
		else if (item_id == "w3000") {
			productId = "1000022717";
		}
		else if (item_id == "w5000") {
			productId = "1000022719";
		}
		else if (item_id == "w10000") {
			productId = "1000022722";
		}
		else if (item_id == "w30000") {
			productId = "1000022718";
		}
		else if (item_id == "w50000") {
			productId = "1000022721";
		}
		string payload = "payLoad!@#$";
		int quantity = 100;
		// A successful payment only proceeds when the returned developer payload equals the one
		// sent and both the purchase JSON and signature are non-null; coins are credited through
		// NaverPuchase_success only after requestConsume succeeds. The cancel, error and mismatch
		// paths just show a message, and none of them hides BlockPanel2 within this class.
		NIAPNativeExtension.Instance.requestPayment(productId, quantity, payload,
		                                            result =>
		                                            {
														if (result != null) {
															Debug.Log("requestPayment requestConsume result : " + result);
															if (result.getDeveloperPayload() == payload) {
																if (result.getOriginalPurchaseAsJsonText() != null && result.getSignature() != null) {
																	NIAPNativeExtension.Instance.requestConsume(
																		result.getOriginalPurchaseAsJsonText (),
																		result.getSignature (), 
																		niapResult => {
																			NaverPuchase_success(item_id);
																		}, error => {
																			this.showMessage ("requestConsume error code : " + error.getCode () + ", error message : " + error.getMessage ());
																		}
																	);
																}
															} else {
																// payload 값이 일치하지 않습니다. 다른 앱에서 결제가 진행된 의심이 있습니다.
																this.showMessage ("requestPayment result : " + result.ToString());
															}
															
														}
		                                            },
		                                            result =>
		                                            {
														// 구매 창을 닫았습니다.
														this.showMessage("requestPayment canceled");
		                                            },
		                                            error =>
		                                            {
														// 에러가 발생했습니다.
														this.showMessage("requestPayment error code : " + error.getCode() + ", error message : " + error.getMessage());
		                                            }
		                                            );
	}

	/// <summary>
	/// Handles the confirm button according to LobbyManager.p_item. A coin-pack id goes to a
	/// purchase path, "item" buys the box held in p_obj, and any other value only closes
	/// ConfirmPanel. With naver false, each pack id calls its PuchaseWindow handler; with naver
	/// true, the pack is credited through NaverPuchase_success.
	/// </summary>
	public void p_ok_click()
	{
		bool naver = false; //네이버 인앱 관련
		GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();
		if (GameObject.Find("SceneManager").GetComponent<LobbyManager> ().p_item == "w1000") {
			if(naver){
				NaverPuchase_success("w1000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w1000_click ();
			}

		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "w3000") {
			if(naver){
				NaverPuchase_success("w3000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w3000_click ();
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "w5000") {
			if(naver){
				NaverPuchase_success("w5000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w5000_click ();
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "w10000") {
			if(naver){
				NaverPuchase_success("w10000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w10000_click ();
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "w30000") {
			if(naver){
				NaverPuchase_success("w30000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w30000_click ();
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "w50000") {
			if(naver){
				NaverPuchase_success("w50000");
			}
			else
			{
				Soomla.Store.Example.PuchaseWindow.w50000_click ();
			}
		} else if (GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_item == "item") {
			// Buying an item deducts the box's Coin_value from the balance: 12,000 minus 5000
			// stores "7000" and shows "7,000". It then appends the Image sprite name, which
			// TypeChange set to the item id, so pitems "1|17|33|49" becomes "1|17|33|49|5" for id
			// 5.
			long coin = long.Parse (PlayerPrefs.GetString ("coin", "0"));
			GameObject clone = GameObject.Find ("SceneManager").GetComponent<LobbyManager> ().p_obj;
			coin -= int.Parse(clone.transform.FindChild("Coin_value").GetComponent<UILabel>().text);
			PlayerPrefs.SetString ("coin", coin.ToString());
			GameObject.Find ("ShopPanel").transform.FindChild ("Coin_All").GetComponent<UILabel> ().text = string.Format("{0:#,##0}", coin);
		
			string playeritems = PlayerPrefs.GetString ("pitems", "1|17|33|49");
			playeritems = playeritems + "|" + clone.transform.FindChild ("Image").GetComponent<UISprite> ().spriteName;
			PlayerPrefs.SetString ("pitems", playeritems);

			// Only the clicked box switches to the equip state; the pitems field itself is
			// refreshed later by KnightDataSet.
			clone.transform.FindChild ("PBtn").GetComponent<UISprite> ().spriteName = "Button_Equip";
			clone.transform.FindChild ("PBtn").GetComponent<UIButton> ().normalSprite = "Button_Equip";
			clone.transform.FindChild ("PBtn/Label").GetComponent<UILabel> ().text = "장착";
		}

		// ConfirmPanel is closed on every path, including unmatched p_item values.
		GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);

	}

	public void p_no_click()
	{
		GameObject.Find("ShopPanel").transform.FindChild("ConfirmPanel").gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides NgPanel and also BlockPanel2, the blocker shown by NaverPuchase.
	/// </summary>
	public void ng_close_click()
	{
		GameObject.Find("ShopPanel").transform.FindChild("NgPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("BlockPanel2").gameObject.SetActive(false);
	}
	/// <summary>
	/// Passes messages from the payment callbacks to NIAPNativeExtension.showMessage.
	/// </summary>
	private void showMessage( string message )
	{
		NIAPNativeExtension.Instance.showMessage( message );
	}
}
