/*
 * Runs the lobby and world-map scenes. Start reads saved progress and equipment from PlayerPrefs,
 * unlocks the stage buttons up to the saved stage and dresses the knight. It then either scrolls
 * the map to the knight's stage or plays an unlock effect on a newly reached dungeon. The scene
 * name picks the stage range, and "Lobby"/"Lobby_title" cap stages at 105. The shop, knight,
 * settings, free-gold and fairy handlers share one pattern: hide the lobby characters, show
 * BlockPanel plus the panel, and let the matching exit handler undo it. FixedUpdate walks the
 * knight and keeps the scroll-centre callback registered, and that callback uses before_center to
 * switch buttons and backgrounds. Coins are stored as a string and parsed as long, while ads_count
 * and SaveAdsTime gate the rewarded video.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance per lobby scene; almost every UI element is reached through GameObject.Find by name
/// or path, so renaming scene objects breaks these lookups at run time.
/// </summary>
public class LobbyManager : MonoBehaviour {
	/// <summary>
	/// Root moved by FixedUpdate; the sign of its localScale.x is the facing direction (1 walks
	/// right, -1 walks left) and its child Animator's "Move" state gates walking.
	/// </summary>
	public GameObject knight;
	/// <summary>
	/// Its child Animator receives the "Walk" and "Idle" triggers from GoShop, SellerStop and
	/// knowWhatIsCentered.
	/// </summary>
	public GameObject seller;
	public GameObject shop;
	[HideInInspector]
	public string p_item;
	[HideInInspector]
	public GameObject p_obj;
	/// <summary>
	/// Owned item ids split from the "pitems" pref in Start; CheckSellMark re-reads that pref into
	/// its own local array.
	/// </summary>
	string[] pitems;
	/// <summary>
	/// Equipped item ids, each wrapped in '#' such as "#17#"; Knight_change refreshes this from the
	/// pref and strips the '#'.
	/// </summary>
	string[] eitems;
	/// <summary>
	/// Clip assigned to this object's AudioSource by Stage_click.
	/// </summary>
	public AudioClip stage_sound;
	Animator animator;
	Animator seller_animator;
	float move_time;
	/// <summary>
	/// Set once the animators are cached; FixedUpdate reads animator only while this is true, so
	/// title scenes do no patrol until Button_motion runs.
	/// </summary>
	bool title_setup;
	/// <summary>
	/// Grid item last reported as centred; the panel handlers hide and re-show its "Stage" and
	/// "StageNamePanel" children. In the lock_clear path Start does not assign it, so it keeps its
	/// Inspector value unless LockEffAct matches a dungeon.
	/// </summary>
	public GameObject before_center;
	/// <summary>
	/// Grid item (two parents above the current stage button) that GoDungeon and DungeonSet2 scroll
	/// to and that disables GoDown when centred.
	/// </summary>
	GameObject knight_position;
	/// <summary>
	/// True only after the reward branch of Fairy_coin_panel; Fairy_coin_click then restamps
	/// SaveLastTime.
	/// </summary>
	bool fairy_flug;

	/// <summary>
	/// Refills ads_count to 5 once the saved ad time falls before today's midnight. Example: saved
	/// yesterday at 23:00 gives Today minus saved = +3600 s, so the count refills. Saved today at
	/// 09:00 gives a negative span and no refill. With no saved time the default is Now, which is
	/// after midnight, so nothing changes.
	/// </summary>
	void OnEnable() {
		String SaveAdsTimes = PlayerPrefs.GetString("SaveAdsTime", System.DateTime.Now.ToString());
		// DateTime.Parse reads back the culture-formatted text that DateTime.ToString wrote, so
		// both must run under the same culture settings.
		System.DateTime SaveAdsTime = System.DateTime.Parse(SaveAdsTimes);
		System.TimeSpan compareDay = System.DateTime.Today - SaveAdsTime;
		if (compareDay.TotalSeconds > 0) {
			PlayerPrefs.SetInt("ads_count", 5);
		}
		// Title scenes skip the sell marks and free-gold light here; Button_motion calls both
		// after the title is dismissed.
		if (Application.loadedLevelName == "Lobby_title" || Application.loadedLevelName == "Lobby_title2") {
		} else {
			CheckSellMark();
			FreeGold_check();
		}
	}
	
	void Start() {
		// Logs a "Lobby" screen view through the analytics tracker held by LocalNotifyScript when
		// that component is found.
		if(GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>() != null) {
			GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>().googleAnalytics.LogScreen ("Lobby");
		}

		// The Portal pref set to 1 shows the portal in the house; any other value hides it.
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("House/CharacterPanel").transform.FindChild("Portal").gameObject.SetActive(true);
		} else {
			GameObject.Find("House/CharacterPanel").transform.FindChild("Portal").gameObject.SetActive(false);
		}
		if(Debug.isDebugBuild) {
		}
		// Seeds the fairy timer on first run, so the first reward counts from this moment rather
		// than from the parse default.
		if(PlayerPrefs.GetString("SaveLastTime","none") == "none") {
			PlayerPrefs.SetString("SaveLastTime",System.DateTime.Now.ToString());
		}
		// Restores normal time scale; the WaitForSeconds delays used by the coroutines below run
		// on scaled time and would stall at zero.
		Time.timeScale = 1f;
		// With no saved data the player owns items 1, 17, 33 and 49, and the equipped list holds
		// the same ids in '#'-wrapped form.
		string p_item_str = PlayerPrefs.GetString ("pitems", "1|17|33|49");
		string e_item_str = PlayerPrefs.GetString ("eitems", "#1#|#17#|#33#|#49#");
		pitems = p_item_str.Split ('|');
		eitems = e_item_str.Split ('|');
		
		// Outside the title scenes the view starts at House, so GoHouse is disabled, and the
		// animators are cached before FixedUpdate starts using them.
		if (Application.loadedLevelName == "Lobby_title" || Application.loadedLevelName == "Lobby_title2") {
		} else {
			GameObject.Find("GoHouse").GetComponent<UIButton>().isEnabled = false;
			animator = knight.transform.GetComponentInChildren<Animator>();
			seller_animator = seller.transform.GetComponentInChildren<Animator>();
			title_setup = true;
		}

		// c_id is the highest unlocked stage and n_id is the stage whose button gets the "point"
		// marker; a missing pref reads as 0, which keeps the default of 11.
		int c_id = 11;
		int n_id = 11;
		if (PlayerPrefs.GetInt ("c_stage_id") != 0) {
			c_id = PlayerPrefs.GetInt ("c_stage_id");
		}
		if (PlayerPrefs.GetInt ("n_stage_id") != 0) {
			n_id = PlayerPrefs.GetInt ("n_stage_id");
		}
		// In the first-world scenes any stored id of 111 or more drops to 105. In the other scenes
		// ids above 205 drop to 205, and n_id is also raised to at least 111. Example: Lobby2 with
		// n_id 95 uses 111; Lobby with c_id 150 uses 105.
		if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title") {
			if(c_id >= 111)
				c_id = 105;
		} else {
			if(c_id >= 205)
				c_id = 205;
		}
		if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title") {
			if(n_id >= 111)
				n_id = 105;
		} else {
			if(n_id >= 205)
				n_id = 205;
			else if(n_id < 111)
				n_id = 111;
		}
		// Stage buttons are named by their numeric id; the button's grandparent is the grid item
		// that centring works on.
		GameObject.Find (n_id.ToString()).transform.FindChild("point").gameObject.SetActive(true);
		knight_position = GameObject.Find (n_id.ToString()).transform.parent.transform.parent.gameObject;
		// Buttons up to c_id are enabled and later ones disabled. Buttons strictly below c_id get
		// a cleared sprite unless c_id is still 11. Ids 15, 35 and so on up to 195 use variant 3,
		// other multiples of 5 such as 25 or 105 use variant 2, and the rest use variant 1.
		// Example: c_id 37 marks 11–36 cleared, leaves 37 enabled with its normal sprite, and
		// disables 38 and up. int.Parse throws if a tagged button's name is not numeric.
		GameObject[] stage_btns = GameObject.FindGameObjectsWithTag("stage_btn");
		foreach(GameObject s_btn in stage_btns) {
			if (int.Parse (s_btn.name) <= c_id) {
				s_btn.GetComponent<UIButton>().isEnabled = true;
				if(int.Parse(s_btn.name) < c_id && c_id != 11) {
					if(int.Parse(s_btn.name)%5 == 0) {
						if(s_btn.name == "15" || s_btn.name == "35" || s_btn.name == "55" || s_btn.name == "75" || s_btn.name == "95" || s_btn.name == "115" || s_btn.name == "135" || s_btn.name == "155" || s_btn.name == "175" || s_btn.name == "195") {
							s_btn.GetComponent<UISprite>().spriteName = "MapStageClear_3";
							s_btn.GetComponent<UIButton>().normalSprite = "MapStageClear_3";
							s_btn.GetComponent<UIButton>().pressedSprite = "MapStageClear_3_1";
						} else {
							s_btn.GetComponent<UISprite>().spriteName = "MapStageClear_2";
							s_btn.GetComponent<UIButton>().normalSprite = "MapStageClear_2";
							s_btn.GetComponent<UIButton>().pressedSprite = "MapStageClear_2_1";
						}
					} else {
						s_btn.GetComponent<UISprite>().spriteName = "MapStageClear_1";
						s_btn.GetComponent<UIButton>().normalSprite = "MapStageClear_1";
						s_btn.GetComponent<UIButton>().pressedSprite = "MapStageClear_1_1";
					}
				}
			} else {
				s_btn.GetComponent<UIButton>().isEnabled = false;
			}
		}
		// Applies the equipped item materials before the scene is shown.
		Knight_change ();

		/*
		*LockEffect가 발동중인가
		*/
		if(PlayerPrefs.GetInt("lock_clear",0) == 1) {
			// A lock_clear of 1 plays the dungeon unlock: earlier dungeons are opened, the knight
			// and fairy are hidden behind LockWaitPanel, and LockEffAct re-locks and animates the
			// current dungeon 0.1 s later.
			DungeonSet_zero ();
			GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
			GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
			GameObject.Find("UIRoot").transform.FindChild("LockWaitPanel").gameObject.SetActive(true);
			StartCoroutine("LockEffAct");
		} else {
			// Start treats House as already centred, so the first centre callback on House changes
			// nothing.
			before_center = GameObject.Find ("House");
			// In Lobby/Lobby2 a pending Portal_click is consumed (reset to 0) and, like LobbyFlug
			// 1, opens the dungeons without scrolling. Otherwise DungeonSet also scrolls to the
			// knight. Title scenes only open the dungeons.
			if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby2") { //일반포탈
				if(PlayerPrefs.GetInt("Portal_click",0) == 1) {
					PlayerPrefs.SetInt("Portal_click",0);
					DungeonSet_zero();
				}
				else if(PlayerPrefs.GetInt("LobbyFlug") == 1) {
					DungeonSet_zero ();
				} else {
					DungeonSet();
				}
			} else {
				DungeonSet_zero();
			}
		}
	}

	/// <summary>
	/// Counts whole hours since SaveLastTime. At one hour or more it shows F_Pick and pays out 0.6
	/// s later through set_Fairy_panel; below that it opens FairyPanel with a wait message at once.
	/// Example: 59 minutes floors to 0 and waits, while 3 h 10 min floors to 3 and pays.
	/// </summary>
	public void Fairy_coin_panel() {
		String SaveLastTimes = PlayerPrefs.GetString("SaveLastTime",System.DateTime.Now.ToString());
		System.DateTime SaveLastTime = System.DateTime.Parse(SaveLastTimes);
		System.TimeSpan compareTime = System.DateTime.Now - SaveLastTime;

		if (Mathf.FloorToInt((float)(compareTime.TotalSeconds)/3600f) >= 1) {
			fairy_flug = true;
			GameObject.Find ("Fairy").transform.FindChild("F_Pick").gameObject.SetActive(true);
			StartCoroutine("set_Fairy_panel");
		} else {
			// Hides the knight, fairy, portal and seller while the panel is up; Fairy_coin_click
			// shows them again.
			GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
			GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
			if(PlayerPrefs.GetInt("Portal",0) == 1) {
				GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
			}
			if(GameObject.Find("Shop") != null) {
				GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
			}
			GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
			GameObject.Find("UIPanel").transform.Find("FairyPanel").gameObject.SetActive(true);
			// Leaving the flag false keeps SaveLastTime unchanged on close, so the waiting time
			// already built up still counts.
			fairy_flug = false;

			GameObject.Find ("UIPanel").transform.FindChild("FairyPanel").gameObject.SetActive(true);
			GameObject.Find("FairyLabel").GetComponent<UILabel>().text = "조금더 기다리셨다 오세요~";
		}
	}
	/// <summary>
	/// Pays twice the current stage's levelup_coin per full day elapsed, pro rata and uncapped,
	/// floored to an int. Example: levelup_coin 500 and 6 hours (21600 s) gives floor(1000 × 0.25)
	/// = 250. The elapsed time is measured again after the 0.6 s delay.
	/// </summary>
	IEnumerator set_Fairy_panel() {
		yield return new WaitForSeconds (.6f);
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
		}
		if(GameObject.Find("Shop") != null) {
			GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIPanel").transform.Find("FairyPanel").gameObject.SetActive(true);
		string lastTime = PlayerPrefs.GetString("SaveLastTime",System.DateTime.Now.ToString());
		System.DateTime lastDateTime = System.DateTime.Parse(lastTime);
		System.TimeSpan compareTime = System.DateTime.Now - lastDateTime;

		// The stage id is capped at 205, as in AdsClick and FreeGold_click, before the stage table
		// lookup.
		int c_stage_id = PlayerPrefs.GetInt("c_stage_id",11);
		if(c_stage_id >= 205) {
			c_stage_id = 205;
		}
		StageDataList datalist = new StageDataList("Data/stage");
		datalist.Load();
		StageData t_stage;
		datalist.GetStageData(c_stage_id, out t_stage);
		
		long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
		int f_coin = Mathf.FloorToInt((t_stage.levelup_coin*2f)*((float)compareTime.TotalSeconds/86400f));
		
		// Adds the reward to the string-stored coin total and restarts the timer, then refreshes
		// the sell marks because the balance changed.
		PlayerPrefs.SetString("coin", (coin+f_coin).ToString());
		PlayerPrefs.SetString("SaveLastTime",System.DateTime.Now.ToString());
		CheckSellMark ();

		GameObject.Find ("UIPanel").transform.FindChild("FairyPanel").gameObject.SetActive(true);
		// The "#,###" format prints a zero reward as an empty string; thousands separators follow
		// the current culture.
		GameObject.Find("FairyLabel").GetComponent<UILabel>().text = "요정으로부터\n[ffc000]"+String.Format("{0:#,###}",f_coin)+"[-]골드를 받았습니다.";
	}
	/// <summary>
	/// Closes the fairy panel and restores the hidden characters; the seller is restored only if
	/// Shop exists and the portal only when unlocked.
	/// </summary>
	public void Fairy_coin_click() {
		if (fairy_flug) {
			PlayerPrefs.SetString("SaveLastTime",System.DateTime.Now.ToString());
		}
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
		if(GameObject.Find("Shop") != null) {
			GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
		}
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("FairyPanel").gameObject.SetActive(false);
	}

	/// <summary>
	/// As a coroutine, calls GoDungeon after 0.2 s.
	/// </summary>
	IEnumerator ForGoDungeon() {
		yield return new WaitForSeconds (.2f);
		GoDungeon ();
	}
	/// <summary>
	/// Hides the "Panel" child (the holder of the Lock object) of each dungeon whose first stage is
	/// already reached; DungeonNN opens at stage NN×10+1. Lobby2 scenes check Dungeon12–20 and the
	/// other scenes Dungeon02–10, and Dungeon01 is never touched. Example: c_stage_id 57 opens
	/// Dungeon02–05.
	/// </summary>
	public void DungeonSet_zero() {
		if (Application.loadedLevelName == "Lobby_title2" || Application.loadedLevelName == "Lobby2") {
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 201) {
				GameObject.Find ("Dungeon20").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 191) {
				GameObject.Find ("Dungeon19").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 181) {
				GameObject.Find ("Dungeon18").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 171) {
				GameObject.Find ("Dungeon17").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 161) {
				GameObject.Find ("Dungeon16").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 151) {
				GameObject.Find ("Dungeon15").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 141) {
				GameObject.Find ("Dungeon14").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 131) {
				GameObject.Find ("Dungeon13").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 121) {
				GameObject.Find ("Dungeon12").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
		} else {
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 101) {
				GameObject.Find ("Dungeon10").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 91) {
				GameObject.Find ("Dungeon09").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 81) {
				GameObject.Find ("Dungeon08").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 71) {
				GameObject.Find ("Dungeon07").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 61) {
				GameObject.Find ("Dungeon06").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 51) {
				GameObject.Find ("Dungeon05").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 41) {
				GameObject.Find ("Dungeon04").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 31) {
				GameObject.Find ("Dungeon03").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 21) {
				GameObject.Find ("Dungeon02").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
		}
	}
	/// <summary>
	/// Opens dungeons by the same thresholds as DungeonSet_zero and then starts DungeonSet2 to
	/// scroll the map to the knight.
	/// </summary>
	void DungeonSet() {
		if (Application.loadedLevelName == "Lobby_title2" || Application.loadedLevelName == "Lobby2") {
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 201) {
				GameObject.Find ("Dungeon20").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 191) {
				GameObject.Find ("Dungeon19").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 181) {
				GameObject.Find ("Dungeon18").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 171) {
				GameObject.Find ("Dungeon17").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 161) {
				GameObject.Find ("Dungeon16").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 151) {
				GameObject.Find ("Dungeon15").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 141) {
				GameObject.Find ("Dungeon14").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 131) {
				GameObject.Find ("Dungeon13").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 121) {
				GameObject.Find ("Dungeon12").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
		} else {
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 101) {
				GameObject.Find ("Dungeon10").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 91) {
				GameObject.Find ("Dungeon09").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 81) {
				GameObject.Find ("Dungeon08").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 71) {
				GameObject.Find ("Dungeon07").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 61) {
				GameObject.Find ("Dungeon06").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 51) {
				GameObject.Find ("Dungeon05").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 41) {
				GameObject.Find ("Dungeon04").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 31) {
				GameObject.Find ("Dungeon03").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
			if (PlayerPrefs.GetInt("c_stage_id",0) >= 21) {
				GameObject.Find ("Dungeon02").transform.FindChild("Panel").gameObject.SetActive(false); 
			}
		}

		// Started by name, so StopCoroutine("DungeonSet2") could cancel it and the scroll happens
		// a frame later instead of inside Start.
		StartCoroutine ("DungeonSet2");
	}
	/// <summary>
	/// Negates the y of the knight's grid item's local position to get the scroll target and
	/// springs the ScrollView there at strength 1000. Setting before_center afterwards lets a later
	/// centre report on the same item be ignored. GoHouse is enabled because the view has left the
	/// house, and GoDown is disabled because the knight's stage is already showing.
	/// </summary>
	IEnumerator DungeonSet2() {
		yield return new WaitForSeconds (.01f);
		Vector3 pos = knight_position.transform.localPosition;
		pos.y = pos.y * -1;
		SpringPanel.Begin(GameObject.Find("ScrollView").gameObject, pos, 1000);
		
		before_center = knight_position;
		GameObject.Find("GoHouse").GetComponent<UIButton>().isEnabled = true;
		GameObject.Find("GoDown").GetComponent<UIButton>().isEnabled = false;
	}
	/// <summary>
	/// Acts only when c_stage_id is exactly a dungeon's first stage (21–101 or 121–201 by scene).
	/// It re-shows that dungeon's Panel, which DungeonSet_zero had just hidden, hides its Stage,
	/// centres the grid on it and starts LockAct's effect. Any other id, such as 57, changes
	/// nothing here.
	/// </summary>
	IEnumerator LockEffAct() {
		yield return new WaitForSeconds(.1f);
		if(Application.loadedLevelName == "Lobby_title2" || Application.loadedLevelName == "Lobby2") {
			if(PlayerPrefs.GetInt("c_stage_id") == 121) {
				GameObject.Find("Dungeon12").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon12").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon12").transform);
				GameObject.Find("Dungeon12").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon12");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 131) {
				GameObject.Find("Dungeon13").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon13").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon13").transform);
				GameObject.Find("Dungeon13").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon13");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 141) {
				GameObject.Find("Dungeon14").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon14").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon14").transform);
				GameObject.Find("Dungeon14").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon14");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 151) {
				GameObject.Find("Dungeon15").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon15").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon15").transform);
				GameObject.Find("Dungeon15").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon15");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 161) {
				GameObject.Find("Dungeon16").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon16").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon16").transform);
				GameObject.Find("Dungeon16").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon16");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 171) {
				GameObject.Find("Dungeon17").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon17").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon17").transform);
				GameObject.Find("Dungeon17").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon17");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 181) {
				GameObject.Find("Dungeon18").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon18").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon18").transform);
				GameObject.Find("Dungeon18").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon18");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 191) {
				GameObject.Find("Dungeon19").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon19").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon19").transform);
				GameObject.Find("Dungeon19").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon19");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 201) {
				GameObject.Find("Dungeon20").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon20").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon20").transform);
				GameObject.Find("Dungeon20").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon20");
			}
		} else {
			if(PlayerPrefs.GetInt("c_stage_id") == 21) {
				GameObject.Find("Dungeon02").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon02").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon02").transform);
				GameObject.Find("Dungeon02").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon02");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 31) {
				GameObject.Find("Dungeon03").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon03").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon03").transform);
				GameObject.Find("Dungeon03").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon03");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 41) {
				GameObject.Find("Dungeon04").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon04").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon04").transform);
				GameObject.Find("Dungeon04").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon04");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 51) {
				GameObject.Find("Dungeon05").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon05").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon05").transform);
				GameObject.Find("Dungeon05").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon05");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 61) {
				GameObject.Find("Dungeon06").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon06").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon06").transform);
				GameObject.Find("Dungeon06").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon06");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 71) {
				GameObject.Find("Dungeon07").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon07").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon07").transform);
				GameObject.Find("Dungeon07").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon07");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 81) {
				GameObject.Find("Dungeon08").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon08").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon08").transform);
				GameObject.Find("Dungeon08").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon08");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 91) {
				GameObject.Find("Dungeon09").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon09").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon09").transform);
				GameObject.Find("Dungeon09").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon09");
			} else if(PlayerPrefs.GetInt("c_stage_id") == 101) {
				GameObject.Find("Dungeon10").transform.FindChild("Panel").gameObject.SetActive(true);
				GameObject.Find("Dungeon10").transform.FindChild("Stage").gameObject.SetActive(false);
				GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon10").transform);
				GameObject.Find("Dungeon10").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();
				before_center = GameObject.Find ("Dungeon10");
			}
		}
	}

	/// <summary>
	/// Runs 1.5 s after TitleClick. It shows UIPanel (plus Debug_reset in debug builds) and then
	/// does the setup that Start skips in title scenes, including caching the animators and setting
	/// title_setup.
	/// </summary>
	IEnumerator Button_motion () {
		yield return new WaitForSeconds (1.5f);
		GameObject.Find("UIRoot").transform.FindChild("UIPanel").gameObject.SetActive(true);
		if(Debug.isDebugBuild) {
			GameObject.Find("UIPanel").transform.FindChild("Debug_reset").transform.gameObject.SetActive(true);
		}
		GameObject.Find("GoHouse").GetComponent<UIButton>().isEnabled = false;
		animator = knight.transform.GetComponentInChildren<Animator>();
		seller_animator = seller.transform.GetComponentInChildren<Animator>();
		title_setup = true;
		CheckSellMark ();
		FreeGold_check ();
	}
	/// <summary>
	/// Seconds since the last periodic FreeGold_check.
	/// </summary>
	float fgchk_time = 0;

	/// <summary>
	/// The midnight refill fires only if a fixed step lands inside second 00:00:00, and only raises
	/// counts below 5; OnEnable covers the case where that second is missed.
	/// </summary>
	void FixedUpdate() {
		if(System.DateTime.Now.Hour == 0) {
			if(System.DateTime.Now.Minute == 0) {
				if(System.DateTime.Now.Second == 0) {
					if(PlayerPrefs.GetInt("ads_count",0) < 5) {
						PlayerPrefs.SetInt("ads_count", 5);
					}
				}
			}
		}
		// Re-evaluates the free-gold light about once a minute; the counter restarts at 0 instead
		// of carrying over the excess.
		fgchk_time += Time.deltaTime;
		if(fgchk_time > 60f) {
			fgchk_time = 0f;
			FreeGold_check();
		}
		// While in the "Move" state the knight steps 0.006 world units per fixed step along this
		// object's right axis. It walks right until local x reaches 110 and left until it reaches
		// -340, and at each end it flips localScale.x, which flips direction on the next step.
		if(title_setup) {
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
				if(knight.transform.localScale.x == 1) {
					if(knight.transform.localPosition.x < 110) {
						knight.transform.position += transform.right * 0.006f;
					} else {
						Vector3 scale = knight.transform.localScale;
						scale.x = -1f;
						knight.transform.localScale = scale;
					}
				} else {
					if(knight.transform.localPosition.x > -340) {
						knight.transform.position += transform.right * -0.006f;
					} else {
						Vector3 scale = knight.transform.localScale;
						scale.x = 1f;
						knight.transform.localScale = scale;
					}
				}
			}
			// Assigning with = replaces the handler each step, so the callback never stacks up.
			GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().onCenter = knowWhatIsCentered;
		}
	}
	/// <summary>
	/// Acts only when the centred item differs from before_center. Leaving House enables GoHouse,
	/// slides the shop back and makes the seller walk; centring House disables GoHouse. GoDown is
	/// enabled everywhere except at knight_position. Dungeon01 and House get the lobby backdrop for
	/// their scene, and every other item gets the map backdrop.
	/// </summary>
	public void knowWhatIsCentered (GameObject _centeredItem) {
		if (_centeredItem != before_center) {
			if (_centeredItem != GameObject.Find ("House")) {
				GameObject.Find ("GoHouse").GetComponent<UIButton> ().isEnabled = true;
				GameObject.Find ("Shop").GetComponent<TweenPosition> ().PlayReverse ();
				seller_animator.SetTrigger ("Walk");

				if (_centeredItem == knight_position) {
					GameObject.Find ("GoDown").GetComponent<UIButton> ().isEnabled = false;
				} else {
					GameObject.Find ("GoDown").GetComponent<UIButton> ().isEnabled = true;
				}

				if (_centeredItem == GameObject.Find ("Dungeon01") || _centeredItem == GameObject.Find ("House")) {
					if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title") {
						GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2";
					} else {
						GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2_2";
					}
				} else {
					GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "MapSelect_back";
				}

			} else {
				GameObject.Find ("GoHouse").GetComponent<UIButton> ().isEnabled = false;

				if (_centeredItem == knight_position) {
					GameObject.Find ("GoDown").GetComponent<UIButton> ().isEnabled = false;
				} else {
					GameObject.Find ("GoDown").GetComponent<UIButton> ().isEnabled = true;
				}

				if (_centeredItem == GameObject.Find ("Dungeon01") || _centeredItem == GameObject.Find ("House")) {
					if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title") {
						GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2";
					} else {
						GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2_2";
					}
				} else {
					GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "MapSelect_back";
				}

			}
			before_center = _centeredItem;
		}
	}
	/// <summary>
	/// Keeps the lobby backdrop when the knight stands in Dungeon01; the grid's onCenter callback
	/// then updates the buttons.
	/// </summary>
	public void GoDungeon() {
		if(knight_position != GameObject.Find("Dungeon01")) {
			GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "MapSelect_back";
		}
		GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(knight_position.transform);
	}
	/// <summary>
	/// Lobby/Lobby_title use "LobbyBack_2" and the other scenes "LobbyBack_2_2", matching
	/// knowWhatIsCentered.
	/// </summary>
	public void GoHome() {
		if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title") {
			GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2";
		} else {
			GameObject.Find ("BGSprite").GetComponent<UISprite> ().spriteName = "LobbyBack_2_2";
		}
		GameObject.Find ("ScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (GameObject.Find ("ScrollView/Grid/House").transform);
	}
	/// <summary>
	/// Centres House and plays the Shop tween forward with the seller walking; knowWhatIsCentered
	/// plays it in reverse when the view leaves House.
	/// </summary>
	public void GoShop() {
		GoHome();
		seller_animator.SetTrigger("Walk");
		GameObject.Find ("Shop").GetComponent<TweenPosition> ().Play ();
	}
	public void SellerStop() {
		seller_animator.SetTrigger("Idle");
	}


	/// <summary>
	/// Needs an AudioSource on this object, or GetComponent returns null and Play fails.
	/// </summary>
	public void Stage_click() {
		AudioSource audio = GetComponent<AudioSource>();
		audio.clip = stage_sound;
		audio.Play ();
	}
	/// <summary>
	/// Setting s_sellmark to 1 suppresses the shop mark until CheckSellMark finds nothing
	/// affordable and resets it to 0. The centred item's Stage labels are left visible here.
	/// </summary>
	public void Shop_click() {
		PlayerPrefs.SetInt ("s_sellmark", 1);
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIPanel").transform.Find("ShopPanel").gameObject.SetActive(true);
	}
	/// <summary>
	/// Undoes Shop_click, then re-applies equipment materials and sell marks so they reflect
	/// changes made while the panel was open.
	/// </summary>
	public void ShopExit_click() {
		GameObject.Find ("CommonManager").GetComponent<CommonManager> ().Button_click ();

		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("ShopPanel").gameObject.SetActive(false);
		// Only dungeon items with a "Stage" child have labels to restore; House has none in this
		// check.
		if (before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (true);
		}
		Knight_change ();
		CheckSellMark ();
	}
	/// <summary>
	/// Mirror of State_click for KnightPanel, with the same restore and refresh as ShopExit_click.
	/// </summary>
	public void StateExit_click() {
		GameObject.Find ("CommonManager").GetComponent<CommonManager> ().Button_click ();

		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("KnightPanel").gameObject.SetActive(false);
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (true);
		}
		Knight_change ();
		CheckSellMark ();
	}
	
	/// <summary>
	/// Hides the lobby characters and the centred stage labels, and shows the sound button for the
	/// current set_mute value. It also requests platform social sign-in, whose result handler does
	/// nothing.
	/// </summary>
	public void Setting_click() {
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
		}
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIPanel").transform.Find("SettingPanel").gameObject.SetActive(true);
		
		if (PlayerPrefs.GetInt ("set_mute", 0) == 1) {
			GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOff";
		} else {
			GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOn";
		}

		Social.localUser.Authenticate(HandleAuthenticated);
	}

	/// <summary>
	/// Setting k_sellmark to 1 suppresses the knight mark in the same way s_sellmark does for the
	/// shop. Candy and Stone icons appear only when their counts are positive.
	/// </summary>
	public void State_click() {
		PlayerPrefs.SetInt ("k_sellmark", 1);
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
		}
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIPanel").transform.Find("KnightPanel").gameObject.SetActive(true);
		if (PlayerPrefs.GetInt ("Candy",0) > 0) {
			GameObject.Find("CandyPanel").transform.FindChild("Candy").gameObject.SetActive(true);
		}
		if (PlayerPrefs.GetInt ("Stone",0) > 0) {
			GameObject.Find("StonePanel").transform.FindChild("Stone").gameObject.SetActive(true);
		}
		Knight_change ();
	}
	void HandleAuthenticated(bool success)
	{
	}
	/// <summary>
	/// The sprite name on the Gamecenter button decides between opening the leaderboard and
	/// retrying sign-in.
	/// </summary>
	public void GameCenter_click() {
		if(GameObject.Find("SettingPanel").transform.FindChild("Gamecenter").GetComponent<UISprite>().spriteName == "Button_GameCenter") {
			Social.ShowLeaderboardUI();
		} else {
			Social.localUser.Authenticate(HandleAuthenticated);
		}
	}
	public void FaceBook_click() {
		GameObject.Find ("ForFaceBook").GetComponent<FacebookAct> ().FaceBookIcon_click ();
	}
	/// <summary>
	/// Reads before_center without a null check, unlike the State and FreeGold exits.
	/// </summary>
	public void SettingExit_click() {
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);
		}
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
		if (before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (true);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("SettingPanel").gameObject.SetActive(false);
	}
	public void FreeGoldExit_click() {
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);
		}
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (true);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (true);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
		GameObject.Find("UIPanel").transform.Find("FreeGoldPanel").gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts the camera tween and, through Button_motion, shows the lobby UI 1.5 s later.
	/// </summary>
	public void TitleClick() {
		GameObject.Find ("UIRoot/Camera").GetComponent<TweenPosition>().Play();
		StartCoroutine ("Button_motion");
	}
	/// <summary>
	/// Walks item ids 1, 2, 3… until the data list reports a missing id, so ids after a gap are
	/// never reached. Each equipped item loads its material from Resources/Equipment/Material and
	/// applies it to every renderer tagged for its type (head, body, shild, sword); other types are
	/// ignored. Example: "#1#|#17#" yields ids 1 and 17.
	/// </summary>
	public void Knight_change() {
		string e_item_str = PlayerPrefs.GetString ("eitems", "#1#|#17#|#33#|#49#");
		eitems = e_item_str.Split ('|');
		ItemsDataList datalist = new ItemsDataList("Data/items");
		datalist.Load();
		ItemsData t_item;
		for(int i=1; datalist.GetItemsData(i, out t_item); i++) {
			foreach(string e_item in eitems) {
				string e_item_id = e_item.Replace("#",string.Empty);
				if(i.ToString() == e_item_id) {
					if(t_item.type == "head") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag("Head");
						foreach(GameObject go in gos) {
							go.GetComponent<MeshRenderer>().material = Resources.Load ("Equipment/Material/"+t_item.material) as Material;
						}
					} else if(t_item.type == "body") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag("Body");
						foreach(GameObject go in gos) {
							go.GetComponent<MeshRenderer>().material = Resources.Load ("Equipment/Material/"+t_item.material) as Material;
						}
					} else if(t_item.type == "shild") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag("Shild");
						foreach(GameObject go in gos) {
							go.GetComponent<MeshRenderer>().material = Resources.Load ("Equipment/Material/"+t_item.material) as Material;
						}
					} else if(t_item.type == "sword") {
						GameObject[] gos = GameObject.FindGameObjectsWithTag("Sword");
						foreach(GameObject go in gos) {
							go.GetComponent<MeshRenderer>().material = Resources.Load ("Equipment/Material/"+t_item.material) as Material;
						}
					}
					// Stops scanning the equipped list once this item id has matched.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Both marks are first hidden and then re-shown only when something is affordable and the
	/// matching visit flag is 0.
	/// </summary>
	public void CheckSellMark() {
		GameObject.Find ("GoKnight").transform.FindChild ("SellMark").gameObject.SetActive(false);
		GameObject.Find ("GoShop").transform.FindChild ("SellMark").gameObject.SetActive(false);
		long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));

		// The pref value (default 10) is replaced by the levelup table's cost for levelup_cnt+1
		// when that row exists.
		int levelup_coin = PlayerPrefs.GetInt("levelup_coin", 10);
		int magic_coin = 0;
		int skill_coin = 0;
		
		string[] pitem;
		string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
		pitem = p_item_str.Split('|');
		
		LevelupData level_info;
		LevelupDataList level_datalist = new LevelupDataList("Data/levelup");
		level_datalist.Load();
		level_datalist.GetLevelupData (PlayerPrefs.GetInt ("levelup_cnt",0)+1, out level_info);
		if (level_info != null) {
			levelup_coin = level_info.coin;
		}
		MagicsDataList magic_datalist = new MagicsDataList("Data/magics");
		magic_datalist.Load();
		MagicsData magic_data;
		int i=1;
		int magic_id = PlayerPrefs.GetInt("magic_id", 1);
		// Looks up the next magic (magic_id+1) and, below, the next skill; ids above 12 cost
		// nothing until c_stage_id reaches 111. Example: magic_id 12 at stage 57 leaves magic_coin
		// at 0.
		for(; magic_datalist.GetMagicsData(i, out magic_data); i++) {
			if (magic_id + 1 == i) {
				if(PlayerPrefs.GetInt("c_stage_id",0) < 111 && i > 12) {
				} else {
					magic_coin = magic_data.coin;
				}
				break;
			}
		}
		SkillsDataList skill_datalist = new SkillsDataList("Data/skills");
		skill_datalist.Load();
		i=1;
		SkillsData skill_data;
		int skill_id = PlayerPrefs.GetInt ("skill_id", 1);
		for(; skill_datalist.GetSkillsData(i, out skill_data); i++) {
			if (skill_id + 1 == i) {
				if(PlayerPrefs.GetInt("c_stage_id",0) < 111 && i > 12) {
				} else {
					skill_coin = skill_data.coin;
				}
				break;
			}
		}

		// && binds tighter than ||, so each cost is tested as "affordable and nonzero". Example:
		// coin 300, levelup 500 and magic 250 raises the mark. When nothing is affordable the
		// visit flag is cleared, so the mark can return once the balance rises.
		if (levelup_coin <= coin && levelup_coin != 0 || (magic_coin <= coin && magic_coin != 0) || (skill_coin <= coin && skill_coin != 0)) {
			if(PlayerPrefs.GetInt ("k_sellmark", 0) == 0) {
				GameObject.Find ("GoKnight").transform.FindChild ("SellMark").gameObject.SetActive (true);
			}
		} else {
			PlayerPrefs.SetInt ("k_sellmark", 0);
		} 

		ItemsDataList item_datalist = new ItemsDataList("Data/items");
		item_datalist.Load();
		i=1;
		ItemsData t_item;
		int t_coin;
		bool sell_flug = false;
		// Finds the first item with a nonzero price within the balance that is not in the owned
		// list. Items with stage_type 2 are skipped before stage 111 while the search goes on.
		// int.Parse throws on a non-numeric owned id.
		for(; item_datalist.GetItemsData(i, out t_item); i++) {
			t_coin = t_item.coin;
			if(t_coin <= coin && t_coin != 0) {
				bool buy_flug = false;
				foreach(string pitem_id in pitem) {
					if(int.Parse(pitem_id) == t_item.id) {
						buy_flug = true;
						break;
					}
				}
				if(!buy_flug) {
					if(PlayerPrefs.GetInt("c_stage_id",0) < 111 && t_item.stage_type == 2) {
						continue;
					}
					sell_flug = true;
					if(PlayerPrefs.GetInt ("s_sellmark", 0) == 0) {
						GameObject.Find ("GoShop").transform.FindChild ("SellMark").gameObject.SetActive (true);
					}
					break;
				}
			}
		}
		if(!sell_flug) {
			PlayerPrefs.SetInt ("s_sellmark", 0);
		}
	}

	/// <summary>
	/// ads_count is read before the ad is shown and captured by the callback, which saves that
	/// value minus one. A finished view pays the current stage's levelup_coin (stage capped at
	/// 205), stamps SaveAdsTime and closes the free-gold panel. Nothing happens if no ad is ready.
	/// </summary>
	public void AdsClick() {
		int ads_count = PlayerPrefs.GetInt("ads_count", 5);
		if(Advertisement.IsReady()) {
			Advertisement.Show("rewardedVideo", new ShowOptions {
				resultCallback = result => {
					// Compares the ShowResult enum's name, so only a fully watched ad pays.
					if(result.ToString() == "Finished") {
						long coin = long.Parse(PlayerPrefs.GetString("coin", "0"));
						int c_stage_id = PlayerPrefs.GetInt("c_stage_id",11);
						if(c_stage_id >= 205) {
							c_stage_id = 205;
						}
						StageData t_stage;
						StageDataList datalist = new StageDataList("Data/stage");
						datalist.Load();
						datalist.GetStageData(c_stage_id, out t_stage);
						coin += t_stage.levelup_coin;
						PlayerPrefs.SetString("coin", coin.ToString());
						ads_count--;
						PlayerPrefs.SetInt("ads_count", ads_count);
						PlayerPrefs.SetString ("SaveAdsTime", System.DateTime.Now.ToString());
						CheckSellMark();
						FreeGold_check();
						FreeGoldExit_click();
					}
				}
			});
		}
	}

	/// <summary>
	/// Shows the stage's levelup_coin as the reward label. The video button is enabled only when an
	/// ad is ready, ads_count is above 0, and either more than 600 s have passed since the last ad
	/// or the count is still 5. Example: count 3 with the last ad 5 minutes ago disables it, and 11
	/// minutes ago enables it. With no saved time, elapsed is about 0 s, so only a full count
	/// enables it.
	/// </summary>
	public void FreeGold_click() {
		GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
		GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
		GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("Portal",0) == 1) {
			GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(false);
		}
		if (before_center != null && before_center.transform.FindChild ("Stage") != null) {
			before_center.transform.FindChild ("Stage").gameObject.SetActive (false);
			before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive (false);
		}
		GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
		GameObject.Find("UIPanel").transform.Find("FreeGoldPanel").gameObject.SetActive(true);

		// FirstFB set to 1 replaces the Facebook button label.
		if (PlayerPrefs.GetInt ("FirstFB", 0) == 1) {
			GameObject.Find ("UIPanel").transform.FindChild ("FreeGoldPanel/FaceBookBtn/Label").GetComponent<UILabel> ().text = "FACEBOOK";
		}

		int c_stage_id = PlayerPrefs.GetInt("c_stage_id",11);
		if(c_stage_id >= 205) {
			c_stage_id = 205;
		}
		StageData t_stage;
		StageDataList datalist = new StageDataList("Data/stage");
		datalist.Load();
		datalist.GetStageData(c_stage_id, out t_stage);
		GameObject.Find("FreeGoldPanel").transform.FindChild("VidoeBtn/Label").GetComponent<UILabel>().text = "FREE GOLD\n"+String.Format("{0:#,###}",t_stage.levelup_coin);

		int ads_count = PlayerPrefs.GetInt("ads_count", 5);


		String SaveAdsTimes = PlayerPrefs.GetString("SaveAdsTime",System.DateTime.Now.ToString());
		System.DateTime SaveAdsTime = System.DateTime.Parse(SaveAdsTimes);
		System.TimeSpan compareTime = System.DateTime.Now - SaveAdsTime;
		if(Advertisement.IsReady()) {
			if(ads_count > 0) {
				if((float)compareTime.TotalSeconds > 600f) {
					GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = true;
				}
				else if(ads_count == 5) {
					GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = true;
				}
				else {
					GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
				}
			}
			else {
				GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
			}
		}
		else {
			GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// Uses the same count and 600 s rule as FreeGold_click but ignores ad readiness, and turns the
	/// FGlight indicator on or off. It runs from OnEnable, Button_motion, every minute from
	/// FixedUpdate and after each paid ad.
	/// </summary>
	public void FreeGold_check() {
		int ads_count = PlayerPrefs.GetInt("ads_count", 5);
		
		String SaveAdsTimes = PlayerPrefs.GetString("SaveAdsTime",System.DateTime.Now.ToString());
		System.DateTime SaveAdsTime = System.DateTime.Parse(SaveAdsTimes);
		System.TimeSpan compareTime = System.DateTime.Now - SaveAdsTime;
		if(ads_count > 0) {
			if((float)compareTime.TotalSeconds > 600f) {
				GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(true); //무료표시
			}
			else if(ads_count == 5) {
				GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(true); //무료표시
			}
			else {
				GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(false); //무료표시
			}
		}
		else {
			GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(false); //무료표시
		}
	}
}
