/*
 * Shows the knight's stats, coin total and magic and skill unlock rows, and spends coins on
 * level-ups and on magic or skill upgrades. All state lives in PlayerPrefs. OnEnable reads it
 * through State_set, Magic_set and Skill_set, which also store the next cost and bonus in fields.
 * The click handlers check those stored costs against the saved coin string, write new values
 * back, then call the same set methods again so that labels and stored costs match the saved data.
 * Lookups use GameObject.Find, which only returns active objects, so inactive panels are reached
 * through their parents with FindChild.
 */
using UnityEngine;
using System.Collections;

public class KnightPanelAct : MonoBehaviour {

	/// <summary>
	/// Base stats as saved in PlayerPrefs. State_set overwrites all four on each refresh, and
	/// Leveup_click changes them before saving them back.
	/// </summary>
	int point_d = 0;
	int point_a;
	int point_m;
	int point_c;
	
	/// <summary>
	/// Per-slot equipment bonuses. This class only reads them and adds each one onto the matching
	/// base stat in State_set.
	/// </summary>
	int point_d_plus_head = 0;
	int point_a_plus_head = 0;
	int point_m_plus_head = 0;
	int point_c_plus_head = 0;
	
	int point_d_plus_body = 0;
	int point_a_plus_body = 0;
	int point_m_plus_body = 0;
	int point_c_plus_body = 0;
	
	int point_d_plus_sword = 0;
	int point_a_plus_sword = 0;
	int point_m_plus_sword = 0;
	int point_c_plus_sword = 0;
	
	int point_d_plus_shild = 0;
	int point_a_plus_shild = 0;
	int point_m_plus_shild = 0;
	int point_c_plus_shild = 0;

	/// <summary>
	/// Bonus from the latest magic or skill upgrade. Each upgrade replaces the saved value with its
	/// row's attack instead of adding to it.
	/// </summary>
	int _point_a_plus = 0;
	int _point_m_plus = 0;
	
	/// <summary>
	/// Cost shown on the level-up button. State_set takes it from the next levelup row, or keeps
	/// the saved value (default 10) when no such row exists.
	/// </summary>
	int levelup_coin;
	/// <summary>
	/// Cost and bonus of the next magic upgrade, set by Magic_set for MagicLevelup_click to use.
	/// The skill pair below works the same way for SkillLevelup_click.
	/// </summary>
	int magic_levelup_coin = 0;
	int magic_point_m = 0;
	
	int skill_levelup_coin = 0;
	int skill_point_a = 0;
	
	/// <summary>
	/// Runs every time the panel is shown, so stats, coins and icons are read again from
	/// PlayerPrefs rather than kept from the last visit. The coin total is stored as a string and
	/// parsed as a long.
	/// </summary>
	private void OnEnable(){
		// 전투정보 가저오기
		State_set();
		
		// 코인
		transform.FindChild("Coin_All").GetComponent<UILabel>().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin","0")));
		
		// 마법
		Magic_set();
		
		// 스킬
		Skill_set();
	}
	
	// 마법
	private void Magic_set(){
		MagicsDataList cMagicsDataList = new MagicsDataList("Data/magics");	
		cMagicsDataList.Load();
		MagicsData cMagicsData;
		// Walks rows from id 1 upward and stops at the first id that has no row, so ids must be
		// contiguous or the later rows are never shown.
		for(int i = 1; cMagicsDataList.GetMagicsData(i, out cMagicsData); i++){
			// The row id becomes a two-digit object name. For example, 3 gives magic03.
			string Goname = "magic"+i.ToString().PadLeft(2,'0');
			//획득여부
			if(i <= PlayerPrefs.GetInt("magic_id",1)){
				GameObject.Find(Goname).transform.FindChild ("OnImg").gameObject.SetActive(true);
			}
			
			//메인아이콘
			if (cMagicsData.main.Length > 0) {
				GameObject.Find(Goname).transform.FindChild ("BigImg").gameObject.SetActive(true);
				
				// Before stage 111, stage_type 2 rows show the shared State_MagicSkill_Q sprite
				// whether owned or not. From stage 111 on, every row shows its own on or off
				// sprite.
				if(PlayerPrefs.GetInt("c_stage_id",11)<111){
					if(cMagicsData.stage_type == 1){
						if(i <= PlayerPrefs.GetInt("magic_id",1)){
							GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_"+cMagicsData.main;
						}else{
							GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_off_"+cMagicsData.main;
						}
					}else if(cMagicsData.stage_type == 2){
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_Q";
					}
				}else{
					if(i <= PlayerPrefs.GetInt("magic_id",1)){
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_"+cMagicsData.main;
					}else{
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_off_"+cMagicsData.main;
					}
				}
			}
				
			//다음 아이템 코인
			if(PlayerPrefs.GetInt("magic_id",1)+1 == i){
				magic_levelup_coin = cMagicsData.coin;
				magic_point_m = cMagicsData.attack;
				GameObject.Find("maginup_btn/magicup_coin").GetComponent<UILabel>().text = 
					string.Format("{0:#,###}",magic_levelup_coin);
				// Before stage 111 a stage_type 2 next row can't be bought, so the button is
				// disabled. Nothing in this class enables it again.
				if(PlayerPrefs.GetInt("c_stage_id",11)<111 && cMagicsData.stage_type == 2){
					GameObject.Find("maginup_btn").GetComponent<UIButton>().isEnabled = false;
				}
			}						
		}
	}
	
