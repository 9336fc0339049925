/*
 * Runs the lobby scene. Start reads item lists from PlayerPrefs, enables and skins stage buttons
 * up to a fixed count, and dresses the knight models through Knight_change. The click handlers
 * open and close overlay panels (shop, knight state, settings, free gold) in matching pairs, using
 * before_center to hide or restore the centered item's stage widgets. FixedUpdate walks the knight
 * back and forth once the title coroutine chain sets title_setup, and it refreshes the free-gold
 * highlight every 60 seconds. The rewarded-ad flow adds coins, lowers ads_count and stamps
 * SaveAdsTime, and FreeGold_click and FreeGold_check read these values to gate the video button.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Advertisements;

public class LobbyManager_first : MonoBehaviour {

	//インスペクターでセットするゲームオブジェクト
	public GameObject knight;
	public GameObject seller;
	public GameObject shop;

	[HideInInspector]
	public string p_item;
	[HideInInspector]
	public GameObject p_obj;

	/// <summary>
	/// Filled by splitting PlayerPrefs strings on '|'. Each eitems entry wraps its id in '#' (the
	/// default gives "#1#", "#17#" and so on), and Knight_change strips the '#' before comparing.
	/// </summary>
	private string[] pitems;
	private string[] eitems;

	public AudioClip stage_sound;//ステージへ行くSE

	private Animator animator;
	private Animator seller_animator;
	private float move_time = 0.0f;
	/// <summary>
	/// Set only in Button_motion, after the knight animator is assigned, so FixedUpdate never reads
	/// animator before that assignment.
	/// </summary>
	private bool title_setup = false;
	/// <summary>
	/// The grid item most recently centered. Start sets it to House, LockEffAct2 to Dungeon01, and
	/// knowWhatIsCentered to each newly centered item; the panel handlers hide or show its Stage
	/// and StageNamePanel children.
	/// </summary>
	public GameObject before_center;
	/// <summary>
	/// The grandparent of the stage button named after f_count; GoDungeon centers the scroll grid
	/// on it.
	/// </summary>
	private GameObject knight_position;
	private bool fairy_flug = false;
	/// <summary>
	/// Adds up deltaTime in FixedUpdate; when it passes 60 seconds it goes back to zero and
	/// FreeGold_check runs.
	/// </summary>
	private float fgchk_time = 0.0f;

	/// <summary>
	/// When no SaveAdsTime is stored, the default is now, so today's midnight minus it is not
	/// positive and nothing changes. A time saved before today gives a positive difference and
	/// refills ads_count to 5: for example, saved at 23:00 yesterday gives 3600 seconds.
	/// </summary>
	void OnEnable () {
		string SaveAds = PlayerPrefs.GetString ("SaveAdsTime", System.DateTime.Now.ToString ());
		if ((DateTime.Today - DateTime.Parse (SaveAds)).TotalSeconds > 0) {
			PlayerPrefs.SetInt ("ads_count", 5);
		}
	}

	void Start () {
		Time.timeScale = 1.0f;//ゲームスピード通常化

		PlayerPrefs.SetInt("tutorial", 1);//チュートリアル有効化

		// The owned and equipped defaults use the same four ids; the equipped list wraps each id
		// in '#'.
		string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
		string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");
		pitems = p_item_str.Split('|');
		eitems = e_item_str.Split('|');

		// Fixed at 11, so every button whose name parses to 11 or less is enabled and the rest are
		// disabled. The cleared-sprite branch needs f_count != 11, so it does not run with this
		// value. Button names must be integers, because Int32.Parse throws on anything else.
		int f_count = 11;

		GameObject[] stage_btns = GameObject.FindGameObjectsWithTag ("stage_btn");
		foreach (GameObject obj in stage_btns) {
			if(Int32.Parse(obj.name) <= f_count){
				obj.GetComponent<UIButton> ().isEnabled = true;
				if (Int32.Parse(obj.name) < f_count && f_count != 11) {
					//クリア済み判定
					if (Int32.Parse(obj.name) % 5 == 0) {
						// Among multiples of five, the names 15, 35, 55, 75 and 95 get the _3
						// sprites and the other multiples get _2. For example, "20" gets
						// MapStageClear_2 and "35" gets MapStageClear_3.
						if(obj.name == "15" || obj.name == "35" || obj.name == "55" || obj.name == "75" || obj.name == "95"){
							obj.GetComponent<UISprite> ().spriteName = "MapStageClear_3";
							obj.GetComponent<UIButton> ().normalSprite = "MapStageClear_3";
							obj.GetComponent<UIButton> ().pressedSprite = "MapStageClear_3_1";
						}else{
							obj.GetComponent<UISprite> ().spriteName = "MapStageClear_2";
							obj.GetComponent<UIButton> ().normalSprite = "MapStageClear_2";
							obj.GetComponent<UIButton> ().pressedSprite = "MapStageClear_2_1";
						}
					} else {
						// Names that are not multiples of five, such as "7", get the plain _1
						// cleared sprite.
						obj.GetComponent<UISprite>().spriteName = "MapStageClear_1";
						obj.GetComponent<UIButton> ().normalSprite = "MapStageClear_1";
						obj.GetComponent<UIButton> ().pressedSprite = "MapStageClear_1_1";
					}


				}					
			}else{
				obj.GetComponent<UIButton> ().isEnabled = false;
			}
		}

		// Finds the button named by f_count and climbs two parents to reach the grid item that
		// holds it. Then it dresses the models and treats House as the starting center.
		knight_position = GameObject.Find (f_count.ToString ()).transform.parent.transform.parent.gameObject;
		Knight_change ();
		before_center = GameObject.Find ("House");
	}

	public void Fairy_coin_panel(){
	}

	public void Fairy_coin_click(){
	}

	/// <summary>
	/// Waits 0.2 seconds, then centers the grid on the knight's stage item.
	/// </summary>
	IEnumerator ForGoDungeon(){
		yield return new WaitForSeconds (0.2f);
		GoDungeon ();
	}

	//LockAckが発生したので実行する
	//Re:Rebuildのための追加
	public void LockAck(){
		//開放演出開始
		StartCoroutine ("LockEffAct");
	}
	/// <summary>
	/// The coroutines here and in LockAck are started by their name as a string, so renaming one of
	/// them stops it from running without a compile error.
	/// </summary>
	public void LockAck2(){
		//開放演出開始
		StartCoroutine ("LockEffAct2");
	}
	//開放演出開始
	IEnumerator LockEffAct() {
		yield return new WaitForSeconds (1f);
		// After 1 second this shows Dungeon01's Panel, hides its Stage and centers the grid on it,
		// then Flow2Start runs Flowchart2's Start block 0.5 seconds later.
		GameObject.Find ("Dungeon01").transform.FindChild ("Panel").gameObject.SetActive (true);
		GameObject.Find ("Dungeon01").transform.FindChild ("Stage").gameObject.SetActive (false);
		GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (GameObject.Find ("ScrollView/Grid/Dungeon01").transform);
		StartCoroutine ("Flow2Start");
	}
	//ステージ開放
	IEnumerator LockEffAct2() {
		yield return new WaitForSeconds (0.2f);
		// Plays the lock effect, then records Dungeon01 as before_center so that
		// knowWhatIsCentered sees no change when the grid lands there. Go11 follows 3.3 seconds
		// later.
		GameObject.Find("Dungeon01").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
		before_center = GameObject.Find ("Dungeon01");
		StartCoroutine ("Go11");
	}
	//ステージ開放後にシーン変更させない様に
	IEnumerator Go11() {
		yield return new WaitForSeconds (3.3f);
		// Shows the tuto object and turns off the UIScrollView component, so the grid stays on
		// Dungeon01.
		GameObject.Find ("Dungeon01").transform.FindChild ("tuto").gameObject.SetActive (true);
		GameObject.Find ("ScrollView").transform.GetComponent<UIScrollView> ().enabled = false;
	}
		
	IEnumerator Button_motion() {

		//モデル位置合わせのために待機
		yield return new WaitForSeconds (1.5f);

		// The 1.5-second wait comes first; only after it are animator and seller_animator
		// assigned. knowWhatIsCentered, GoShop and SellerStop depend on seller_animator being set
		// here.
		animator = knight.transform.GetComponentInChildren<Animator> ();
		seller_animator = seller.transform.GetComponentInChildren<Animator> ();

		animator.SetTrigger ("Idle");

		// Turning this flag on starts the patrol in FixedUpdate; Flowchart1's Start block runs 1
		// second later.
		title_setup = true;

		StartCoroutine ("Flow1Start");

	}

	IEnumerator Flow1Start() {
		yield return new WaitForSeconds (1f);
		GameObject.Find ("FlowObj").transform.FindChild ("Flowchart1").GetComponent<Fungus.Flowchart> ().ExecuteBlock("Start");
	}

	IEnumerator Flow2Start() {
		yield return new WaitForSeconds (0.5f);
		GameObject.Find ("FlowObj").transform.FindChild ("Flowchart2").GetComponent<Fungus.Flowchart> ().ExecuteBlock("Start");
	}

	void FixedUpdate () {
		// Refills ads_count to 5 only when a fixed step lands on 00:00:00, and only if the count
		// has dropped below 5.
		if (DateTime.Now.Hour == 0) {
			if (DateTime.Now.Minute == 0) {
				if (DateTime.Now.Second == 0) {
					if (PlayerPrefs.GetInt ("ads_count", 0) < 5) {
						PlayerPrefs.SetInt ("ads_count", 5);
					}
				}
			}
		}
		fgchk_time += Time.deltaTime;
		if (fgchk_time > 60.0f) {
			fgchk_time = 0.0f;
			FreeGold_check ();
		}
			
		if (title_setup == true) {
			// While the Move state plays, a scale x of 1 means heading right: the knight moves
			// 0.006 per step along this object's right vector until local x reaches 110, then
			// scale x flips to -1. It then moves left until local x drops to -340 and flips back.
			if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Move")) {
				//移動
				if (knight.transform.localScale.x == 1.0f) {
					if (knight.transform.localPosition.x < 110f) {
						knight.transform.position += transform.right * 0.006f;
					} else {
						Vector3 scale = knight.transform.localScale;
						scale.x = -1.0f;
						knight.transform.localScale = scale;
					}
				} else {
					if (knight.transform.localPosition.x > -340.0f) {
						knight.transform.position += transform.right * -0.006f;
					} else {
						Vector3 scale = knight.transform.localScale;
						scale.x = 1.0f;
						knight.transform.localScale = scale;
					}
				}
			}

			// Plain assignment, not +=, so knowWhatIsCentered stays the only onCenter handler even
			// though this runs every step.
			GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().onCenter = knowWhatIsCentered;
		}
	}

	/// <summary>
	/// Acts only when the centered item changes. For example, moving from House to Dungeon01
	/// reverses the Shop tween and sets the seller's Walk trigger, while moving back to House only
	/// records House.
	/// </summary>
	public void knowWhatIsCentered(GameObject _centeredItem){
		if (_centeredItem != before_center) {
			if (_centeredItem != GameObject.Find ("House")) {
				GameObject.Find ("Shop").GetComponent<TweenPosition> ().PlayReverse ();
				seller_animator.SetTrigger ("Walk");
			}
			before_center = _centeredItem;
		}
	}

	public void GoDungeon(){
		GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (knight_position.transform);
	}
	public void GoHome(){
		// Swaps in the home background and centers the grid on House.
		GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "LobbyBack_2";
		GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (GameObject.Find ("ScrollView/Grid/House").transform);
	}

	public void GoShop(){
		// Centers on House first, so knowWhatIsCentered does not reverse the shop tween that plays
		// forward just after.
		GoHome ();
		seller_animator.SetTrigger ("Walk");
		//ゲームオブジェクトを現れさせる演出
		GameObject.Find("Shop").GetComponent<TweenPosition>().Play();
	}

	public void SellerStop(){
		seller_animator.SetTrigger ("Idle");
	}

	public void Stage_click(){
		// Needs an AudioSource on this same GameObject.
		AudioSource audioSource = GetComponent<AudioSource> ();
		audioSource.clip = stage_sound;
		audioSource.Play ();
	}

	public void Shop_click(){
		// Records that the shop has been opened. CheckSellMark then keeps the shop mark hidden
		// until it resets this key once nothing is affordable.
		PlayerPrefs.SetInt ("s_sellmark", 1);
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (false);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (false);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (false);
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("ShopPanel").gameObject.SetActive (true);
	}

	public void ShopExit_click(){
		// The reverse of Shop_click. Knight_change at the end applies any equipment change made in
		// the shop to the models.
		GameObject.Find ("CommonManager").GetComponent<CommonManager> ().Button_click ();
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (true);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (true);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (false);
		GameObject.Find ("UIPanel").transform.Find ("ShopPanel").gameObject.SetActive (false);
		// Only centered items that have a Stage child get their widgets back, and StageNamePanel
		// is expected next to Stage.
		if(before_center.transform.FindChild("Stage") != null){
			before_center.transform.FindChild("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild("StageNamePanel").gameObject.SetActive (true);
		}
		Knight_change ();
	}

	public void StateExit_click(){
		// The reverse of State_click: restores the characters and the centered stage widgets, then
		// redresses the knight.
		GameObject.Find ("CommonManager").GetComponent<CommonManager> ().Button_click ();
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (true);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (true);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (false);
		GameObject.Find ("UIPanel").transform.Find ("KnightPanel").gameObject.SetActive (false);
		if(before_center != null && before_center.transform.FindChild("Stage") != null){
			before_center.transform.FindChild("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild("StageNamePanel").gameObject.SetActive (true);
		}
		Knight_change ();
	}

	/// <summary>
	/// Hides the characters and stage widgets and opens the settings panel. The sound button sprite
	/// follows set_mute, and a local-user sign-in is requested.
	/// </summary>
	public void Setting_click(){
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (false);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (false);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (false);
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("SettingPanel").gameObject.SetActive (true);
		if (PlayerPrefs.GetInt ("set_mute", 0) == 1) {
			GameObject.Find ("Sound").GetComponent<UISprite> ().spriteName = "Button_SoundOff";
		} else {
			GameObject.Find ("Sound").GetComponent<UISprite> ().spriteName = "Button_SoundOn";
		}
		Social.localUser.Authenticate(HandleAuthenticated);
	}

	public void State_click(){
		// Records that the knight panel has been opened, so CheckSellMark keeps the knight mark
		// hidden until it resets this key.
		PlayerPrefs.SetInt ("k_sellmark", 1);
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (false);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (false);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (false);
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("KnightPanel").gameObject.SetActive (true);
		Knight_change ();
	}

	/// <summary>
	/// The sign-in callback; it ignores the success flag.
	/// </summary>
	void HandleAuthenticated (bool success) {
	}

	public void GameCenter_click(){
		// Uses the button's current sprite as state: the Button_GameCenter sprite opens the
		// leaderboard, and any other sprite requests sign-in again.
		if (GameObject.Find ("SettingPanel").transform.FindChild ("Gamecenter").GetComponent<UISprite> ().spriteName == "Button_GameCenter") {
			Social.ShowLeaderboardUI();
		} else {
			Social.localUser.Authenticate (HandleAuthenticated);
		}
	}

	public void FaceBook_click(){
		GameObject.Find ("ForFaceBook").GetComponent<FacebookAct> ().FaceBookIcon_click ();
	}

	/// <summary>
	/// The reverse of Setting_click.
	/// </summary>
	public void SettingExit_click(){
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (true);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (true);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (true);
		if(before_center.transform.FindChild("Stage") != null){
			before_center.transform.FindChild("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild("StageNamePanel").gameObject.SetActive (true);
		}
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (false);
		GameObject.Find ("UIPanel").transform.Find ("SettingPanel").gameObject.SetActive (false);
	}

	public void FreeGoldExit_click(){
		// Called by the close button and also by the ad reward callback once coins are paid.
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (true);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (true);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (true);
		if(before_center != null && before_center.transform.FindChild("Stage") != null){
			before_center.transform.FindChild("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild("StageNamePanel").gameObject.SetActive (true);
		}
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (false);
		GameObject.Find ("UIPanel").transform.Find ("FreeGoldPanel").gameObject.SetActive (false);
	}

	public void TitleClick(){
		// Starts the title chain: the camera tween plays, and Button_motion then sets up the
		// animators after 1.5 seconds, turns on title_setup and starts Flowchart1.
		GameObject.Find ("UIRoot/Camera").GetComponent<TweenPosition> ().Play();
		StartCoroutine ("Button_motion");
		GameObject.Find ("UIRoot").transform.FindChild ("WhitePanel").gameObject.SetActive (true);
	}

	/// <summary>
	/// Reads eitems again, then walks item ids from 1 for as long as GetItemsData succeeds. For
	/// each equipped id, it replaces the material on every object with the tag for that item's
	/// type, loading the material from Equipment/Material plus the item's material name. With
	/// eitems "#1#|#17#", ids 1 and 17 match, and any other type string changes nothing.
	/// </summary>
	public void  Knight_change(){
		string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");
		eitems = e_item_str.Split('|');

		ItemsDataList itemList = new ItemsDataList ("Data/items");
		itemList.Load ();

		ItemsData t_item;
		int i = 1;
		for (; itemList.GetItemsData(i, out t_item); i++){

			foreach (string e_item in eitems) {
				//eitemsのidの#を外す
				string e_item_id = e_item.Replace("#", string.Empty);
				//セットしたアイテムと一致するか
				if (i.ToString () == e_item_id) {
					//種別による役割分担
					if (t_item.type == "head") {
						//頭に対する適用処理
						GameObject[] gos = GameObject.FindGameObjectsWithTag ("Head");
						foreach (GameObject go in gos) {
							go.GetComponent<MeshRenderer> ().material = Resources.Load ("Equipment/Material/" + t_item.material) as Material;
						}
					} else if (t_item.type == "body") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag ("Body");
						foreach (GameObject go in gos) {
							go.GetComponent<MeshRenderer> ().material = Resources.Load ("Equipment/Material/" + t_item.material) as Material;
						}
					} else if (t_item.type == "shild") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag ("Shild");
						foreach (GameObject go in gos) {
							go.GetComponent<MeshRenderer> ().material = Resources.Load ("Equipment/Material/" + t_item.material) as Material;
						}
					} else if (t_item.type == "sword") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag ("Sword");
						foreach (GameObject go in gos) {
							go.GetComponent<MeshRenderer> ().material = Resources.Load ("Equipment/Material/" + t_item.material) as Material;
						}
					}
					// Leaves only the inner loop over eitems; the outer loop goes on to the next
					// id.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Hides both sale marks first, so a mark shows again only if one of the checks below turns it
	/// back on.
	/// </summary>
	public void CheckSellMark(){
		GameObject.Find ("GoKnight").transform.FindChild ("SellMark").gameObject.SetActive (false);
		GameObject.Find ("GoShop").transform.FindChild ("SellMark").gameObject.SetActive (false);

		// Coins are stored as a string and parsed as a 64-bit number; a non-numeric value makes
		// Int64.Parse throw.
		long coin = Int64.Parse (PlayerPrefs.GetString ("coin", "0"));
		int levelup_coin = PlayerPrefs.GetInt ("levelup_coin", 10);
		int magic_coin = 0;
		int skill_coin = 0;
		string[] pitem;
		string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
		pitem = p_item_str.Split('|');

		//次にレベルアップするのに必要なコインを取得
		LevelupData level_info;
		LevelupDataList LevelupList = new LevelupDataList ("Data/levelup");
		LevelupList.Load ();
		// Looks up the row for the next level (levelup_cnt + 1). For example, a count of 3 reads
		// row 4; the default of 10 stays if the lookup returns null.
		LevelupList.GetLevelupData (PlayerPrefs.GetInt ("levelup_cnt", 0) + 1, out level_info);
		if (level_info != null) {
			levelup_coin = level_info.coin;
		}

		//次に魔法を買うのに必要なコインを取得
		MagicsDataList MagicList = new MagicsDataList ("Data/magics");
		MagicList.Load ();
		MagicsData magic_data;
		int i = 1;
		int magic_id = PlayerPrefs.GetInt ("magic_id", 1);
		for (; MagicList.GetMagicsData(i, out magic_data); i++){
			// Finds the next magic after magic_id. While c_stage_id is below 111, rows above 12
			// leave magic_coin at 0, and the sale check treats 0 as nothing to buy.
			if (magic_id + 1 == i) {
				//無料特典ステージでは、魔法とスキルをセールから外す
				if (PlayerPrefs.GetInt ("c_stage_id", 0) < 111 && i > 12) {
				} else {
					magic_coin = magic_data.coin;
				}
				break;
			}
		}

		//次にスキルを買うのに必要なコインを取得
		SkillsDataList SkillList = new SkillsDataList ("Data/skills");
		SkillList.Load ();
		i = 1;
		SkillsData skill_data;
		int skill_id = PlayerPrefs.GetInt ("skill_id", 1);
		for (; SkillList.GetSkillsData(i, out skill_data); i++){
			// The same next-row and stage-111 rule as the magic lookup, applied to skills.
			if (skill_id + 1 == i) {
				//無料特典ステージでは、魔法とスキルをセールから外す
				if (PlayerPrefs.GetInt ("c_stage_id", 0) < 111 && i > 12) {
				} else {
					skill_coin = skill_data.coin;
				}
				break;
			}
		}



		//ナイトのセールマーク判定
		//必要なコイン以内（かつ0以外）だとセールマーク
		if ((levelup_coin <= coin && levelup_coin != 0) || (magic_coin <= coin && magic_coin != 0) || (skill_coin <= coin && skill_coin != 0)) {
			if (PlayerPrefs.GetInt ("k_sellmark", 0) == 0) {
				GameObject.Find ("GoKnight").transform.FindChild ("SellMark").gameObject.SetActive (true);
			}
		} else {
			//私服アイテムを購入→購入金額+少金額でコイン持つ→私服アイテムを外す→ショップ入る→コイン押す→戻る
			//上記のルートを辿った場合、k_sellを0にする
			PlayerPrefs.SetInt ("k_sellmark", 0);
		}

		//次にアイテムを買うのに必要なコインを取得
		ItemsDataList itemList = new ItemsDataList ("Data/items");
		itemList.Load ();
		ItemsData t_item;
		int id = 1;
		bool sell_flug = false;
		int item_coin;
		// Stops at the first item with a nonzero cost within the coins that is not in the owned
		// list. Stage-type-2 items are skipped by continue while c_stage_id is below 111.
		for (; itemList.GetItemsData(id, out t_item); id++){
			item_coin = t_item.coin;
			if (item_coin <= coin && item_coin != 0) {
				//すでに購入済みのアイテムではないかどうか
				bool buy_flug = false;
				foreach (string pitem_id in pitem) {
					// Each owned entry must be numeric, because Int32.Parse throws otherwise.
					if (Int32.Parse (pitem_id) == t_item.id) {
						buy_flug = true;
						break;
					}
				}
				if (buy_flug == false) {
					//無料特典ステージでは、武器防具を購入できない
					if (PlayerPrefs.GetInt ("c_stage_id", 0) < 111 && t_item.stage_type == 2) {
						continue;
					} else {
						sell_flug = true;
						if (PlayerPrefs.GetInt ("s_sellmark", 0) == 0) {
							GameObject.Find ("GoShop").transform.FindChild ("SellMark").gameObject.SetActive (true);
						}
						break;
					}
				}
			}
		}

		// Nothing is affordable, so the shop mark can show again the next time an item is.
		if (sell_flug == false) {
			//私服アイテムを購入→購入金額+少金額でコイン持つ→私服アイテムを外す→ルート画面に戻る
			//上記のルートを辿った場合、s_sellを0にする
			PlayerPrefs.SetInt ("s_sellmark", 0);
		}
	}

	public void AdsClick() {
		// ads_count is read before the ad is shown. The callback decrements this captured value,
		// not a fresh read.
		int ads_count = PlayerPrefs.GetInt ("ads_count", 5);

		if (Advertisement.IsReady ()) {
			Advertisement.Show ("rewardedVideo", new ShowOptions {
				resultCallback = result => {
					// Pays out only when the result's enum name is Finished; any other result
					// changes nothing.
					if (result.ToString () == "Finished") {
						long coin = Int64.Parse (PlayerPrefs.GetString ("coin", "0"));

						int c_stage_id = PlayerPrefs.GetInt ("c_stage_id", 11);
						// The reward row is c_stage_id (11 when nothing is stored) capped at 205,
						// so stage 230 pays row 205's levelup_coin.
						if (c_stage_id >= 205) {
							c_stage_id = 205;
						}
						StageData t_stage;
						StageDataList StageList = new StageDataList ("Data/stage");
						StageList.Load ();
						StageList.GetStageData (c_stage_id, out t_stage);

						coin += t_stage.levelup_coin;
						PlayerPrefs.SetString ("coin", coin.ToString ());
						ads_count--;
						PlayerPrefs.SetInt ("ads_count", ads_count);
						// This timestamp feeds both the 600-second cooldown and the new-day reset
						// in OnEnable.
						PlayerPrefs.SetString ("SaveAdsTime", System.DateTime.Now.ToString ());
						CheckSellMark ();
						FreeGoldExit_click ();
					}
				}
			});
		}
	}

	/// <summary>
	/// Opens the free-gold panel, hiding the characters and the centered stage widgets.
	/// </summary>
	public void FreeGold_click(){
		GameObject.Find ("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (false);
		GameObject.Find ("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (false);
		GameObject.Find ("Shop").transform.Find ("Seller").gameObject.SetActive (false);
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find ("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (true);
		GameObject.Find ("UIPanel").transform.Find ("FreeGoldPanel").gameObject.SetActive (true);
		if(PlayerPrefs.GetInt ("FirstFB", 0) == 1){
			GameObject.Find ("UIPanel").transform.Find ("FreeGoldPanel/FaceBookBtn/Label").GetComponent<UILabel> ().text = "FACEBOOK";
		}

		int c_stage_id = PlayerPrefs.GetInt ("c_stage_id", 11);
		if (c_stage_id >= 205) {
			c_stage_id = 205;
		}
		StageData t_stage;
		StageDataList StageList = new StageDataList ("Data/stage");
		StageList.Load ();
		StageList.GetStageData (c_stage_id, out t_stage);
		// Uses the same capped stage row as the reward. "{0:#,###}" adds group separators (12500
		// shows as "12,500") and prints nothing for 0.
		GameObject.Find("FreeGoldPanel").transform.FindChild ("VidoeBtn/Label").GetComponent<UILabel> ().text = "FREE GOLD\n" + string.Format ("{0:#,###}", t_stage.levelup_coin );

		int ads_count = PlayerPrefs.GetInt ("ads_count", 5);
		string SaveAds = PlayerPrefs.GetString ("SaveAdsTime", System.DateTime.Now.ToString ());
		DateTime sTime = DateTime.Parse (SaveAds);
		var span = DateTime.Now - sTime;

		// The button is enabled when an ad is ready, ads_count is above 0, and either more than
		// 600 seconds have passed since the last watch or the count is still 5. For example, a
		// count of 3 with a watch 5 minutes ago disables it.
		if (Advertisement.IsReady ()) {
			if (ads_count > 0) {
				if (span.TotalSeconds > 600) {
					//広告視聴可
					GameObject.Find ("VidoeBtn").transform.GetComponent<UIButton> ().isEnabled = true;
				} else {
					//表示されていたプレートを再度表示させないロジック
					if (ads_count == 5) {
						GameObject.Find ("VidoeBtn").transform.GetComponent<UIButton> ().isEnabled = true;
					} else {
						//広告視聴不可
						GameObject.Find ("VidoeBtn").transform.GetComponent<UIButton> ().isEnabled = false;
					}
				}
			} else {
				//広告視聴不可
				GameObject.Find ("VidoeBtn").transform.GetComponent<UIButton> ().isEnabled = false;
			}
		} else {
			//広告視聴不可
			GameObject.Find ("VidoeBtn").transform.GetComponent<UIButton> ().isEnabled = false;
		}
	}

	public void FreeGold_check(){
		//表示判定
		int ads_count = PlayerPrefs.GetInt ("ads_count", 5);
		string SaveAds = PlayerPrefs.GetString ("SaveAdsTime", System.DateTime.Now.ToString ());
		DateTime sTime = DateTime.Parse (SaveAds);
		var span = DateTime.Now - sTime;
		if (ads_count > 0) {
			if (span.TotalSeconds > 600) {
				GameObject.Find ("FreeGold").transform.FindChild ("FGlight").gameObject.SetActive (true);
			} else {
				if (ads_count == 5) {
					GameObject.Find ("FreeGold").transform.FindChild ("FGlight").gameObject.SetActive (true);
				} else {
					GameObject.Find ("FreeGold").transform.FindChild ("FGlight").gameObject.SetActive (false);
				}
			}
		} else {
			GameObject.Find ("FreeGold").transform.FindChild ("FGlight").gameObject.SetActive (false);
		}
	}
}
