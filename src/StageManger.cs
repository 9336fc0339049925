/*
 * Runs one side-scrolling stage. Start reads saved progress and equipment from PlayerPrefs, loads
 * the stage, magic and item tables, and dresses the scene. MakeWave and the self-restarting
 * MakeMob coroutine then spawn each wave's mobs, and FixedUpdate moves the knight and calls
 * MakeWave again once no Mob-tagged object is left. wave_num counts waves 1 to 6 from the stage
 * data and uses 7 for the boss, which boss_start spawns here, or which, for listed stage ids, is
 * left to the Stage_boss scene after coins, gauge and hearts are saved. The shared pause flag
 * halts spawning and movement during flowcharts, tutorial steps, the start panel and the pause
 * menu, while KnightConflict, GameSuccess and GameSuccess_motion drive the death, revival and
 * result flow.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;	// Listを使用する場合は必要
using System.Linq;					// リスト用拡張メソッドを使用する場合、必要

public class StageManger : MonoBehaviour
{
    /// <summary>
    /// Set when the application goes to the background, so that OnApplicationPause opens the pause
    /// menu only on the return that follows such a pause.
    /// </summary>
    bool bPaused;

    string[] pitems;
    /// <summary>
    /// Equipped item ids from the "eitems" PlayerPrefs string, each wrapped in '#'; Knight_change
    /// and Knight_change_hit strip the '#' before comparing with the item table index.
    /// </summary>
    string[] eitems;

    public AudioClip boss_sound;
    public AudioClip sword_hit_sound;
    public AudioClip sword_sound;
    public AudioClip fire_sound;
    public AudioClip win_sound;
    /// <summary>
    /// Set by GameSuccess. FixedUpdate checks it so the clear runs once, and KnightConflict checks
    /// it so a hit landing after the clear does not start the death sequence.
    /// </summary>
    bool game_success_flag = false;

    public GameObject knight;
    private Animator animator;
    /// <summary>
    /// Projectile prefab chosen in Start from the equipped magic's fire_id; Update and fireAttack
    /// instantiate it at firepoint and parent it to CharacterPanel.
    /// </summary>
    private GameObject fire;
    public GameObject firepoint;
    /// <summary>
    /// Spawn anchors for mobs and the boss; the _Edge variants are picked instead when the knight's
    /// local x is below -1416 or above 1436.
    /// </summary>
    public GameObject monsterCreatorL;
    public GameObject monsterCreatorL_Edge;
    public GameObject monsterCreatorR;
    public GameObject monsterCreatorR_Edge;
    public GameObject bossCreator;

    /// <summary>
    /// Base movement step per FixedUpdate, multiplied by move_time (0 to 2), so at the default
    /// 0.005 the knight moves at most 0.01 units per fixed step; Go_Boss_Stage raises it to 0.008.
    /// </summary>
    public float speed = 0.005f;
    private float stickpos;
    private float knightpos;
    /// <summary>
    /// Stage id from PlayerPrefs; its leading digit, or two digits above 100, selects the
    /// background folder, and it drives the special cases in MakeWave, StageFlowStart and
    /// GameSuccess_motion.
    /// </summary>
    private int stage_id;

    /// <summary>
    /// Row of the stage table for stage_id: background, weather effect, trap list, up to six wave
    /// strings, a boss string, names and the clear bonus.
    /// </summary>
    private StageData t_stage;

    /// <summary>
    /// Number of non-empty wave strings, recounted on each MakeWave call; it places the boss marker
    /// and tells MakeMob when the last wave has spawned.
    /// </summary>
    private int max_wave_num = 1;
    /// <summary>
    /// Wave that MakeWave will set up next: 1 to 6 for normal waves and 7 for the boss. MakeMob
    /// advances it as soon as a wave's last mob has spawned, before those mobs are defeated.
    /// </summary>
    private int wave_num = 1;
    /// <summary>
    /// Wave actually being fought, copied from wave_num when spawning starts and set to 7 by
    /// boss_start; Revival restarts from it because wave_num may already point past it.
    /// </summary>
    private int real_wave_num = 1;

    /// <summary>
    /// True for 0.05 seconds after each KnightConflict, cleared by ConflictSet; while set,
    /// FixedUpdate replaces walking with a push of speed * 1.2 toward lrchecker.
    /// </summary>
    private bool conflict;
    private bool fire_pressed;
    /// <summary>
    /// Shots fired by holding the fire button since the last press; fireAttack_Release resets it to
    /// 0.
    /// </summary>
    private int fire_count;
    /// <summary>
    /// hp: fractional hearts left, one unit per heart. It starts at hp_cnt, KnightConflict
    /// subtracts damage, Revival sets it to 2 and StageBossLoad saves it as "k_heart".
    /// </summary>
    [HideInInspector]
    public float hp;
    /// <summary>
    /// Number of heart slots shown, from "hp_cnt" with a default of 3.
    /// </summary>
    private int hp_cnt;
    private string lrchecker0 = "R";
    /// <summary>
    /// Index into wave of the next mob to spawn; MakeMob also uses it to raise each new mob's
    /// sorting order, and resets it to 0 when the wave is used up.
    /// </summary>
    private int mob_cnt;
    private int mob_num = 1;
    /// <summary>
    /// Current wave split on '|'. For waves 1 to 6 each entry is a mob id; for the boss, entries 0
    /// and 1 are the minion id range and entry 2 the boss prefab suffix.
    /// </summary>
    private string[] wave;
    private string[] trap;
    /// <summary>
    /// Turns true once MakeMob has spawned a mob. FixedUpdate acts on an empty Mob list only while
    /// it is set, so the gap before the first spawn is not read as a cleared wave.
    /// </summary>
    private bool mobcheck = false;
    /// <summary>
    /// Gold earned in this stage; FixedUpdate shows it, GameSuccess adds the bonus and
    /// ShowResultPanel adds it to the saved total.
    /// </summary>
    public int coin = 0;
    public int coin_bonus = 0;
    /// <summary>
    /// Push direction while conflict is set: 1 moves the knight toward +x, 0 toward -x, and any
    /// other value gives no push.
    /// </summary>
    public float lrchecker = 0;

    /// <summary>
    /// Seconds the fire button has been held; Update fires a shot and resets it each time it passes
    /// 0.25. fire_time_tuto runs alongside it for the fire tutorial check.
    /// </summary>
    private float fire_time = 0.0f;
    private float fire_time_tuto = 0.0f;
    private float fire_once_time = 0.0f;

    /// <summary>
    /// Direction requested by the buttons: "left", "right" or "idle". posechecker_before is the
    /// direction the knight last committed to; while the two differ, FixedUpdate treats the knight
    /// as still moving the old way.
    /// </summary>
    private string posechecker = "idle";
    private string posechecker_before = "idle";
    /// <summary>
    /// Momentum from 0 to 2. It rises at 1.3 per second while a direction is held, falls at 1.3 per
    /// second when idle and at 2 per second when the request differs from the committed direction.
    /// It scales both movement and the animator's Speed.
    /// </summary>
    public float move_time = 0.0f;
    /// <summary>
    /// Set when an attack or skill animation starts; while true, swordAttack starts nothing new and
    /// FixedUpdate holds move_time at 0.
    /// </summary>
    public bool attack_flag = false;
    /// <summary>
    /// Cooldown for tap fire: fireAttack clears it and Fire_flag_chage sets it again 0.3 seconds
    /// later.
    /// </summary>
    private bool fire_click_flag = true;
    /// <summary>
    /// While true, FixedUpdate skips the coin label, movement and wave checks, and MakeMob_boss
    /// stops rescheduling itself.
    /// </summary>
    public bool pause = false;
    public Sprite stage2;
    /// <summary>
    /// Set by GameSuccess; MakeMob_boss stops spawning minions once it is true.
    /// </summary>
    private bool bossClear = false;
    public bool supermode = false;
    /// <summary>
    /// Set by MakeMob when the last wave has spawned and the stage has no boss; FixedUpdate then
    /// treats an empty Mob list as a stage clear.
    /// </summary>
    private bool final_flag = false;

    /// <summary>
    /// Set while the knight walks out to the boss scene; GoLeft, GoRight, both releases, firing and
    /// sword attacks are ignored while it is true.
    /// </summary>
    private bool go_boss_flug = false;
    /// <summary>
    /// Set when hp reaches 0 and cleared by Revival; it blocks movement, firing and attacks, and
    /// makes GameSuccess do nothing.
    /// </summary>
    private bool knight_dead_flug = false;

    /// <summary>
    /// Set once the double-gold ad has finished, so ShowResultPanel keeps the Goldx2 button
    /// disabled.
    /// </summary>
    [HideInInspector]
    public bool gold_2_flug = false;

    [HideInInspector]
    public int point_m;
    [HideInInspector]
    public int point_a;
    [HideInInspector]
    public int point_c;
    /// <summary>
    /// resume_flug: set after an ad-funded revival; GameFail_motion then disables the revival
    /// button, so one revival is allowed per scene load.
    /// </summary>
    [HideInInspector]
    public bool resume_flug = false;

    /// <summary>
    /// Number of skill-gauge balls. Start sets it to 2 and activates Gball_1 and Gball_2, and
    /// swordAttack and Gauge_check only look at that many balls.
    /// </summary>
    public int Gauge_cnt = 1;

    public AudioClip[] stage_bgms;  //ステージBGM

    // ボスステージ飛ばす確認用
    private bool boss_flug = false;
    /// <summary>
    /// Each stageNN1 flag makes that stage's intro flowchart run once per scene load, so a later
    /// MakeWave for wave 1, such as after a revival, skips it.
    /// </summary>
    private bool stage61_flug = false;
    private bool stage71_flug = false;
    private bool stage91_flug = false;
    private bool stage111_flug = false;
    private bool stage131_flug = false;
    private bool stage151_flug = false;
    private bool stage171_flug = false;
    private bool stage191_flug = false;

    public RuntimeAnimatorController trap_ani;

    // Use this for initialization
    void Start()
    {
        // The one-shot critical and defence bonuses are cleared so each run starts without them;
        // KnightConflict reads "def_plus" when it is set again.
        Critical_Once_Clear();
        Defence_Once_Clear();

        // Go_Boss_Stage and StageBossLoad write these four values before loading Stage_boss;
        // zeroing them here starts a stage with none set.
        PlayerPrefs.SetInt("boss_coin", 0);

        PlayerPrefs.SetFloat("k_heart", 0);
        PlayerPrefs.SetFloat("Gauge", 0);
        PlayerPrefs.SetInt("Gball", 0);

        // When nothing is saved, the default lists name items 1, 17, 33 and 49; the eitems form
        // wraps each id in '#'.
        string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
        string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");
        pitems = p_item_str.Split('|');
        eitems = e_item_str.Split('|');

        // スーパーモードボタン表示
        if (Debug.isDebugBuild)
        {
            //スーパーモード常時プレイ用
            GameObject.Find("UIRoot2").transform.FindChild("SuperMode_btn").transform.gameObject.SetActive(true);
        }

        // Time.timeScale is global and survives scene loads, so a 0 left by the pause menu or a
        // 0.1 left by the death slow-motion is cleared here.
        Time.timeScale = 1;

        animator = knight.transform.GetComponentInChildren<Animator>();

        // Heart1 up to HeartN are switched on, for example Heart1 to Heart3 with the default count
        // of 3, and hp starts full at that count.
        hp_cnt = PlayerPrefs.GetInt("hp_cnt", 3);
        hp = hp_cnt;

        for (int i = 0; i < hp_cnt; i++)
        {
            string obj_name = "Heart" + (i + 1).ToString();
            GameObject.Find("Hearts").transform.FindChild(obj_name).gameObject.SetActive(true);
        }


        //日付マイグレーション 20150701
        if (PlayerPrefs.GetInt("stage_id") == 0)
        {
            // A missing "stage_id" reads as 0, which is mapped to the first stage, 11.
            stage_id = 11;
        }
        else
        {
            stage_id = PlayerPrefs.GetInt("stage_id");
        }

        //googleAnalytics
        if (GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>() != null)
        {
            // The screen view and a start event carrying the stage id are logged only when
            // LocalNotifyObj has a LocalNotifyScript.
            GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>().googleAnalytics.LogScreen(
            "Stage"
            );

            GameObject.Find("LocalNotifyObj").GetComponent<LocalNotifyScript>().googleAnalytics.LogEvent(
                "game",
                "start",
                "stage_id",
                stage_id
            );
        }


        // Background folder key: the first digit of the id, or the first two when the id exceeds
        // 100, so 23 gives "2" and 123 gives "12".
        string bkidx = stage_id.ToString().Substring(0, 1);
        if (stage_id > 100)
        {
            bkidx = stage_id.ToString().Substring(0, 2);
        }

        // The stage table "Data/stage" is loaded on every Start and the row for stage_id is
        // written into t_stage, which the rest of the class reads.
        StageDataList stageDataList = new StageDataList("Data/stage");
        stageDataList.Load();
        stageDataList.GetStageData(stage_id, out t_stage);


        // The layers tagged Bg01, Bg02 and Bg03 take the stage's background as a sprite name; Bg04
        // below loads a sprite asset instead.
        GameObject[] stage_bg_s = GameObject.FindGameObjectsWithTag("Bg01");
        foreach (GameObject myObj in stage_bg_s)
        {
            myObj.GetComponent<UISprite>().spriteName = t_stage.background;
        }

        GameObject[] stage_bg2_s = GameObject.FindGameObjectsWithTag("Bg02");
        foreach (GameObject myObj in stage_bg2_s)
        {
            myObj.GetComponent<UISprite>().spriteName = t_stage.background;
        }

        GameObject[] stage_bg3_s = GameObject.FindGameObjectsWithTag("Bg03");
        foreach (GameObject myObj in stage_bg3_s)
        {
            myObj.GetComponent<UISprite>().spriteName = t_stage.background;
        }

        GameObject[] stage_bg4_s = GameObject.FindGameObjectsWithTag("Bg04");
        foreach (GameObject myObj in stage_bg4_s)
        {
            // For stage 23 the path is images/BackGround/Bg_02/Back_24 and for 123 it is
            // Bg_12/Back_124: only the folder part is padded to two digits.
            myObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("images/BackGround/Bg_" + bkidx.PadLeft(2, '0') + "/Back_" + bkidx + "4");
        }


        // The equipped magic, with a default id of 1, selects the projectile prefab, e.g. fire_id
        // 3 loads "Prefabs/Fire/Fire3".
        MagicsDataList magicsDataList = new MagicsDataList("Data/magics");
        magicsDataList.Load();
        MagicsData magics;
        magicsDataList.GetMagicsData(PlayerPrefs.GetInt("magic_id", 1), out magics);

        string pass_f = "Prefabs/Fire/Fire" + magics.fire_id;
        fire = Resources.Load(pass_f) as GameObject;


        // Attack, magic and critical stats are a base (defaults 100, 100 and 10) plus head, body,
        // sword and shield bonuses; attack and magic also add a "_point_*_plus" value that reads
        // as 0 when unset.
        point_a = PlayerPrefs.GetInt("point_a", 100) + PlayerPrefs.GetInt("point_a_plus_head", 0) + PlayerPrefs.GetInt("point_a_plus_body", 0) + PlayerPrefs.GetInt("point_a_plus_sword", 0) + PlayerPrefs.GetInt("point_a_plus_shild", 0) + PlayerPrefs.GetInt("_point_a_plus");
        point_m = PlayerPrefs.GetInt("point_m", 100) + PlayerPrefs.GetInt("point_m_plus_head", 0) + PlayerPrefs.GetInt("point_m_plus_body", 0) + PlayerPrefs.GetInt("point_m_plus_sword", 0) + PlayerPrefs.GetInt("point_m_plus_shild", 0) + PlayerPrefs.GetInt("_point_m_plus");
        point_c = PlayerPrefs.GetInt("point_c", 10) + PlayerPrefs.GetInt("point_c_plus_head", 0) + PlayerPrefs.GetInt("point_c_plus_body", 0) + PlayerPrefs.GetInt("point_c_plus_sword", 0) + PlayerPrefs.GetInt("point_c_plus_shild", 0);

        //eff
        if (t_stage.eff == "rain")
        {
            // The effect name switches on one of five weather overlays under StageUI; any other
            // value, including empty, shows none.
            GameObject.Find("StageUI").transform.FindChild("Rain").gameObject.SetActive(true);
        }
        else if (t_stage.eff == "snow")
        {
            GameObject.Find("StageUI").transform.FindChild("Snow").gameObject.SetActive(true);
        }
        else if (t_stage.eff == "fog")
        {
            GameObject.Find("StageUI").transform.FindChild("Fog").gameObject.SetActive(true);
        }
        else if (t_stage.eff == "snowstorm")
        {
            GameObject.Find("StageUI").transform.FindChild("SnowStorm").gameObject.SetActive(true);
        }
        else if (t_stage.eff == "aura")
        {
            GameObject.Find("StageUI").transform.FindChild("aura").gameObject.SetActive(true);
        }

        // trap
        trap = t_stage.trap.Split('|');
        // Trap ids are padded to two digits, so "3|12" turns on Traps_03 and Traps_12. The length
        // check matters because splitting an empty string yields one empty entry, which would look
        // up "Traps_00".
        if (t_stage.trap.Length > 0)
        {
            for (int i = 0; i < trap.Length; i++)
            {
                string obj_trap = "Traps_" + trap[i].PadLeft(2, '0');
                GameObject.Find("CharacterPanel/TrapObj").transform.FindChild(obj_trap).transform.gameObject.SetActive(true);
            }
        }

        // Two skill balls are shown whatever value Gauge_cnt had in the inspector.
        Gauge_cnt = 2;
        for (int i = 0; i < Gauge_cnt; i++)
        {
            string obj_name = "Gball_" + (i + 1).ToString();
            GameObject.Find("SkillGauge").transform.FindChild(obj_name).gameObject.SetActive(true);
        }

        // Tutorial value 1 marks the first tutorial run: waves are set up at once, MakeWave then
        // pauses and runs Flowchart0, and the BGM source is disabled. Otherwise the stage-name
        // intro runs first, and waves begin when Start_motion_end is called.
        if (PlayerPrefs.GetInt("tutorial", 0) == 1)
        {
            pause = false;
            MakeWave();
            GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            StartCoroutine("StartPanelLoad");
        }

        // StageLoad waits 0.5 seconds before calling Play, so the clip chosen below is already
        // assigned when playback starts.
        StartCoroutine("StageLoad");



        // Backgrounds n and n + 5 share a track, e.g. "2" and "7" both use stage_bgms[1]; any
        // other background keeps the clip already on the source.
        AudioSource bgm = GameObject.Find("UIRoot2/Camera").gameObject.GetComponent<AudioSource>();
        //stage_bgms
        if (t_stage.background == "1" || t_stage.background == "6")
        {
            bgm.clip = stage_bgms[0];
        }
        else if (t_stage.background == "2" || t_stage.background == "7")
        {
            bgm.clip = stage_bgms[1];
        }
        else if (t_stage.background == "3" || t_stage.background == "8")
        {
            bgm.clip = stage_bgms[2];
        }
        else if (t_stage.background == "4" || t_stage.background == "9")
        {
            bgm.clip = stage_bgms[3];
        }
        else if (t_stage.background == "5" || t_stage.background == "10")
        {
            bgm.clip = stage_bgms[4];
        }
    }

    /// <summary>
    /// Turns the knight to the left by setting its x scale to -1 and requests leftward motion,
    /// which FixedUpdate converts into movement; ignored while heading to the boss or dead.
    /// </summary>
    public void GoLeft()
    {
        if (!go_boss_flug && !knight_dead_flug)
        {
            Vector3 pScale = knight.transform.localScale;
            pScale.x = -1.0f;
            knight.transform.localScale = pScale;

            posechecker = "left";
        }
    }

    /// <summary>
    /// Releasing only sets the request back to idle; move_time then decays in FixedUpdate, so the
    /// knight slides to a stop.
    /// </summary>
    public void GoLeft_Release()
    {
        if (!go_boss_flug && !knight_dead_flug)
        {
            posechecker = "idle";
        }
    }
    public void GoRight()
    {
        if (!go_boss_flug && !knight_dead_flug)
        {
            Vector3 pScale = knight.transform.localScale;
            pScale.x = 1.0f;
            knight.transform.localScale = pScale;

            posechecker = "right";
        }
    }

    /// <summary>
    /// Same as GoRight without the guard, because Go_Boss_Stage sets go_boss_flug before calling it
    /// and GoRight would ignore the call.
    /// </summary>
    public void GoRight_boss()
    {
        Vector3 pScale = knight.transform.localScale;
        pScale.x = 1.0f;
        knight.transform.localScale = pScale;

        posechecker = "right";
    }

    public void GoRight_Release()
    {
        if (!go_boss_flug && !knight_dead_flug)
        {
            posechecker = "idle";
        }
    }

    /// <summary>
    /// After 0.3 seconds, input is blocked, the stage title and name are filled in and the start
    /// panel is shown; equipment materials are applied and pause is set until Start_motion_end
    /// clears it.
    /// </summary>
    IEnumerator StartPanelLoad()
    {
        yield return new WaitForSeconds(0.3f);

        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

        GameObject.Find("UIRoot2").transform.Find("StartPanel/Stage_name").GetComponent<UILabel>().text = t_stage.stage_name;
        GameObject.Find("UIRoot2").transform.Find("StartPanel/Name").GetComponent<UILabel>().text = t_stage.name;

        GameObject.Find("UIRoot2").transform.Find("StartPanel").gameObject.SetActive(true);

        StartCoroutine("Start_motion_fadeout2");

        Knight_change();

        pause = true;

    }

    /// <summary>
    /// Hides the loading panel after 0.5 seconds and starts the BGM, except on the first tutorial
    /// run, where Start disabled the source.
    /// </summary>
    IEnumerator StageLoad()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject.Find("UIRoot2").transform.Find("LoadingPanel").gameObject.SetActive(false);

        if (PlayerPrefs.GetInt("tutorial", 0) == 1)
        {

        }
        else
        {
            GameObject.Find("UIRoot2").transform.FindChild("Camera").GetComponent<AudioSource>().Play();
        }
        
    }

    /// <summary>
    /// Fades the title and the name back out 0.5 seconds after being called, by playing their alpha
    /// tweens in reverse.
    /// </summary>
    public void Start_motion_fadeout()
    {
        StartCoroutine("Start_motion_fadeout1");
    }

    IEnumerator Start_motion_fadeout1()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject.Find("UIRoot2").transform.Find("StartPanel/Stage_name").GetComponent<TweenAlpha>().PlayReverse();

        GameObject.Find("UIRoot2").transform.Find("StartPanel/Name").GetComponent<TweenAlpha>().PlayReverse();

    }

    /// <summary>
    /// 2.3 seconds after the start panel appears, input is unblocked and the panel's sprite fade
    /// starts.
    /// </summary>
    IEnumerator Start_motion_fadeout2()
    {
        yield return new WaitForSeconds(2.3f);

        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("UIRoot2").transform.Find("StartPanel/Sprite").GetComponent<TweenAlpha>().Play();

    }

    /// <summary>
    /// Ends the intro: hides the start panel, lifts pause and sets up the wave in wave_num.
    /// </summary>
    public void Start_motion_end()
    {
        GameObject.Find("UIRoot2").transform.Find("StartPanel").gameObject.SetActive(false);
        pause = false;

        MakeWave();
    }

    public void Wave_motion()
    {
        GameObject.Find("Wave").GetComponent<TweenAlpha>().Play();
    }

    /// <summary>
    /// Rewinds both tweens on the "Wave" banner so the next wave's banner plays from the start.
    /// </summary>
    public void Wave_destroy()
    {
        GameObject.Find("Wave").GetComponent<TweenPosition>().ResetToBeginning();
        GameObject.Find("Wave").GetComponent<TweenAlpha>().ResetToBeginning();
    }

    /// <summary>
    /// Rebuilds the wave indicator, loads the current wave string into wave and decides what comes
    /// next: a flowchart for the tutorial and for certain first waves, the boss path for wave 7, or
    /// the banner and MakeMob for an ordinary wave.
    /// </summary>
    public void MakeWave()
    {


        // The count restarts on every call; each non-empty wave marker is shown and reset to
        // "Wave1", so only the current one, marked "Wave2" below, stands out.
        max_wave_num = 0;

        for (int i = 1; i < 7; i++)
        {
            switch (i)
            {
                case 1:
                    if (t_stage.wave1.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave1").gameObject.SetActive(true);
                        GameObject.Find("wave1").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
                case 2:
                    if (t_stage.wave2.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave2").gameObject.SetActive(true);
                        GameObject.Find("wave2").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
                case 3:
                    if (t_stage.wave3.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave3").gameObject.SetActive(true);
                        GameObject.Find("wave3").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
                case 4:
                    if (t_stage.wave4.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave4").gameObject.SetActive(true);
                        GameObject.Find("wave4").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
                case 5:
                    if (t_stage.wave5.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave5").gameObject.SetActive(true);
                        GameObject.Find("wave5").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
                case 6:
                    if (t_stage.wave6.Length > 0)
                    {
                        GameObject.Find("waveControl").transform.FindChild("wave6").gameObject.SetActive(true);
                        GameObject.Find("wave6").GetComponent<UISprite>().spriteName = "Wave1";
                        max_wave_num++;
                    }
                    break;
            }
        }

        //ボスあったら
        if (t_stage.boss.Length > 0)
        {
            // The boss marker sits after the last wave marker, 35 units apart starting at 45:
            // three waves put it at x = 115, six at 220. With no waves no case matches and its
            // position is left unchanged.
            GameObject.Find("waveControl").transform.FindChild("BossWave").gameObject.SetActive(true);
            Vector3 tmp_bosspos = GameObject.Find("BossWave").transform.localPosition;

            switch (max_wave_num)
            {
                case 1:
                    tmp_bosspos.x = 45;
                    break;
                case 2:
                    tmp_bosspos.x = 80;
                    break;
                case 3:
                    tmp_bosspos.x = 115;
                    break;
                case 4:
                    tmp_bosspos.x = 150;
                    break;
                case 5:
                    tmp_bosspos.x = 185;
                    break;
                case 6:
                    tmp_bosspos.x = 220;
                    break;
            }
            GameObject.Find("BossWave").transform.localPosition = tmp_bosspos;
        }

        // wave_num picks the string to split; for 7 the boss string is used and the BGM source is
        // disabled until Warning_destroy starts the boss music.
        if (wave_num == 1)
        {
            GameObject.Find("wave1").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave1.Split('|');
        }
        else if (wave_num == 2)
        {
            GameObject.Find("wave2").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave2.Split('|');
        }
        else if (wave_num == 3)
        {
            GameObject.Find("wave3").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave3.Split('|');
        }
        else if (wave_num == 4)
        {
            GameObject.Find("wave4").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave4.Split('|');
        }
        else if (wave_num == 5)
        {
            GameObject.Find("wave5").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave5.Split('|');
        }
        else if (wave_num == 6)
        {
            GameObject.Find("wave6").GetComponent<UISprite>().spriteName = "Wave2";
            wave = t_stage.wave6.Split('|');
        }
        else if (wave_num == 7)
        {
            GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
            GameObject.Find("BossWave").GetComponent<UISprite>().spriteName = "Wave3";
            wave = t_stage.boss.Split('|');
        }

        // Tutorial value 1 becomes 2 here, so this branch runs once. Pause, the block panel and
        // the disabled knight collider hold the stage still while Flowchart0 plays.
        if (PlayerPrefs.GetInt("tutorial", 0) == 1)
        {
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            PlayerPrefs.SetInt("tutorial", 2);

            StartCoroutine("TutorialFlowStart");
        }
        else if (wave_num == 1 && stage_id == 61 && stage61_flug == false)
        {
            // The stage's flag is set before its intro starts, so later MakeWave calls for wave 1
            // skip it; pause, the block panel and the disabled collider hold play meanwhile.
            stage61_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage6FlowStart");
        }
        else if (wave_num == 1 && stage_id == 71 && stage71_flug == false)
        {
            stage71_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage7FlowStart");
        }
        else if (wave_num == 1 && stage_id == 91 && stage91_flug == false)
        {
            stage91_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage9FlowStart");
        }
        else if (wave_num == 1 && stage_id == 111 && stage111_flug == false)
        {
            stage111_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage11FlowStart");
        }
        else if (wave_num == 1 && stage_id == 131 && stage131_flug == false)
        {
            stage131_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage13FlowStart");
        }
        else if (wave_num == 1 && stage_id == 151 && stage151_flug == false)
        {
            stage151_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage15FlowStart");
        }
        else if (wave_num == 1 && stage_id == 171 && stage171_flug == false)
        {
            stage171_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage17FlowStart");
        }
        else if (wave_num == 1 && stage_id == 191 && stage191_flug == false)
        {
            stage191_flug = true;
            pause = true;

            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            StartCoroutine("Stage19FlowStart");
        }
        else if (wave_num == 7)
        {
            // Stage ids 25, 45 and every 20 up to 205 hand the boss to the Stage_boss scene: loose
            // coins and items are collected, camera shake is switched off and the knight's
            // collider disabled before Go_Boss_Stage runs.
            if (
                    PlayerPrefs.GetInt("stage_id", 11) == 25 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 45 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 65 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 85 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 105 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 125 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 145 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 165 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 185 ||
                    PlayerPrefs.GetInt("stage_id", 11) == 205
                )
            {
                GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
                foreach (GameObject _coin in coins)
                {
                    if (_coin.GetComponent<CoinAct>() != null)
                    {
                        _coin.GetComponent<CoinAct>().Pick_clear();
                    }
                    else if (_coin.GetComponent<ItemAct>() != null)
                    {
                        _coin.GetComponent<ItemAct>().Pick_clear();
                    }
                }

                GameObject.Find("Knight/Camera").GetComponent<CameraShake>().enabled = false;


                GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

                StartCoroutine("Go_Boss_Stage");
            }
            else
            {
                // Other boss waves pause here and let StageFlowStart either run a flowchart or
                // call boss_start directly.
                pause = true;
                StartCoroutine("StageFlowStart");
            }
        }
        else
        {

            // Ordinary wave: the banner shows the wave number, real_wave_num records the wave in
            // progress for Revival, and MakeMob spawns its mobs.
            GameObject.Find("Wave").transform.FindChild("Wave_num").GetComponent<UILabel>().text = wave_num.ToString();

            GameObject.Find("Wave").GetComponent<TweenPosition>().Play();

            real_wave_num = wave_num;

            StartCoroutine("MakeMob");
        }


    }

    /// <summary>
    /// After 1 second, traps are removed, controls locked with go_boss_flug and the camera detached
    /// from the knight, so the knight walks right at the raised speed while the view stays put.
    /// Coins and gauge fill are saved for the boss scene before StageBossLoad switches scenes.
    /// </summary>
    private IEnumerator Go_Boss_Stage()
    {

        yield return new WaitForSeconds(1);

        speed = 0.008f;

        GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
        foreach (GameObject _trap in traps)
        {
            Destroy(_trap);
        }

        go_boss_flug = true;
        // fire_pressed is cleared here because fireAttack_Release ignores the release once
        // go_boss_flug is set, which would leave held fire running.
        fire_pressed = false;

        GameObject obj_cam = GameObject.Find("Knight/Camera").transform.gameObject;
        obj_cam.transform.parent = GameObject.Find("CharacterPanel").transform;

        GoRight_boss();

        PlayerPrefs.SetInt("boss_coin", coin);


        int p_Gball = 0;
        PlayerPrefs.SetFloat("Gauge", GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount);


        //とばす前にゲージのspritenameチェック
        for (int i = 0; i < Gauge_cnt; i++)
        {
            string obj_name = "Gball_" + (i + 1).ToString();
            if (GameObject.Find(obj_name) != null)
            {
                if (GameObject.Find(obj_name).GetComponent<UISprite>().spriteName == "SkillGauge_4")
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }
        PlayerPrefs.SetInt("Gball", p_Gball);



        StartCoroutine("StageBossLoad");

    }

    /// <summary>
    /// Waits 3 seconds, saves the remaining hearts as "k_heart" and loads the Stage_boss scene.
    /// </summary>
    IEnumerator StageBossLoad()
    {
        yield return new WaitForSeconds(3);

        PlayerPrefs.SetFloat("k_heart", hp);

        Application.LoadLevel("Stage_boss");
    }


    /// <summary>
    /// Each *FlowStart coroutine waits 1 second, pauses the BGM and runs the "Start" block of its
    /// named Fungus flowchart under FlowObj.
    /// </summary>
    IEnumerator TutorialFlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart0").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage6FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart6_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }
    IEnumerator Stage7FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart7_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage9FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart9_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage11FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart11_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }
    IEnumerator Stage13FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart13_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage15FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart15_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage17FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart17_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator Stage19FlowStart()
    {

        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

        GameObject.Find("FlowObj").transform.FindChild("Flowchart19_start").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    /// <summary>
    /// Chooses the pre-boss flowchart for stages 15, 35, 55, 75 and 115; stages 15 and 55 pick one
    /// of two by whether "Candy" is at least 1. Any other stage goes straight to boss_start.
    /// </summary>
    IEnumerator StageFlowStart()
    {
        yield return new WaitForSeconds(1);

        bool flow_chk = true;
        if (PlayerPrefs.GetInt("stage_id", 11) == 15)
        {

            if (PlayerPrefs.GetInt("Candy", 0) < 1)
            {
                GameObject.Find("FlowObj").transform.FindChild("Flowchart1").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
            }
            else
            {
                GameObject.Find("FlowObj").transform.FindChild("Flowchart1_2").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
            }

        }
        else if (PlayerPrefs.GetInt("stage_id", 11) == 35)
        {
            GameObject.Find("FlowObj").transform.FindChild("Flowchart3").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
        }
        else if (PlayerPrefs.GetInt("stage_id", 11) == 55)
        {
            if (PlayerPrefs.GetInt("Candy", 0) < 1)
            {
                GameObject.Find("FlowObj").transform.FindChild("Flowchart5_2").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
            }
            else
            {
                GameObject.Find("FlowObj").transform.FindChild("Flowchart5").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
            }
        }
        else if (PlayerPrefs.GetInt("stage_id", 11) == 75)
        {
            GameObject.Find("FlowObj").transform.FindChild("Flowchart7").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
        }
        else if (PlayerPrefs.GetInt("stage_id", 11) == 115)
        {
            GameObject.Find("FlowObj").transform.FindChild("Flowchart11").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
        }
        else
        {
            flow_chk = false;
            boss_start();
        }

        // While a flowchart runs, input is blocked, the knight's collider is off and traps are
        // stopped; boss_start restarts the traps later through TrapMoveAgain.
        if (flow_chk)
        {
            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
            //停止
            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;

            GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
            foreach (GameObject trap in traps)
            {
                trap.GetComponent<TrapAct>().TrapStop();
            }

        }


    }

    /// <summary>
    /// Fades the flow panel's box out and deactivates the whole panel 1 second later, after the
    /// fade has had time to run.
    /// </summary>
    public void FlowPanelHide()
    {

        GameObject.Find("FlowPanel").transform.FindChild("Box").GetComponent<TweenAlpha>().PlayReverse();
        StartCoroutine("FlowPanelHide2");
    }

    IEnumerator FlowPanelHide2()
    {
        yield return new WaitForSeconds(1);

        GameObject.Find("UIRoot2").transform.FindChild("FlowPanel").gameObject.SetActive(false);

    }

    /// <summary>
    /// Shows the reward box and applies the reward. For "Coin 1" the PlayerPrefs key named by boss
    /// records a claim: the first claim gives count gold and sets the key to 1, later claims give a
    /// tenth rounded up, e.g. 250 then 25, or 5 then 1. For Candy and Stone, count 0 means used
    /// (saved as 0) and any other count means obtained (saved as 1).
    /// </summary>
    public void FlowPanelShow(string item, int count, string boss)
    {
        string flow_text = string.Empty;

        GameObject.Find("UIRoot2").transform.FindChild("FlowPanel").gameObject.SetActive(true);

        GameObject.Find("FlowPanel/Box").transform.FindChild("Item").gameObject.SetActive(false);
        GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(false);
        GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(false);

        if (item == "Coin 1")
        {
            GameObject.Find("FlowPanel/Box").transform.FindChild("Item").gameObject.SetActive(true);

            if (PlayerPrefs.GetInt(boss, 0) == 0)
            {
                coin = coin + count;
                PlayerPrefs.SetInt(boss, 1);

                flow_text = "골드 " + count + "을(를) 획득!";
            }
            else
            {
                coin = coin + Mathf.CeilToInt(count / 10f);

                flow_text = "골드 " + Mathf.CeilToInt(count / 10f) + "을(를) 획득!";
            }

        }
        else if (item == "Candy")
        {
            if (count == 0)
            {
                GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(true);
                flow_text = "사탕을 사용했다.";
                PlayerPrefs.SetInt("Candy", 0);
            }
            else
            {
                GameObject.Find("FlowPanel/Box").transform.FindChild("Candy").gameObject.SetActive(true);
                flow_text = "사탕을 획득!";
                PlayerPrefs.SetInt("Candy", 1);
            }
        }
        else if (item == "Stone")
        {
            if (count == 0)
            {
                GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(true);
                flow_text = "디바인스톤을 사용했다.";
                PlayerPrefs.SetInt("Stone", 0);
            }
            else
            {
                GameObject.Find("FlowPanel/Box").transform.FindChild("Stone").gameObject.SetActive(true);
                flow_text = "디바인스톤을 획득!";
                PlayerPrefs.SetInt("Stone", 1);
            }
        }

        GameObject.Find("FlowPanel/Box").transform.FindChild("FlowLabel").GetComponent<UILabel>().text = flow_text;


        GameObject.Find("FlowPanel").transform.FindChild("Box").GetComponent<TweenAlpha>().Play();
    }

    /// <summary>
    /// Ends the tutorial stage: value 3 makes ShowResultPanel lock its buttons, and Flowchart0_end
    /// runs 2 seconds later.
    /// </summary>
    public void Tutorial_Success()
    {
        pause = true;

        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

        PlayerPrefs.SetInt("tutorial", 3);

        StartCoroutine("Tutorial_PlayFlow_act");
    }

    /// <summary>
    /// Stores a one-shot percentage bonus in PlayerPrefs; Start clears both values, and
    /// KnightConflict scales defence by "def_plus".
    /// </summary>
    public void Critical_Once(int cri_plus)
    {
        PlayerPrefs.SetInt("cri_plus", cri_plus);
    }
    public void Critical_Once_Clear()
    {
        PlayerPrefs.SetInt("cri_plus", 0);
    }

    public void Defence_Once(int def_plus)
    {
        PlayerPrefs.SetInt("def_plus", def_plus);
    }
    public void Defence_Once_Clear()
    {
        PlayerPrefs.SetInt("def_plus", 0);
    }

    IEnumerator Tutorial_PlayFlow_act()
    {

        yield return new WaitForSeconds(2);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;

        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_end").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }


    /// <summary>
    /// Does nothing if the knight is already dead. Otherwise it marks the clear, removes mobs and
    /// traps, collects loose coins and items, adds the stage bonus and plays the win sound over the
    /// Clear panel.
    /// </summary>
    public void GameSuccess()
    {
        if (knight_dead_flug == false)
        {

            game_success_flag = true;

            bossClear = true;

            GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
            foreach (GameObject mob in mobs)
            {
                if (mob.GetComponent<MobAct>())
                {
                    mob.GetComponent<MobAct>().bossClear_destory();
                }
            }

            GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
            foreach (GameObject trap in traps)
            {
                Destroy(trap);
            }

            //못집은 코인 처리하기
            GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
            foreach (GameObject _coin in coins)
            {
                if (_coin.GetComponent<CoinAct>() != null)
                {
                    _coin.GetComponent<CoinAct>().Pick_clear();
                }
                else if (_coin.GetComponent<ItemAct>() != null)
                {
                    _coin.GetComponent<ItemAct>().Pick_clear();
                }
            }


            // coin_bonus is kept apart from coin so the result panel can show how much of the
            // total came from the bonus.
            coin = coin + t_stage.bonus;
            coin_bonus = t_stage.bonus;

            GameObject.Find("UIRoot2").transform.Find("WhitePanel").gameObject.SetActive(true);
            GameObject.Find("UIRoot2").transform.Find("Clear").gameObject.SetActive(true);

            GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Pause();

            AudioSource se = GameObject.Find("SoundBox4").GetComponent<AudioSource>();
            se.clip = win_sound;
            se.Play();
        }
    }

    /// <summary>
    /// Records the next stage. An id ending in 5 closes a group of five, so 15 becomes 15 - 4 + 10
    /// = 21; any other id just increases, e.g. 13 to 14. Results above 205 are held at 205, and
    /// "n_stage_id" is written in both cases.
    /// </summary>
    public void GameSuccess_motion()
    {
        //成功フラグ
        pause = true;

        //次のステージオープニング
        int nid = PlayerPrefs.GetInt("stage_id");
        // The unlocked stage "c_stage_id" is only raised when the played stage is at or past it,
        // and "lock_clear" is set only when that happens at the end of a group; replaying an
        // earlier stage changes neither.
        if (PlayerPrefs.GetInt("stage_id") >= PlayerPrefs.GetInt("c_stage_id"))
        {
            if (nid % 5 == 0)
            {
                nid = PlayerPrefs.GetInt("stage_id") - 4 + 10;
                PlayerPrefs.SetInt("lock_clear", 1);
            }
            else
            {
                nid = PlayerPrefs.GetInt("stage_id") + 1;
            }
            if (nid > 205)
            {
                nid = 205;
            }
            PlayerPrefs.SetInt("c_stage_id", nid);
        }
        else
        {
            if (nid % 5 == 0)
            {
                nid = PlayerPrefs.GetInt("stage_id") - 4 + 10;
            }
            else
            {
                nid = PlayerPrefs.GetInt("stage_id") + 1;
            }
            if (nid > 205)
            {
                nid = 205;
            }
        }
        PlayerPrefs.SetInt("n_stage_id", nid);

        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

        ShowResultPanel();

    }

    /// <summary>
    /// Shows this stage's gold and bonus, then adds the gold to the saved total, which is stored as
    /// a string and parsed as long. "{0:#,###}" groups thousands, e.g. 12345 shows as "12,345".
    /// </summary>
    private void ShowResultPanel()
    {
        GameObject.Find("UIRoot2").transform.Find("ResultPanel").gameObject.SetActive(true);


        GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x " + string.Format("{0:#,###}", coin);

        GameObject.Find("CoinResult2").GetComponent<UILabel>().text = "(BONUS: " + string.Format("{0:#,###}", coin_bonus) + ")";

        // The double-gold button is disabled when no ad is ready, or when an ad is ready but
        // double gold was already taken.
        if (Advertisement.IsReady())
        {
            if (gold_2_flug)
            {
                GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
                GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
            }
        }
        else
        {
            GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
            GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
        }


        long gold = long.Parse(PlayerPrefs.GetString("coin", "0")) + coin;
        PlayerPrefs.SetString("coin", gold.ToString());



        // At tutorial value 3 the Goldx2, Retry and Exit colliders are switched off and a tutorial
        // hint is shown, so the hint is the way forward.
        if (PlayerPrefs.GetInt("tutorial", 0) == 3)
        {
            GameObject.Find("ResultPanel").transform.FindChild("Goldx2").transform.GetComponent<BoxCollider>().enabled = false;
            GameObject.Find("ResultPanel").transform.FindChild("Retry").transform.GetComponent<BoxCollider>().enabled = false;
            GameObject.Find("ResultPanel").transform.FindChild("Exit").transform.GetComponent<BoxCollider>().enabled = false;

            GameObject.Find("ResultPanel").transform.FindChild("tuto").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// When the rewarded ad reports Finished, coin is added to the saved total a second time, which
    /// gives twice the stage's gold, and the label shows coin * 2. Any other result changes
    /// nothing.
    /// </summary>
    public void Goldx2_click()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result.ToString() == "Finished")
                    {
                        gold_2_flug = true;
                        long gold = long.Parse(PlayerPrefs.GetString("coin", "0")) + coin;
                        PlayerPrefs.SetString("coin", gold.ToString());
                        GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x " + string.Format("{0:#,###}", coin * 2);
                        GameObject.Find("ResultPanel/Goldx2").GetComponent<UIButton>().enabled = false;
                        GameObject.Find("ResultPanel/Goldx2").GetComponent<UISprite>().spriteName = "Button_AdOff";
                    }
                }
            });
        }
    }

    public void Retry_click()
    {
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// After 3 seconds the warning panel closes and the boss clip starts on the BGM source that
    /// MakeWave disabled for wave 7.
    /// </summary>
    IEnumerator Warning_destroy()
    {
        yield return new WaitForSeconds(3);

        GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(false);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().clip = boss_sound;
        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = true;
        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Restarts every Trap-tagged object 3 seconds after being started by boss_start or
    /// boss_start2.
    /// </summary>
    IEnumerator TrapMoveAgain()
    {
        yield return new WaitForSeconds(3);

        GameObject[] traps = GameObject.FindGameObjectsWithTag("Trap");
        foreach (GameObject trap in traps)
        {
            trap.GetComponent<TrapAct>().TrapMove();
        }
    }

    /// <summary>
    /// Re-enables every control after a tutorial or intro step, lifts pause and restarts the BGM.
    /// At tuto_fire 3 both skill balls are precharged to "SkillGauge_3". At tutorial value 2 the
    /// Tuto_1 hint shows for 3 seconds before MakeWave; otherwise the next wave is set up at once.
    /// </summary>
    public void first_attack_start()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        posechecker = "idle";

        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = true;//Pause

        GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(false);

        GameObject.Find("Fire_btn").transform.FindChild("tuto_fire").gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("tuto_fire", 0) == 3)
        {
            GameObject.Find("SkillGauge").transform.FindChild("Gball_1/Power").GetComponent<UISprite>().spriteName = "SkillGauge_3";
            GameObject.Find("SkillGauge").transform.FindChild("Gball_2/Power").GetComponent<UISprite>().spriteName = "SkillGauge_3";
        }

        pause = false;
        GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = true;
        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Play();

        if (PlayerPrefs.GetInt("tutorial", 0) == 2)
        {
            GameObject.Find("Tuto_1").GetComponent<TweenAlpha>().Play();

            StartCoroutine("Tuto_1_close");
        }
        else
        {
            MakeWave();
        }

    }

    IEnumerator Tuto_1_close()
    {
        yield return new WaitForSeconds(3);

        GameObject.Find("Tuto_1").GetComponent<TweenAlpha>().PlayReverse();
        MakeWave();
    }

    /// <summary>
    /// Starts the boss fight in this scene: wave 7 is marked in progress for Revival, input is
    /// unblocked, the warning shows for 3 seconds, the boss from wave[2] spawns at the right edge
    /// creator on the knight's height, and MakeMob_boss starts sending minions.
    /// </summary>
    public void boss_start()
    {
        real_wave_num = 7;

        //UI
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        posechecker = "idle";

        //トラップ移動直す
        StartCoroutine("TrapMoveAgain");

        pause = false;
        GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;

        //ウォーニングパネル表示
        GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(true);
        StartCoroutine("Warning_destroy");

        // Boss Make
        string boss_pass = "Prefabs/Boss/Boss" + wave[2];

        GameObject mobpos = monsterCreatorR;
        mobpos = monsterCreatorR_Edge;

        // A boss string such as "3|5|2" loads "Prefabs/Boss/Boss2" here, and minions with ids 3 to
        // 5 follow from MakeMob_boss.
        GameObject _boss = Resources.Load(boss_pass) as GameObject;
        GameObject boss = Instantiate(_boss, mobpos.transform.position, mobpos.transform.rotation) as GameObject;
        boss.transform.parent = GameObject.Find("CharacterPanel").transform;

        boss.transform.FindChild("ind").gameObject.SetActive(true);
        boss.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);

        Vector3 bosspos = boss.transform.position;
        bosspos.y = GameObject.Find("Knight").transform.position.y;
        boss.transform.position = bosspos;

        boss.transform.localScale = new Vector3(1, 1, 1);

        StartCoroutine("MakeMob_boss");

        //Boss Music
        boss_flug = true;
    }

    /// <summary>
    /// Same boss spawn as boss_start without the minion loop and without touching real_wave_num;
    /// Revival uses it when the knight died during the boss wave.
    /// </summary>
    public void boss_start2()
    {
        //UI
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        posechecker = "idle";

        //トラップ移動直す
        StartCoroutine("TrapMoveAgain");

        pause = false;
        GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;

        //ウォーニングパネル表示
        GameObject.Find("UIRoot2").transform.Find("WarningPanel").gameObject.SetActive(true);
        StartCoroutine("Warning_destroy");

        // Boss Make
        string boss_pass = "Prefabs/Boss/Boss" + wave[2];

        GameObject mobpos = monsterCreatorR;
        mobpos = monsterCreatorR_Edge;

        GameObject _boss = Resources.Load(boss_pass) as GameObject;
        GameObject boss = Instantiate(_boss, mobpos.transform.position, mobpos.transform.rotation) as GameObject;
        boss.transform.parent = GameObject.Find("CharacterPanel").transform;

        boss.transform.FindChild("ind").gameObject.SetActive(true);
        boss.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);

        Vector3 bosspos = boss.transform.position;
        bosspos.y = GameObject.Find("Knight").transform.position.y;
        boss.transform.position = bosspos;

        boss.transform.localScale = new Vector3(1, 1, 1);

        //Boss Music
        boss_flug = true;
    }

    /// <summary>
    /// Every 3 seconds while the boss is not cleared, spawns one minion with a random id from
    /// wave[0] to wave[1] on a random side. The chain ends when pause is set at the moment after a
    /// spawn, or at once when wave[0] is "0", which means no minions.
    /// </summary>
    IEnumerator MakeMob_boss()
    {
        yield return new WaitForSeconds(3);

        if (!bossClear)
        {

            string LChecker = "left";
            GameObject mobpos;
            Vector3 resetmob;
            // The knight's facing swaps which scale and indicator side a spawn gets; an edge
            // creator replaces the normal one when the knight is past local x -1416 on the left or
            // 1436 on the right.
            if (knight.transform.localScale.x == 1)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    if (knight.transform.localPosition.x < -1416)
                    {
                        mobpos = monsterCreatorL_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorL;
                    }

                    resetmob = new Vector3(-1, 1, 1);
                    LChecker = "left";
                }
                else
                {
                    if (knight.transform.localPosition.x > 1436)
                    {
                        mobpos = monsterCreatorR_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorR;
                    }


                    resetmob = new Vector3(1, 1, 1);
                    LChecker = "right";
                }
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    if (knight.transform.localPosition.x < -1416)
                    {
                        mobpos = monsterCreatorL_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorL;
                    }

                    resetmob = new Vector3(1, 1, 1);
                    LChecker = "right";
                }
                else
                {
                    if (knight.transform.localPosition.x > 1436)
                    {
                        mobpos = monsterCreatorR_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorR;
                    }

                    resetmob = new Vector3(-1, 1, 1);
                    LChecker = "left";
                }
            }

            if (wave[0] != "0")
            {
                // The int overload of Random.Range excludes its upper bound, hence the + 1: a
                // range of "3" to "5" yields 3, 4 or 5.
                mob_num = UnityEngine.Random.Range(int.Parse(wave[0]), int.Parse(wave[1]) + 1);
                string mob_pass = "Prefabs/Mobs/Mob_" + mob_num.ToString().PadLeft(2, '0');

                GameObject _mob = Resources.Load(mob_pass) as GameObject;
                GameObject mob = Instantiate(_mob, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

                // Some ids carry their own behaviour component, e.g. 5, 20, 105 and 120 share
                // MobAct_05, while every id not listed uses MobAct; the id is written to that
                // component.
                if (mob_num == 5 || mob_num == 20 || mob_num == 105 || mob_num == 120)
                {
                    mob.GetComponent<MobAct_05>().mob_id = mob_num;
                }
                else if (mob_num == 8 || mob_num == 23 || mob_num == 108 || mob_num == 123)
                {
                    mob.GetComponent<MobAct_08>().mob_id = mob_num;
                }
                else if (mob_num == 11)
                {
                    mob.GetComponent<MobAct_11>().mob_id = mob_num;
                }
                else if (mob_num == 26)
                {
                    mob.GetComponent<MobAct_26>().mob_id = mob_num;
                }
                else if (mob_num == 13 || mob_num == 28 || mob_num == 113 || mob_num == 128)
                {
                    mob.GetComponent<MobAct_13>().mob_id = mob_num;
                }
                else if (mob_num == 226)
                {
                    mob.GetComponent<MobAct_226>().mob_id = mob_num;
                }
                else
                {
                    mob.GetComponent<MobAct>().mob_id = mob_num;
                }
                mob.transform.parent = GameObject.Find("CharacterPanel").transform;

                mob.transform.FindChild("ind").gameObject.SetActive(true);

                // The indicator is anchored on the side the mob came from: relative offset 0.47
                // for the right and -0.47 for the left.
                if (LChecker == "right")
                {
                    mob.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);
                }
                else
                {
                    mob.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f, 0.267f);
                }


                Vector3 mobpos2 = mob.transform.position;
                if (mob_num == 28 || mob_num == 31)
                {
                    mobpos2.y = GameObject.Find("Knight").transform.position.y + 0.3f; //攻撃モーションの為、敵の位置を変更
                }
                else
                {
                    mobpos2.y = GameObject.Find("Knight").transform.position.y;
                }
                mob.transform.position = mobpos2;

                mob.transform.localScale = resetmob;


                //Sortling Order Setting
                Transform[] AllData = mob.GetComponentsInChildren<Transform>();
                // Each child tagged Moborder has its sorting order raised by 10 per spawned mob,
                // so later mobs draw over earlier ones. In this boss loop mob_cnt is not advanced,
                // so minions share one offset.
                foreach (Transform Obj in AllData)
                {
                    if (Obj.tag == "Moborder")
                    {
                        MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
                        renderer.sortingOrder = renderer.sortingOrder + 10 * mob_cnt;
                    }
                }


                if (!pause)
                {
                    StartCoroutine("MakeMob_boss");
                }
            }
        }
    }

    /// <summary>
    /// Spawns one mob from wave[mob_cnt] 0.8 seconds after starting, then starts itself again by
    /// name until the list is used up. Starting by name is what lets Revival stop the chain with
    /// StopCoroutine("MakeMob"). When the list runs out, mob_cnt resets and wave_num moves on,
    /// becomes 7 for a boss, or final_flag is set.
    /// </summary>
    IEnumerator MakeMob()
    {
        if (mob_cnt < wave.Length)
        {
            yield return new WaitForSeconds(0.8f);

            string LChecker = "left";
            GameObject mobpos;
            Vector3 resetmob;
            if (knight.transform.localScale.x == 1)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    if (knight.transform.localPosition.x < -1416)
                    {
                        mobpos = monsterCreatorL_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorL;
                    }

                    resetmob = new Vector3(-1, 1, 1);
                    LChecker = "left";
                }
                else
                {
                    if (knight.transform.localPosition.x > 1436)
                    {
                        mobpos = monsterCreatorR_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorR;
                    }

                    resetmob = new Vector3(1, 1, 1);
                    LChecker = "right";
                }
            }
            else
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    if (knight.transform.localPosition.x < -1416)
                    {
                        mobpos = monsterCreatorR_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorL;
                    }

                    resetmob = new Vector3(1, 1, 1);
                    LChecker = "right";
                }
                else
                {
                    if (knight.transform.localPosition.x > 1436)
                    {
                        mobpos = monsterCreatorL_Edge;
                    }
                    else
                    {
                        mobpos = monsterCreatorR;
                    }

                    resetmob = new Vector3(-1, 1, 1);
                    LChecker = "left";
                }
            }

            // An entry such as "7" loads "Prefabs/Mobs/Mob_07"; ids of three digits, such as 105,
            // keep their digits as they are.
            mob_num = int.Parse(wave[mob_cnt]);
            string mob_pass = "Prefabs/Mobs/Mob_" + mob_num.ToString().PadLeft(2, '0');

            GameObject _mob = Resources.Load(mob_pass) as GameObject;
            GameObject mob = Instantiate(_mob, mobpos.transform.position, mobpos.transform.rotation) as GameObject;

            if (mob_num == 5 || mob_num == 20 || mob_num == 105 || mob_num == 120)
            {
                mob.GetComponent<MobAct_05>().mob_id = mob_num;
            }
            else if (mob_num == 8 || mob_num == 23 || mob_num == 108 || mob_num == 123)
            {
                mob.GetComponent<MobAct_08>().mob_id = mob_num;
            }
            else if (mob_num == 11)
            {
                mob.GetComponent<MobAct_11>().mob_id = mob_num;
            }
            else if (mob_num == 26)
            {
                mob.GetComponent<MobAct_26>().mob_id = mob_num;
            }
            else if (mob_num == 13 || mob_num == 28 || mob_num == 113 || mob_num == 128)
            {
                mob.GetComponent<MobAct_13>().mob_id = mob_num;
            }
            else if (mob_num == 226)
            {
                mob.GetComponent<MobAct_226>().mob_id = mob_num;
            }
            else
            {
                mob.GetComponent<MobAct>().mob_id = mob_num;
            }

            mob.transform.parent = GameObject.Find("CharacterPanel").transform;

            mob.transform.FindChild("ind").gameObject.SetActive(true);

            if (LChecker == "right")
            {
                mob.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.47f, 0.267f);
            }
            else
            {
                mob.transform.FindChild("ind").GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.47f, 0.267f);
            }


            Vector3 mobpos2 = mob.transform.position;
            if (mob_num == 28 || mob_num == 31)
            {
                mobpos2.y = GameObject.Find("Knight").transform.position.y + 0.3f; //攻撃モーションの為、敵の位置を変更
            }
            else
            {
                mobpos2.y = GameObject.Find("Knight").transform.position.y;
            }
            mob.transform.position = mobpos2;

            mob.transform.localScale = resetmob;

            // The first spawn arms the empty-list check in FixedUpdate.
            if (!mobcheck)
            {
                mobcheck = true;
            }

            mob_cnt++;

            //Sortling Order Setting
            Transform[] AllData = mob.GetComponentsInChildren<Transform>();
            // mob_cnt has already been increased here, so the first mob of a wave gets +10 and the
            // third +30.
            foreach (Transform Obj in AllData)
            {
                if (Obj.tag == "Moborder")
                {
                    MeshRenderer renderer = Obj.GetComponent<MeshRenderer>();
                    renderer.sortingOrder = renderer.sortingOrder + 10 * mob_cnt;
                }
            }

            StartCoroutine("MakeMob");
        }
        else
        {
            mob_cnt = 0;

            // With three waves and a boss, once wave 3 has spawned wave_num becomes 7; with no
            // boss, final_flag is set and wave_num stays 3. The next MakeWave waits until
            // FixedUpdate finds no Mob left.
            if (wave_num < max_wave_num)
            {
                wave_num++;
            }
            else if (wave_num == max_wave_num && t_stage.boss.Length > 0)
            {
                wave_num = 7;
            }
            else
            {
                final_flag = true;
            }
        }
    }

    /// <summary>
    /// Handles held fire: time builds while the button is held and the knight is alive, and a shot
    /// is fired and the timer reset each time it passes 0.25 seconds, about four shots per second
    /// held.
    /// </summary>
    void Update()
    {
        if (fire_pressed && !knight_dead_flug)
        {
            fire_time = fire_time + Time.deltaTime;
            fire_time_tuto = fire_time_tuto + Time.deltaTime;
        }
        else
        {
            fire_time = 0;
            fire_time_tuto = 0;
        }

        // Fire tutorial step 2 completes after 0.8 seconds of holding: the state moves to 3 and
        // Flowchart0_5 runs after a short delay.
        if (PlayerPrefs.GetInt("tuto_fire", 0) == 2 && fire_time_tuto > 0.8f)
        {
            PlayerPrefs.SetInt("tuto_fire", 3);
            StartCoroutine("for_flow0_5");
        }


        // fire_time only restarts after a shot, so a frame longer than 0.25 seconds still produces
        // one shot.
        if (fire_time > 0.25f)
        {
            GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
            fire01.transform.parent = GameObject.Find("CharacterPanel").transform;
            fire_count++;

            AudioSource se = GameObject.Find("SoundBox1").GetComponent<AudioSource>();
            se.clip = fire_sound;
            se.Play();

            fire_time = 0;
        }


    }

    /// <summary>
    /// Runs each physics step while not paused: shows the coin count, turns button requests into
    /// momentum and movement, keeps the knight inside x = ±7.21, checks for a cleared wave or
    /// stage, and applies the knock-back after a hit.
    /// </summary>
    void FixedUpdate()
    {

        if (!pause)
        {

            GameObject.Find("CoinLabel").GetComponent<UILabel>().text = coin.ToString();

            //step0
            if (!attack_flag && !knight_dead_flug)
            {

                // Step 0 updates move_time. When the committed direction is right or left and the
                // request differs, the knight is still moving that way: move_time decays at 2 per
                // second with the Back animation, and at 0 posechecker_before is set to the
                // opposite side. Otherwise it ramps toward 2 while a direction is held and toward
                // 0 when idle.
                if (posechecker_before == "right" && posechecker != posechecker_before)
                {
                    if (move_time > 0.0f)
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Back"))
                        {
                            animator.SetTrigger("Back");
                        }

                        move_time = move_time - Time.deltaTime * 2f;
                    }
                    else
                    {
                        move_time = 0.0f;
                        posechecker_before = "left";
                        if (!attack_flag)
                            animator.SetTrigger("Idle");
                    }



                }
                else if (posechecker_before == "left" && posechecker != posechecker_before)
                {
                    if (move_time > 0.0f)
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Back"))
                        {
                            animator.SetTrigger("Back");
                        }

                        move_time = move_time - Time.deltaTime * 2f;
                    }
                    else
                    {
                        move_time = 0.0f;
                        posechecker_before = "right";
                        if (!attack_flag)
                            animator.SetTrigger("Idle");
                    }
                }
                else
                {

                    if (posechecker == "left" || posechecker == "right")
                    {
                        // At 1.3 per second, full momentum of 2 takes about 1.54 seconds from
                        // rest.
                        if (move_time < 2.0f)
                        {
                            move_time = move_time + Time.deltaTime * 1.3f;
                        }
                        else
                        {
                            move_time = 2.0f;
                        }
                    }
                    else
                    {
                        if (move_time > 0.0f)
                        {
                            move_time = move_time - Time.deltaTime * 1.3f;
                        }
                        else
                        {
                            move_time = 0.0f;
                            if (!attack_flag)
                                animator.SetTrigger("Idle");
                        }

                    }

                    posechecker_before = posechecker;
                }
            }
            else
            {
                // Attacking or being dead kills all momentum, so the knight stops at once rather
                // than sliding.
                move_time = 0.0f;
            }


            // Speed goes from 0 to 1 as move_time goes from 0 to 2.
            animator.SetFloat("Speed", (move_time / 2));

            if (hp > 0)
            {
                //Map Line Out Check
                if (knight.transform.position.x >= 7.22f)
                {
                    // The position is set back just inside the limit, to ±7.21, once it reaches
                    // ±7.22.
                    Vector3 tmp_knight = knight.transform.position;
                    tmp_knight.x = 7.21f;
                    knight.transform.position = tmp_knight;
                }
                else if (knight.transform.position.x <= -7.22f)
                {
                    Vector3 tmp_knight = knight.transform.position;
                    tmp_knight.x = -7.21f;
                    knight.transform.position = tmp_knight;
                }



                //step1
                if (mobcheck)
                {
                    // Step 1: once mobs have spawned and none remain, either the stage ends or the
                    // next wave is set up. mobcheck is cleared so this happens once per wave; on
                    // the GameSuccess path it stays set, and game_success_flag blocks a second
                    // call.
                    if (GameObject.FindGameObjectsWithTag("Mob").Length == 0)
                    {
                        //Final wave check
                        if (final_flag)
                        {
                            if (!game_success_flag)
                            {
                                if (PlayerPrefs.GetInt("tutorial", 0) == 2)
                                {
                                    Tutorial_Success();
                                    mobcheck = false;
                                }
                                else
                                {
                                    GameSuccess();
                                }

                            }


                        }
                        else
                        {
                            MakeWave();
                            mobcheck = false;
                        }
                    }
                }

                //step2
                if (conflict)
                {
                    // Step 2: during a conflict the knight is pushed by speed * 1.2, 0.006 per
                    // step at the default speed, but only while it is inside x = ±4.
                    if (lrchecker == 1)
                    {
                        if (knight.transform.position.x < 4)
                        {
                            knight.transform.position += transform.right * (speed * 1.2f);
                        }
                    }
                    else if (lrchecker == 0)
                    {
                        if (knight.transform.position.x > -4)
                        {
                            knight.transform.position += transform.right * (speed * 1.2f * -1);
                        }
                    }
                }
                else
                {
                    // 몬스터에 부딪혔을 땐 이동 불가
                    if (posechecker_before == "right" && posechecker == "left")
                    {
                        // Without a push, the knight moves speed * move_time per fixed step, in
                        // the committed direction while decelerating or in the requested one
                        // otherwise, and at half that during the Attack animation. With move_time
                        // 2 and speed 0.005 it moves 0.01, or 0.005 while attacking.
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                        {
                            knight.transform.position += transform.right * (speed * move_time);

                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
                            {
                                animator.SetTrigger("Move");
                            }
                        }
                        else
                        {
                            knight.transform.position += transform.right * ((speed * move_time) * 0.5f);
                        }
                    }
                    else if (posechecker_before == "left" && posechecker == "right")
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                        {
                            knight.transform.position += transform.right * (speed * (move_time * -1));
                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
                            {
                                animator.SetTrigger("Move");
                            }
                        }
                        else
                        {
                            knight.transform.position += transform.right * ((speed * (move_time * -1)) * 0.5f);
                        }
                    }
                    else if (posechecker != posechecker_before)
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                        {
                            if (posechecker_before == "right")
                            {
                                knight.transform.position += transform.right * (speed * move_time);
                            }
                            else if (posechecker_before == "left")
                            {
                                knight.transform.position += transform.right * (speed * (move_time * -1));
                            }
                        }
                        else
                        {
                            if (posechecker_before == "right")
                            {
                                knight.transform.position += transform.right * ((speed * move_time) * 0.5f);
                            }
                            else if (posechecker_before == "left")
                            {
                                knight.transform.position += transform.right * ((speed * (move_time * -1)) * 0.5f);
                            }
                        }
                    }
                    else if (posechecker == "left")
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                        {
                            knight.transform.position += transform.right * (speed * (move_time * -1));

                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
                            {
                                animator.SetTrigger("Move");
                            }
                        }
                        else
                        {
                            knight.transform.position += transform.right * ((speed * (move_time * -1)) * 0.5f);
                        }
                    }
                    else if (posechecker == "right")
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                        {
                            knight.transform.position += transform.right * (speed * move_time);
                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
                            {
                                animator.SetTrigger("Move");
                            }

                        }
                        else
                        {
                            knight.transform.position += transform.right * ((speed * move_time) * 0.5f);
                        }
                    }
                }
            }
        }

    }

    void SuccessAct()
    {




    }

    /// <summary>
    /// Starts held fire. At tuto_fire 1 the press is ignored so only the tap in fireAttack counts;
    /// at 2 the hint is hidden and holding counts toward Update's 0.8 second tutorial check.
    /// </summary>
    public void fireAttack_Pressed()
    {
        if (PlayerPrefs.GetInt("tuto_fire", 0) == 1)
        {
            return;
        }
        else if (PlayerPrefs.GetInt("tuto_fire", 0) == 2)
        {
            GameObject.Find("Fire_btn").transform.FindChild("tuto_fire").gameObject.SetActive(false);
        }


        if (!go_boss_flug)
        {
            fire_pressed = true;

        }
    }

    /// <summary>
    /// Ends held fire and resets the shot count; ignored while heading to the boss, which is why
    /// Go_Boss_Stage clears fire_pressed itself.
    /// </summary>
    public void fireAttack_Release()
    {
        if (!go_boss_flug)
        {
            fire_pressed = false;
            fire_count = 0;

        }
    }

    /// <summary>
    /// Each for_flow0_N coroutine blocks input and runs the "Start" block of Flowchart0_N; these
    /// are started by the tutorial taps and the held-fire check.
    /// </summary>
    IEnumerator for_flow0_4()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_4").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    IEnumerator for_flow0_5()
    {
        yield return new WaitForSeconds(0.1f);
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_5").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    /// <summary>
    /// Fires one shot 0.3 seconds after starting, unless the knight is heading to the boss.
    /// </summary>
    IEnumerator fireAttack_once()
    {

        if (!go_boss_flug)
        {
            yield return new WaitForSeconds(0.3f);

            GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
            fire01.transform.parent = GameObject.Find("CharacterPanel").transform;
            fire_count = 1;

        }
    }

    /// <summary>
    /// Tap fire: one shot with sound, then a 0.3 second cooldown through fire_click_flag. At
    /// tuto_fire 1 the tap advances the tutorial to 2 and still fires; at 2 taps are ignored so the
    /// player has to hold.
    /// </summary>
    public void fireAttack()//　発射キック Knight#009
    {
        if (PlayerPrefs.GetInt("tuto_fire", 0) == 1)
        {
            PlayerPrefs.SetInt("tuto_fire", 2);
            GameObject.Find("Fire_btn").transform.FindChild("tuto_fire").gameObject.SetActive(false);
            StartCoroutine("for_flow0_4");
        }
        else if (PlayerPrefs.GetInt("tuto_fire", 0) == 2)
        {
            return;
        }

        if (!go_boss_flug && !knight_dead_flug && fire_click_flag == true)
        {
            GameObject fire01 = Instantiate(fire, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
            fire01.transform.parent = GameObject.Find("CharacterPanel").transform;

            AudioSource se = GameObject.Find("SoundBox1").GetComponent<AudioSource>();
            se.clip = fire_sound;
            se.Play();

            fire_click_flag = false;
            StartCoroutine("Fire_flag_chage");
        }
    }

    private IEnumerator Fire_flag_chage()
    {
        yield return new WaitForSeconds(0.3f);
        fire_click_flag = true;
    }


    IEnumerator for_flow0_1()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_1").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }
    IEnumerator for_flow0_2()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_2").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }
    IEnumerator for_flow0_3()
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart0_3").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }

    /// <summary>
    /// Sword button. Tutorial steps 1, 2 and 3 each advance by one, hide the hint, lock the button
    /// and run the next flowchart, and the tap still attacks. Then, if no attack is running, a
    /// charged ball ("SkillGauge_3") is spent on Skill1, highest ball first; failing that a full
    /// bar is spent; otherwise a plain Attack starts unless Attack or Skill1 is already playing.
    /// </summary>
    public void swordAttack()//　攻撃キック Knight#009
    {
        if (PlayerPrefs.GetInt("tuto_attack", 0) == 1)
        {
            PlayerPrefs.SetInt("tuto_attack", 2);
            GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(false);
            GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = false;

            StartCoroutine("for_flow0_1");
        }
        else if (PlayerPrefs.GetInt("tuto_attack", 0) == 2)
        {
            PlayerPrefs.SetInt("tuto_attack", 3);
            GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(false);
            GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = false;
            StartCoroutine("for_flow0_2");
        }
        else if (PlayerPrefs.GetInt("tuto_attack", 0) == 3)
        {
            PlayerPrefs.SetInt("tuto_attack", 4);
            GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(false);
            GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = false;
            StartCoroutine("for_flow0_3");
        }



        if (!go_boss_flug && !knight_dead_flug)
        {
            if (!attack_flag)
            {
                AudioSource se = GameObject.Find("SoundBox2").GetComponent<AudioSource>();
                se.clip = sword_sound;
                se.Play();

                // With two balls, a full bar, ball 1 charged and ball 2 spent: ball 2 fails the
                // check, ball 1 is spent to "SkillGauge_4", and Gauge_check then recharges ball 1
                // from the full bar and empties the bar.
                if (Gauge_cnt >= 5 && GameObject.Find("Gball_5/Power").GetComponent<UISprite>().spriteName == "SkillGauge_3")
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gball_5/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";

                    Gauge_check();
                }
                else if (Gauge_cnt >= 4 && GameObject.Find("Gball_4/Power").GetComponent<UISprite>().spriteName == "SkillGauge_3")
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gball_4/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
                    Gauge_check();
                }
                else if (Gauge_cnt >= 3 && GameObject.Find("Gball_3/Power").GetComponent<UISprite>().spriteName == "SkillGauge_3")
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gball_3/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
                    Gauge_check();
                }
                else if (Gauge_cnt >= 2 && GameObject.Find("Gball_2/Power").GetComponent<UISprite>().spriteName == "SkillGauge_3")
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gball_2/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
                    Gauge_check();
                }
                else if (Gauge_cnt >= 1 && GameObject.Find("Gball_1/Power").GetComponent<UISprite>().spriteName == "SkillGauge_3")
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gball_1/Power").GetComponent<UISprite>().spriteName = "SkillGauge_4";
                    Gauge_check();
                }
                else if (GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount >= 1f)
                {
                    attack_flag = true;
                    animator.SetTrigger("Skill1");
                    GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount = 0;
                    Gauge_check();
                }
                else
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Skill1"))
                        {
                            attack_flag = true;
                            animator.SetTrigger("Attack");
                        }
                    }


                }
            }
        }
    }

    /// <summary>
    /// Applies a hit. mob_hp is the damage in hearts, and defence removes stat_d / 18000 of each
    /// heart: with 1800 defence and mob_hp 1, hp drops by 1 - 0.1 = 0.9; with 10 in "def_plus",
    /// defence becomes 1800 + ceil(180) = 1980. Only the listed mob_hp values deal damage, and
    /// super mode skips damage and the red flash.
    /// </summary>
    public void KnightConflict(float mob_hp)
    {
        conflict = true;

        StartCoroutine("ConflictSet");

        // Momentum is cleared so the knight does not keep walking into the mob that hit it.
        move_time = 0;

        if (!supermode)
        {
            int stat_point_d = PlayerPrefs.GetInt("point_d", 0) + PlayerPrefs.GetInt("point_d_plus_head", 0) + PlayerPrefs.GetInt("point_d_plus_body", 0) + PlayerPrefs.GetInt("point_d_plus_sword", 0) + PlayerPrefs.GetInt("point_d_plus_shild", 0);

            if (PlayerPrefs.GetInt("def_plus", 0) > 0)
            {
                stat_point_d = stat_point_d + Mathf.CeilToInt(stat_point_d * (PlayerPrefs.GetInt("def_plus", 0) * 0.01f));
            }

            if (mob_hp == 0.5f)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) * 0.5f)));
            }
            else if (mob_hp == 1)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) )));
            }
            else if (mob_hp == 1.5f)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) * 1.5f)));
            }
            else if (mob_hp == 2)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) * 2.0f)));
            }
            else if (mob_hp == 2.3f)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) * 2.3f)));
            }
            else if (mob_hp == 2.5f)
            {
                hp = hp - ((mob_hp - ((stat_point_d / 18000f) * 2.5f)));
            }

            Knight_change_hit();
        }

        // Redraws each heart above the current hp as 1 - ((i + 1) - hp): at hp 1.6, heart 2 shows
        // 0.6 and heart 3 gets a value below zero. A fill between 0 and 0.2, such as 0.1 at hp
        // 2.1, is raised to 0.2 so a sliver stays visible.
        for (int i = 0; i < hp_cnt; i++)
        {
            string obj_name = "Heart" + (i + 1) + "/Heart_fill";
            if (i + 1 > hp)
            {
                float myFill = 1 - ((i + 1) - hp);
                if (myFill > 0 && myFill < 0.2f)
                {
                    myFill = 0.2f;
                }
                GameObject.Find("Hearts").transform.FindChild(obj_name).GetComponent<UISprite>().fillAmount = myFill;
            }
        }

        // At zero hp the knight stops colliding. If the stage is not already cleared, the death
        // animation plays at one tenth speed, the pause button is locked, and two coroutines count
        // real time to end the slow motion and show the loss.
        if (hp <= 0)
        {
            // Knight Completely Stoped!!
            GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = false;
            if (!game_success_flag)
            {
                knight_dead_flug = true;

                animator.SetTrigger("Dead");

                Time.timeScale = 0.1f;

                GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;//Pause

                StartCoroutine("wait2sec");
                StartCoroutine("ShowGameOver");
            }
        }
    }

    /// <summary>
    /// Uses realtimeSinceStartup because WaitForSeconds follows the 0.1 time scale and would take
    /// 20 real seconds; restores normal time and the pause button after 2 real seconds.
    /// </summary>
    IEnumerator wait2sec () {
        float start = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup < start + 2) {
            yield return null;
        }
        Time.timeScale = 1.0f;

        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = true;//Pause
    }

    /// <summary>
    /// Toggles the damage immunity that KnightConflict checks and updates the button label to
    /// match.
    /// </summary>
    public void SuperMode_Click()
    {
        if (supermode == false)
        {
            supermode = true;
            GameObject.Find("SuperMode_btn").transform.FindChild("Label").GetComponent<UILabel>().text = "S Mode(on)";
        }
        else
        {
            supermode = false;
            GameObject.Find("SuperMode_btn").transform.FindChild("Label").GetComponent<UILabel>().text = "S Mode(off)";
        }

    }


    private IEnumerable Time_reset()
    {
        yield return new WaitForSeconds(0.01f);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// After 3 real seconds, independent of the slowed time scale, shows the Lose panel on a white
    /// backdrop and silences the BGM.
    /// </summary>
    private IEnumerator ShowGameOver()
    {

        float start = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup < start + 3){
            yield return null;
        }

        GameObject.Find("UIRoot2").transform.Find("WhitePanel").gameObject.SetActive(true);
        GameObject.Find("UIRoot2").transform.Find("Lose").gameObject.SetActive(true);

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = false;
    }

    /// <summary>
    /// Shows the game-over panel with the stage's gold; the revival button stays usable only if no
    /// revival was used yet and an ad is ready.
    /// </summary>
    public void GameFail_motion()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("UIRoot2").transform.FindChild("GameOver").gameObject.SetActive(true);

        if (resume_flug || !Advertisement.IsReady())
        {
            GameObject.Find("GameOver/Revival").GetComponent<UIButton>().enabled = false;
            GameObject.Find("GameOver/Revival").GetComponent<UISprite>().spriteName = "Button_AdOff";
        }

        GameObject.Find("CoinResult").GetComponent<UILabel>().text = "x " + string.Format("{0:#,###}", coin);
    }


    /// <summary>
    /// Pauses the game: any visible Lose or Clear panel is moved off to y = 1000, the time scale is
    /// set to 0, pause is set and the pause panel shows the current mute state.
    /// </summary>
    public void ShowPausePanel()
    {
        if (GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").gameObject.activeSelf)
        {
            Vector3 panel_pos = GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition;
            panel_pos.y = 1000;
            GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition = panel_pos;
        }
        if (GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").gameObject.activeSelf)
        {
            Vector3 panel_pos = GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition;
            panel_pos.y = 1000;
            GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition = panel_pos;
        }


        Time.timeScale = 0;

        pause = true;

        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);

        GameObject.Find("UIRoot2").transform.Find("PausePanel").gameObject.SetActive(true);

        if (PlayerPrefs.GetInt("set_mute", 0) == 1)
        {
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOff";
        }
        else
        {
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOn";
        }
    }

    /// <summary>
    /// Undoes ShowPausePanel: time resumes, the request resets to idle so a button held during the
    /// pause does not stick, the "root" children hidden by OnApplicationPause are shown again, and
    /// visible Lose or Clear panels return to y 103.7 and 136.9.
    /// </summary>
    public void Resume_click()
    {

        Time.timeScale = 1;
        posechecker = "idle";
        pause = false;
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);

        //コールバック対策
        if (GameObject.Find("Lose") != null)
        {
            GameObject.Find("Lose").transform.Find("root").gameObject.SetActive(true);
        }
        if (GameObject.Find("Clear") != null)
        {
            GameObject.Find("Clear").transform.Find("root").gameObject.SetActive(true);
        }

        if (GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").gameObject.activeSelf)
        {
            Vector3 panel_pos = GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition;
            panel_pos.y = 103.7f;
            GameObject.Find("UIRoot2/Lose").gameObject.transform.localPosition = panel_pos;
        }
        if (GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").gameObject.activeSelf)
        {
            Vector3 panel_pos = GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition;
            panel_pos.y = 136.9f;
            GameObject.Find("UIRoot2/Clear").gameObject.transform.localPosition = panel_pos;
        }

        GameObject.Find("UIRoot2").transform.Find("PausePanel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the knock-back window 0.05 seconds after a hit.
    /// </summary>
    private IEnumerator ConflictSet()
    {
        yield return new WaitForSeconds(0.05f);
        conflict = false;
    }

    /// <summary>
    /// GoLobby writes 0 to "LobbyFlug" and GoLobby_nomal writes 1; both then load the same
    /// "Loading_Lobby" scene.
    /// </summary>
    public void GoLobby()
    {
        PlayerPrefs.SetInt("LobbyFlug", 0);

        Application.LoadLevel("Loading_Lobby");
    }

    //AD用 リザルトページを経由
    public void GoLobby_nomal()
    {
        PlayerPrefs.SetInt("LobbyFlug", 1);

        Application.LoadLevel("Loading_Lobby");
    }

    /// <summary>
    /// Revives only after the rewarded ad reports Finished: resume_flug uses up the one revival,
    /// the game-over and block panels close, and Revival resets the stage.
    /// </summary>
    public void Revival_click()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result.ToString() == "Finished")
                    {
                        resume_flug = true;
                        GameObject.Find("UIRoot2").transform.Find("GameOver").gameObject.SetActive(false);
                        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
                        Revival();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Brings the knight back at x = 0 with 2 hp, removes every mob and restarts the BGM. Stopping
    /// MakeMob and resetting mob_cnt makes the interrupted wave spawn again from its first mob; a
    /// boss wave respawns the boss through boss_start2 instead.
    /// </summary>
    public void Revival()
    {
        Time.timeScale = 1;

        //나이트 초기 위치로
        Vector3 initial_knightpos = knight.transform.localPosition;
        initial_knightpos.x = 0f;
        knight.transform.localPosition = initial_knightpos;

        PlayBuffParticle();

        posechecker = "idle";

        pause = false;

        knight_dead_flug = false;

        mobcheck = false;

        // wave_num may already point at the next wave, since MakeMob advances it when spawning
        // ends; real_wave_num holds the wave that was being fought.
        wave_num = real_wave_num;

        StopCoroutine("MakeMob");
        mob_cnt = 0;

        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().enabled = true;
        GameObject.Find("UIRoot2/Camera").GetComponent<AudioSource>().Play();

        GameObject.FindGameObjectWithTag("Knight").GetComponent<BoxCollider2D>().enabled = true;

        animator.SetTrigger("Revival");

        //モブ消滅
        GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
        for (int i = 0; i < mobs.Length; i++)
        {
            Destroy(mobs[i]);
        }

        // Only hearts 1 and 2 are refilled to match the hp of 2; any further hearts keep their
        // current fill.
        hp = 2;
        GameObject.Find("Heart1").transform.FindChild("Heart_fill").GetComponent<UISprite>().fillAmount = 1;
        GameObject.Find("Heart2").transform.FindChild("Heart_fill").GetComponent<UISprite>().fillAmount = 1;

        //ボス状態復帰は中途
        if (wave_num == 7)
        {
            boss_start2();
        }
        else
        {
            MakeWave();
        }

    }


    /// <summary>
    /// Unity calls this with true when the application goes to the background. On the return, the
    /// Lose and Clear "root" children are hidden and the pause menu opens; Resume_click shows them
    /// again.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            bPaused = true;
        }
        else
        {
            if (bPaused)
            {
                // コールバック対策
                if (GameObject.Find("Lose") != null)
                {
                    GameObject.Find("Lose").transform.Find("root").gameObject.SetActive(false);
                }
                if (GameObject.Find("Clear") != null)
                {
                    GameObject.Find("Clear").transform.Find("root").gameObject.SetActive(false);
                }

                bPaused = false;

                ShowPausePanel();
            }
        }
    }



    /// <summary>
    /// Applies the materials of equipped items. It walks the item table from id 1 until the lookup
    /// fails, and for each id found in eitems sets the material on every object tagged for that
    /// slot; body items also go on the knight's own renderer. The table is reloaded on every call.
    /// </summary>
    public void Knight_change()
    {
        ItemsDataList itemsDataList = new ItemsDataList("Data/items");
        itemsDataList.Load();

        ItemsData items;
        for (int i = 1; itemsDataList.GetItemsData(i, out items); i++)
        {
            foreach (string eitem in eitems)
            {
                string item_id = eitem.Replace("#", string.Empty);

                if (i.ToString() == item_id)
                {

                    if (items.type == "head")
                    {
                        GameObject[] head_s = GameObject.FindGameObjectsWithTag("Head");
                        foreach (GameObject gO in head_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + items.material) as Material;
                        }
                    }
                    else if (items.type == "body")
                    {
                        GameObject[] body_s = GameObject.FindGameObjectsWithTag("Body");
                        foreach (GameObject gO in body_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + items.material) as Material;
                        }
                        GameObject.FindGameObjectWithTag("Knight").GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + items.material) as Material;

                    }
                    else if (items.type == "shild")
                    {
                        GameObject[] shild_s = GameObject.FindGameObjectsWithTag("Shild");
                        foreach (GameObject gO in shild_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + items.material) as Material;
                        }
                    }
                    else if (items.type == "sword")
                    {
                        GameObject[] sword_s = GameObject.FindGameObjectsWithTag("Sword");
                        foreach (GameObject gO in sword_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + items.material) as Material;
                        }
                    }
                    break;
                }
            }
        }
    }





    public void Sword_hit()
    {
        AudioSource se = GameObject.Find("SoundBox3").GetComponent<AudioSource>();
        se.clip = sword_hit_sound;
        se.Play();
    }

    /// <summary>
    /// Same walk as Knight_change, but with materials from the "red/" folder, giving a hit flash;
    /// knight_back restores the normal materials 0.2 seconds later.
    /// </summary>
    public void Knight_change_hit()
    {
        ItemsDataList itemsDataList = new ItemsDataList("Data/items");
        itemsDataList.Load();

        ItemsData items;
        for (int i = 1; itemsDataList.GetItemsData(i, out items); i++)
        {
            foreach (string eitem in eitems)
            {
                string item_id = eitem.Replace("#", string.Empty);

                if (i.ToString() == item_id)
                {

                    if (items.type == "head")
                    {
                        GameObject[] head_s = GameObject.FindGameObjectsWithTag("Head");
                        foreach (GameObject gO in head_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/" + items.material) as Material;
                        }
                    }
                    else if (items.type == "body")
                    {
                        GameObject[] body_s = GameObject.FindGameObjectsWithTag("Body");
                        foreach (GameObject gO in body_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/" + items.material) as Material;
                        }
                        GameObject.FindGameObjectWithTag("Knight").GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/" + items.material) as Material;
                    }
                    else if (items.type == "shild")
                    {
                        GameObject[] shild_s = GameObject.FindGameObjectsWithTag("Shild");
                        foreach (GameObject gO in shild_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/" + items.material) as Material;
                        }
                    }
                    else if (items.type == "sword")
                    {
                        GameObject[] sword_s = GameObject.FindGameObjectsWithTag("Sword");
                        foreach (GameObject gO in sword_s)
                        {
                            gO.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/red/" + items.material) as Material;
                        }
                    }
                    break;
                }
            }
        }


        // Knight is restore!
        StartCoroutine("knight_back");
    }

    IEnumerator knight_back()
    {
        yield return new WaitForSeconds(0.2f);
        Knight_change();
    }


    /// <summary>
    /// Turns a full bar into a charged ball: if the bar is full, the first spent ball
    /// ("SkillGauge_4"), lowest index first, becomes charged and the bar empties. With no spent
    /// ball the bar stays full and is used later by swordAttack.
    /// </summary>
    public void Gauge_check()
    {

        if (GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount >= 1.0f)
        {
            for (int i = 0; i < Gauge_cnt; i++)
            {
                string obj_name = "Gball_" + (i + 1) + "/Power";
                if (GameObject.Find("SkillGauge").transform.FindChild(obj_name).GetComponent<UISprite>().spriteName == "SkillGauge_4")
                {
                    GameObject.Find("SkillGauge").transform.FindChild(obj_name).GetComponent<UISprite>().spriteName = "SkillGauge_3";
                    GameObject.Find("Gauge").GetComponent<UISprite>().fillAmount = 0;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Boss defeated: mobs are removed, loose coins and items are collected 0.3 seconds later, and
    /// GameSuccess runs 1 second after that.
    /// </summary>
    public void Boss_Dead()
    {
        GameObject[] mobs = GameObject.FindGameObjectsWithTag("Mob");
        foreach (GameObject mob in mobs)
        {
            if (mob.GetComponent<MobAct>())
            {
                mob.GetComponent<MobAct>().bossClear_destory();
            }
        }

        StartCoroutine("PlayFlow_act");

    }

    IEnumerator PlayFlow_act()
    {
        yield return new WaitForSeconds(0.3f);

        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject _coin in coins)
        {
            if (_coin.GetComponent<CoinAct>() != null)
            {
                _coin.GetComponent<CoinAct>().Pick_clear();
            }
            else if (_coin.GetComponent<ItemAct>() != null)
            {
                _coin.GetComponent<ItemAct>().Pick_clear();
            }
        }

        StartCoroutine("GameSuccessAct");
    }

    IEnumerator GameSuccessAct()
    {
        yield return new WaitForSeconds(1);
        GameSuccess();
    }

    /// <summary>
    /// Each Tuto_Attack step shows the attack hint, leaves only the attack button active and
    /// records the step (1, 2 or 3) that swordAttack then advances.
    /// </summary>
    public void Tuto_Attack()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(true);
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;

        PlayerPrefs.SetInt("tuto_attack", 1);

    }
    public void Tuto_Attack2()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(true);
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;

        PlayerPrefs.SetInt("tuto_attack", 2);
    }
    public void Tuto_Attack3()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Attack_btn").transform.FindChild("tuto_attack").gameObject.SetActive(true);
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;

        PlayerPrefs.SetInt("tuto_attack", 3);
    }

    /// <summary>
    /// Shows the gauge hint and unblocks input; Tuto_Gauge_off hides the hint and blocks input
    /// again.
    /// </summary>
    public void Tuto_Gauge()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Gauge").transform.FindChild("tuto_gauge").gameObject.SetActive(true);
    }

    public void Tuto_Gauge_off()
    {
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("Gauge").transform.FindChild("tuto_gauge").gameObject.SetActive(false);
    }

    /// <summary>
    /// Fire tutorial steps leave only the fire button active: step 1 waits for a tap in fireAttack,
    /// step 2 for a hold checked in Update.
    /// </summary>
    public void Tuto_Fire()
    {
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Fire_btn").transform.FindChild("tuto_fire").gameObject.SetActive(true);
        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;

        PlayerPrefs.SetInt("tuto_fire", 1);
    }

    public void Tuto_Fire2()
    {
        GameObject.Find("Fire_btn").GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("Fire_btn").transform.FindChild("tuto_fire").gameObject.SetActive(true);
        GameObject.Find("LeftBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("RightBtn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Attack_btn").GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("Pause/Container").GetComponent<BoxCollider>().enabled = false;

        PlayerPrefs.SetInt("tuto_fire", 2);

    }

    /// <summary>
    /// Spawns the buff effect at the knight's position, parented to CharacterPanel; Revival uses it
    /// when the knight returns.
    /// </summary>
    public void PlayBuffParticle()
    {
        GameObject prefab = Resources.Load("Prefabs/R_buff") as GameObject;
        GameObject clone = Instantiate(prefab, knight.transform.position, knight.transform.rotation) as GameObject;
        clone.transform.parent = GameObject.Find("CharacterPanel").transform;
    }

}