	// 스킬
	private void Skill_set(){
		SkillsDataList cSkillsDataList = new SkillsDataList("Data/skills");	
		cSkillsDataList.Load();
		SkillsData cSkillsData;
		// Same walk as Magic_set, over the skills table, with skillNN objects, skill_id and
		// State_SwardSkill sprites. Before stage 111, stage_type 2 rows reuse the magic Q sprite.
		for(int i = 1; cSkillsDataList.GetSkillsData(i, out cSkillsData); i++){
			string Goname = "skill"+i.ToString().PadLeft(2,'0');
			//획득여부
			if(i <= PlayerPrefs.GetInt("skill_id",1)){
				GameObject.Find(Goname).transform.FindChild ("OnImg").gameObject.SetActive(true);
			}
			
			//메인아이콘
			if (cSkillsData.main.Length > 0) {
				GameObject.Find(Goname).transform.FindChild ("BigImg").gameObject.SetActive(true);
				
				if(PlayerPrefs.GetInt("c_stage_id",11)<111){
					if(cSkillsData.stage_type == 1){
						if(i <= PlayerPrefs.GetInt("skill_id",1)){
							GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_SwardSkill_"+cSkillsData.main;
						}else{
							GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_SwardSkill_off_"+cSkillsData.main;
						}
					}else if(cSkillsData.stage_type == 2){
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_MagicSkill_Q";
					}
				}else{
					if(i <= PlayerPrefs.GetInt("skill_id",1)){
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_SwardSkill_"+cSkillsData.main;
					}else{
						GameObject.Find(Goname).transform.FindChild ("BigImg").GetComponent<UISprite>().spriteName = "State_SwardSkill_off_"+cSkillsData.main;
					}
				}
			}
					
			//다음 아이템 코인
			if(PlayerPrefs.GetInt("skill_id",1)+1 == i){
				// Stored for SkillLevelup_click. When bought, this row's attack becomes the saved
				// _point_a_plus.
				skill_levelup_coin = cSkillsData.coin;
				skill_point_a = cSkillsData.attack;
				GameObject.Find("skillup_btn/skillup_coin").GetComponent<UILabel>().text = 
					string.Format("{0:#,###}", skill_levelup_coin);
				if(PlayerPrefs.GetInt("c_stage_id",11)<111 && cSkillsData.stage_type == 2){
					GameObject.Find("skillup_btn").GetComponent<UIButton>().isEnabled = false;
				}
			}						
		}
	}
	
	// 전투정보
	private void State_set(){
		//능력치셋팅
		point_d = PlayerPrefs.GetInt("point_d", 0);
		// Defaults apply only before the first save: the base stats start at 0, 100, 100 and 10.
		point_a = PlayerPrefs.GetInt("point_a", 100);
		point_m = PlayerPrefs.GetInt("point_m", 100);
		point_c = PlayerPrefs.GetInt("point_c", 10);
		
		point_d_plus_head = PlayerPrefs.GetInt("point_d_plus_head", 0);
		point_d_plus_body = PlayerPrefs.GetInt("point_d_plus_body", 0);
		point_d_plus_sword = PlayerPrefs.GetInt("point_d_plus_sword", 0);
		point_d_plus_shild = PlayerPrefs.GetInt("point_d_plus_shild", 0);
		
		point_a_plus_head = PlayerPrefs.GetInt("point_a_plus_head", 0);
		point_a_plus_body = PlayerPrefs.GetInt("point_a_plus_body", 0);
		point_a_plus_sword = PlayerPrefs.GetInt("point_a_plus_sword", 0);
		point_a_plus_shild = PlayerPrefs.GetInt("point_a_plus_shild", 0);
		
		point_m_plus_head = PlayerPrefs.GetInt("point_m_plus_head", 0);
		point_m_plus_body = PlayerPrefs.GetInt("point_m_plus_body", 0);
		point_m_plus_sword = PlayerPrefs.GetInt("point_m_plus_sword", 0);
		point_m_plus_shild = PlayerPrefs.GetInt("point_m_plus_shild", 0);
		
		point_c_plus_head = PlayerPrefs.GetInt("point_c_plus_head", 0);
		point_c_plus_body = PlayerPrefs.GetInt("point_c_plus_body", 0);
		point_c_plus_sword = PlayerPrefs.GetInt("point_c_plus_sword", 0);
		point_c_plus_shild = PlayerPrefs.GetInt("point_c_plus_shild", 0);
		
		_point_a_plus = PlayerPrefs.GetInt("_point_a_plus", 0);
		_point_m_plus = PlayerPrefs.GetInt("_point_m_plus", 0);
		
		levelup_coin = PlayerPrefs.GetInt("levelup_coin",10);
		
		// Each shown stat is the base plus the four slot bonuses. The upgrade bonus is added only
		// to a and m.
		int stat_point_d = point_d+ point_d_plus_head+point_d_plus_body+point_d_plus_sword+point_d_plus_shild;
		int stat_point_a = point_a+ point_a_plus_head+point_a_plus_body+point_a_plus_sword+point_a_plus_shild+_point_a_plus;
		int stat_point_m = point_m+ point_m_plus_head+point_m_plus_body+point_m_plus_sword+point_m_plus_shild+_point_m_plus;
		int stat_point_c = point_c+ point_c_plus_head+point_c_plus_body+point_c_plus_sword+point_c_plus_shild;
		
		// Defense is shown in tenths, rounded up. For example, a total of 125 gives 12.5, shown as
		// 13DP.
		GameObject.Find("point_d").GetComponent<UILabel>().text = string.Format("{0:#,##0}",Mathf.CeilToInt(stat_point_d / 10.0f)) + "DP";
		GameObject.Find("point_a").GetComponent<UILabel>().text = string.Format("{0:#,##0}",stat_point_a);
		GameObject.Find("point_m").GetComponent<UILabel>().text = string.Format("{0:#,##0}",stat_point_m);
		GameObject.Find("point_c").GetComponent<UILabel>().text = string.Format("{0:#,##0}",stat_point_c);
		
		// 다음레벨 스텟 표시
		LevelupData cLevelupData;
		LevelupDataList cLevelupDataList = new LevelupDataList("Data/levelup");	
		cLevelupDataList.Load();
		// The next level is levelup_cnt + 1. On a missing row, TryGetValue leaves cLevelupData
		// null, which the check below relies on.
		cLevelupDataList.GetLevelupData(PlayerPrefs.GetInt("levelup_cnt",0)+1, out cLevelupData);
		
		if(cLevelupData != null){
			levelup_coin = cLevelupData.coin;
		}else{
			// Past the last level the button is disabled and the label keeps the saved cost.
			GameObject.Find("levelup_btn").GetComponent<UIButton>().isEnabled = false;
		}
		GameObject.Find("levelup_btn/levelup_coin").GetComponent<UILabel>().text = string.Format("{0:#,###}", levelup_coin);
	}
	
	// 초월
	public void MagicLevelup_click(){
		// The id being bought is one past the owned one. Buying stops once it would reach 25, so
		// magic_id tops out at 24, and a click at the cap does nothing.
		int get_magicUp_id = PlayerPrefs.GetInt("magic_id",1)+1;
		
		long coin = long.Parse(PlayerPrefs.GetString("coin","0"));
		
		if(get_magicUp_id < 25){
			// Compares against the cost stored by the last Magic_set, not a fresh table read.
			if(coin >= magic_levelup_coin){
				GameObject.Find("Knight_state").transform.FindChild ("levelup_eff").gameObject.SetActive(true);
				// The coroutine is started by name, so renaming levelup_eff_off breaks the effect
				// without any compile error.
				StartCoroutine("levelup_eff_off");
				
				coin -= magic_levelup_coin;
				PlayerPrefs.SetString("coin", coin.ToString());
				transform.FindChild("Coin_All").GetComponent<UILabel>().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin","0")));
				
				// The bonus must be saved before State_set runs, because State_set reads it back
				// from PlayerPrefs. Magic_set first refreshes the icons and stores the next cost.
				PlayerPrefs.SetInt("_point_m_plus",magic_point_m);
				PlayerPrefs.SetInt("magic_id", get_magicUp_id);
				
				Magic_set();
				State_set();
				
			}else{
				// Not enough coins, so the warning panel opens. It is reached through its parent
				// because it is inactive here.
				GameObject.Find("KnightPanel").transform.FindChild("WarningPanel").gameObject.SetActive(true);
			}
		}	
	}
	
	// 기술
	public void SkillLevelup_click(){
		// Mirrors MagicLevelup_click with skill_id, the stored skill cost and _point_a_plus, under
		// the same cap of 24.
		int get_skillUp_id = PlayerPrefs.GetInt("skill_id",1)+1;
		
		long coin = long.Parse(PlayerPrefs.GetString("coin","0"));
		
		if(get_skillUp_id < 25){
			if(coin >= skill_levelup_coin){
				GameObject.Find("Knight_state").transform.FindChild ("levelup_eff").gameObject.SetActive(true);
				StartCoroutine("levelup_eff_off");
				
				coin -= skill_levelup_coin;
				PlayerPrefs.SetString("coin", coin.ToString());
				transform.FindChild("Coin_All").GetComponent<UILabel>().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin","0")));
				
				PlayerPrefs.SetInt("_point_a_plus",skill_point_a);
				PlayerPrefs.SetInt("skill_id", get_skillUp_id);
				
				Skill_set();
				State_set();
			}else{
				GameObject.Find("KnightPanel").transform.FindChild("WarningPanel").gameObject.SetActive(true);
			}
		}	
	}
	
	// 레벨업
	public void Leveup_click(){
		LevelupData cLevelupData;
		LevelupDataList cLevelupDataList = new LevelupDataList("Data/levelup");	
		cLevelupDataList.Load();
		// Looks up the same next-level row that State_set used for the cost shown.
		cLevelupDataList.GetLevelupData(PlayerPrefs.GetInt("levelup_cnt",0)+1, out cLevelupData);
		
		long coin = long.Parse(PlayerPrefs.GetString("coin","0"));
		// Checked against levelup_coin as last set by State_set.
		if(coin >= levelup_coin){
			// Defense grows by a flat 60 per level, while the other three base stats are replaced
			// by the row's values. The row's skill goes to point_a and its attack goes to point_m.
			point_d += 60;
			point_a = cLevelupData.skill;
			point_m = cLevelupData.attack;
			point_c = cLevelupData.critical;
			
			PlayerPrefs.SetInt("point_d", point_d);
			PlayerPrefs.SetInt("point_a", point_a);
			PlayerPrefs.SetInt("point_m", point_m);
			PlayerPrefs.SetInt("point_c", point_c);
			
			// Raising the count moves the next lookup to the following row, so the State_set call
			// below shows the next cost.
			int levelup_cnt = PlayerPrefs.GetInt("levelup_cnt",0);
			levelup_cnt ++;
			PlayerPrefs.SetInt("levelup_cnt",levelup_cnt);
			
			GameObject.Find("Knight_state").transform.FindChild ("levelup_eff").gameObject.SetActive(true);
			StartCoroutine("levelup_eff_off");
			
			coin -= levelup_coin;
			PlayerPrefs.SetString("coin", coin.ToString());
			
			// Saves the cost just paid. State_set falls back to it when no further level row
			// exists.
			PlayerPrefs.SetInt("levelup_coin", levelup_coin);
			
			transform.FindChild("Coin_All").GetComponent<UILabel>().text = string.Format("{0:#,##0}", long.Parse(PlayerPrefs.GetString("coin","0")));
					
			// Runs after the count and stats are saved, so it shows the new stats and the next
			// cost.
			State_set();
			
			// 튜토리얼(3)
			if( PlayerPrefs.GetInt("tutorial",0) == 3){
				GameObject.Find("KnightPanel").transform.FindChild ("state_info/levelup_btn/tuto").gameObject.SetActive(false);
				GameObject.Find ("FlowObj").transform.FindChild ("Flowchart2").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
				PlayerPrefs.SetInt("tutorial",4);
				GameObject.Find ("levelup_btn").transform.GetComponent<BoxCollider>().enabled = false;
			}
		}else{
			GameObject.Find("KnightPanel").transform.FindChild("WarningPanel").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Hides the level-up effect half a second after a purchase shows it. A second purchase within
	/// that time starts another copy, and whichever finishes first hides the effect.
	/// </summary>
	IEnumerator levelup_eff_off(){
		yield return new WaitForSeconds(0.5f);
		GameObject.Find("Knight_state").transform.FindChild ("levelup_eff").gameObject.SetActive(false);
	}
	
	
	// 코인상점
	public void Go_CoinShop(){
		// The shop panel is switched on first because GameObject.Find in for_type_coin only finds
		// active objects.
		GameObject.Find ("UIPanel").transform.FindChild("ShopPanel").gameObject.SetActive(true);
		StartCoroutine("for_type_coin");
	}
		
	/// <summary>
	/// After 0.1 s, switches the shop to its coin view, then closes the warning and hides
	/// KnightPanel.
	/// </summary>
	IEnumerator for_type_coin(){
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("ShopPanel").GetComponent<ShopAct>().Type_Coin();
		
		GameObject.Find("KnightPanel").transform.FindChild("WarningPanel").gameObject.SetActive(false);
		GameObject.Find ("UIPanel").transform.FindChild("KnightPanel").gameObject.SetActive(false);
	}
	
	public void Warning_Close(){
		// Calls CommonManager.StageButton_click before hiding the warning.
		GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
		GameObject.Find("KnightPanel").transform.FindChild("WarningPanel").gameObject.SetActive(false);
	}
}
