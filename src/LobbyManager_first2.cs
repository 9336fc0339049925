/*
 * Runs the lobby and dungeon map screen. On start it reads saved progress and equipment from
 * PlayerPrefs, sets each stage button's enabled state and cleared sprite, and dresses the knight.
 * It then either plays an unlock effect or scrolls the NGUI grid to the knight's dungeon, and
 * timed coroutines (started by method name) idle the knight, walk the seller in and launch a
 * Fungus flowchart. The public click and Tutorial methods open and close the shop, knight, setting
 * and free-gold panels by toggling scene objects found by name, and FixedUpdate paces the knight
 * and re-checks the free-gold highlight each minute. The before_center field, shared by the
 * centering callback and most panel methods, records the grid item last centered so its stage
 * widgets can be hidden and restored. The free-gold flow shares ads_count and SaveAdsTime in
 * PlayerPrefs with OnEnable and the midnight check in FixedUpdate, which both set the count back
 * to 5 once a new day has begun.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;



public class LobbyManager_first2 : MonoBehaviour {

    public GameObject knight;
    public GameObject seller;
    public GameObject shop;
    [HideInInspector]
    public string p_item;
    [HideInInspector]
    public GameObject p_obj;

    /// <summary>
    /// Saved item id lists split on '|'; the equipped list (eitems) wraps each id in '#', e.g.
    /// "#1#|#17#|#33#|#49#", and is re-read by Knight_change.
    /// </summary>
    string[] pitems;
    string[] eitems;

    public AudioClip stage_sound;

    /// <summary>
    /// Animators found among the knight's and seller's children; looked up in Start and again in
    /// Button_motion.
    /// </summary>
    Animator animator;
    Animator seller_animator;

    float move_time;
    /// <summary>
    /// Gates the knight pacing and the onCenter hookup in FixedUpdate; set true by both Start and
    /// Button_motion.
    /// </summary>
    bool title_setup;

    /// <summary>
    /// Grid item last centered. knowWhatIsCentered compares against it to react only to changes,
    /// and the panel methods use it to hide or restore that item's "Stage" and "StageNamePanel"
    /// children.
    /// </summary>
    public GameObject before_center;

    /// <summary>
    /// Dungeon entry that holds the current stage button: the button's parent's parent, set in
    /// Start and used by GoDungeon and DungeonSet2.
    /// </summary>
    GameObject knight_position;

    bool fairy_flug;

    /// <summary>
    /// Daily refill of the rewarded-ad allowance. SaveAdsTime is written with
    /// DateTime.Now.ToString() in AdsClick and parsed back here in that same default format.
    /// </summary>
    void OnEnable()
    {
        string SaveTime = PlayerPrefs.GetString("SaveAdsTime", System.DateTime.Now.ToString());
        System.DateTime SaveAdsTime = System.DateTime.Parse(SaveTime);
        // Today is midnight of the current day, so the gap is positive only when the last reward
        // was saved on an earlier day. For example, a save at 23:00 yesterday gives +1 hour and
        // resets ads_count, a save at 09:00 today gives a negative gap, and a missing key defaults
        // to Now and never resets.
        System.TimeSpan TimeGap = System.DateTime.Today - SaveAdsTime;

        if (TimeGap.TotalSeconds > 0)
        {
            PlayerPrefs.SetInt("ads_count", 5);
        }
    }





    void Start () {
        // Restores normal time flow in case the scene was entered with the game paused.
        Time.timeScale = 1;

        string p_item_str = PlayerPrefs.GetString("pitems", "1|17|33|49");
        // Default equipment: ids 1, 17, 33 and 49, each wrapped in '#'; Knight_change strips the
        // '#' before matching ids.
        string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");

        pitems = p_item_str.Split('|');
        eitems = e_item_str.Split('|');

        animator = knight.transform.GetComponentInChildren<Animator>();
        seller_animator = seller.transform.GetComponentInChildren<Animator>();

        title_setup = true;

        // Current stage number used for the map. Here it is fixed at 12, so the object named "12"
        // gets its "point" marker, and its grandparent becomes knight_position.
        int set_count = 12;//test
        GameObject.Find(set_count.ToString()).transform.FindChild("point").gameObject.SetActive(true);
        knight_position = GameObject.Find(set_count.ToString()).transform.parent.transform.parent.gameObject;  
        

        // Every stage_btn object must have a plain integer name, or int.Parse throws. Buttons up
        // to set_count are enabled and later ones disabled; those strictly below it also get a
        // cleared sprite, except when set_count is 11. For example, with set_count 12, button 11
        // gets MapStageClear_1, button 12 is enabled but keeps its sprite, and 13 and above are
        // disabled.
        GameObject[] stage_btns = GameObject.FindGameObjectsWithTag("stage_btn");
        foreach (GameObject obj in stage_btns)
        {
            if (int.Parse(obj.name) <= set_count)
            {
                obj.GetComponent<UIButton>().isEnabled = true;
                if (int.Parse(obj.name) < set_count && set_count != 11)
                {
                    // Multiples of 5 get a special cleared look: 15, 35, 55, 75 and 95 use
                    // MapStageClear_3, any other multiple of 5 (such as 10) uses MapStageClear_2,
                    // and all remaining stages use MapStageClear_1.
                    if (int.Parse(obj.name) % 5 == 0)
                    {
                        if (obj.name == "15" || obj.name == "35" || obj.name == "55" || obj.name == "75" || obj.name == "95")
                        {
                            obj.GetComponent<UISprite>().spriteName = "MapStageClear_3";
                            obj.GetComponent<UIButton>().normalSprite = "MapStageClear_3";
                            obj.GetComponent<UIButton>().pressedSprite = "MapStageClear_3_1";
                        }
                        else
                        {
                            obj.GetComponent<UISprite>().spriteName = "MapStageClear_2";
                            obj.GetComponent<UIButton>().normalSprite = "MapStageClear_2";
                            obj.GetComponent<UIButton>().pressedSprite = "MapStageClear_2_1";
                        }
                    }
                    else
                    {
                        obj.GetComponent<UISprite>().spriteName = "MapStageClear_1";
                        obj.GetComponent<UIButton>().normalSprite = "MapStageClear_1";
                        obj.GetComponent<UIButton>().pressedSprite = "MapStageClear_1_1";
                    }
                }
            }
            else
            {
                obj.GetComponent<UIButton>().isEnabled = false;
            }
        }

        // Applies the saved equipment materials to the knight before anything is shown.
        Knight_change();

        // When lock_clear is 1, LockEffAct plays the unlock effect and sets before_center itself
        // (only for the stage ids it handles). Otherwise before_center starts at House, and
        // DungeonSet runs only in the Lobby and Lobby2 scenes with LobbyFlug not 1.
        if (PlayerPrefs.GetInt("lock_clear", 0) == 1)
        {
            StartCoroutine("LockEffAct");
        }
        else
        {
            before_center = GameObject.Find("House");

            // Of these two scenes, DungeonSet's first branch (Dungeon12 to Dungeon20) applies only
            // to Lobby2, while Lobby takes its else branch (Dungeon02 to Dungeon10).
            if (Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby2")
            {
                if (PlayerPrefs.GetInt("LobbyFlug", 0) != 1)
                {
                    DungeonSet();
                }
            }
        }

        // Both coroutines start on every Start. They are started by name string, so renaming
        // ForIdle or ForShop stops them from running without any compile error.
        StartCoroutine("ForIdle");
        StartCoroutine("ForShop");
    }

    /// <summary>
    /// Switches the knight to its Idle animation 0.2 seconds after Start.
    /// </summary>
    IEnumerator ForIdle()
    {
        yield return new WaitForSeconds(0.2f);
        animator.SetTrigger("Idle");
    }

    /// <summary>
    /// One second after Start, centers the grid on House and walks the seller in with the shop
    /// tween, then starts ShopFlowStart for a further one-second delay.
    /// </summary>
    IEnumerator ForShop()
    {
        yield return new WaitForSeconds(1f);
        GoShop();
        StartCoroutine("ShopFlowStart");
    }

    /// <summary>
    /// About two seconds after Start, shows the WhitePanel overlay and runs the "Start" block of
    /// Flowchart1. Tutorial_Levelup hides that panel again.
    /// </summary>
    IEnumerator ShopFlowStart()
    {
        yield return new WaitForSeconds(1f);
        GameObject.Find("UIRoot").transform.FindChild("WhitePanel").gameObject.SetActive(true);
        GameObject.Find("FlowObj").transform.FindChild("Flowchart1").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }










    /// <summary>
    /// Re-enables the knight panel's Exit button and shows its hint; State_click disables that
    /// collider when the panel opens.
    /// </summary>
    public void Tutorial_Levelup_end()
    {
        GameObject.Find("KnightPanel/Exit").transform.GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("KnightPanel/Exit").transform.FindChild("tuto").gameObject.SetActive(true);
    }

    public void Tutorial_Go12()
    {
        StartCoroutine("Go12");
    }

    /// <summary>
    /// After half a second, scrolls to the knight's dungeon, shows the Dungeon01 hint, and turns
    /// off the UIScrollView component so the player cannot drag the map away.
    /// </summary>
    IEnumerator Go12()
    {
        yield return new WaitForSeconds(0.5f);

        GoDungeon();

        GameObject.Find("Dungeon01").transform.FindChild("tuto").gameObject.SetActive(true);

        GameObject.Find("ScrollView").transform.GetComponent<UIScrollView>().enabled = false;
    }

    /// <summary>
    /// Hides the WhitePanel shown by ShopFlowStart and makes the GoKnight button clickable, with
    /// its hint visible. State_click hides that hint again.
    /// </summary>
    public void Tutorial_Levelup()
    {
        GameObject.Find("UIRoot").transform.FindChild("WhitePanel").gameObject.SetActive(false);

        GameObject.Find("GoKnight").transform.GetComponent<BoxCollider>().enabled = true;
        GameObject.Find("GoKnight").transform.FindChild("tuto").gameObject.SetActive(true);
    }



    public void Fairy_coin_panel()
    {

    }

    public void Fairy_coin_click()
    {

    }

    /// <summary>
    /// Scrolls to the knight's dungeon 0.2 seconds after being started.
    /// </summary>
    IEnumerator ForGoDungeon()
    {
        yield return new WaitForSeconds(0.2f);
        GoDungeon();
    }





    /// <summary>
    /// Hides the "Panel" child (which holds the Lock/Lock2 effect used by LockEffAct) of every
    /// dungeon whose first stage id has been reached, where dungeon NN starts at NN*10+1. For
    /// example, c_stage_id 45 unlocks Dungeon02, 03 and 04 (21, 31, 41) but leaves Dungeon05 (51)
    /// locked. Each named dungeon must exist in the scene, or Find returns null and the call
    /// throws.
    /// </summary>
    void DungeonSet()
    {
        if (Application.loadedLevelName == "Lobby_title2" || Application.loadedLevelName == "Lobby2")
        {
            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 201)
            {
                GameObject.Find("Dungeon20").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 191)
            {
                GameObject.Find("Dungeon19").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 181)
            {
                GameObject.Find("Dungeon18").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 171)
            {
                GameObject.Find("Dungeon17").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 161)
            {
                GameObject.Find("Dungeon16").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 151)
            {
                GameObject.Find("Dungeon15").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 141)
            {
                GameObject.Find("Dungeon14").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 131)
            {
                GameObject.Find("Dungeon13").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 121)
            {
                GameObject.Find("Dungeon12").transform.FindChild("Panel").gameObject.SetActive(false);
            }

        }
        else
        {
            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 101)
            {
                GameObject.Find("Dungeon10").transform.FindChild("Panel").gameObject.SetActive(false);
            }


            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 91)
            {
                GameObject.Find("Dungeon09").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 81)
            {
                GameObject.Find("Dungeon08").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 71)
            {
                GameObject.Find("Dungeon07").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 61)
            {
                GameObject.Find("Dungeon06").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 51)
            {
                GameObject.Find("Dungeon05").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 41)
            {
                GameObject.Find("Dungeon04").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 31)
            {
                GameObject.Find("Dungeon03").transform.FindChild("Panel").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("c_stage_id", 0) >= 21)
            {
                GameObject.Find("Dungeon02").transform.FindChild("Panel").gameObject.SetActive(false);
            }
        }

        // The scroll to the knight's dungeon is started last, after the lock panels are settled.
        StartCoroutine("DungeonSet2");
    }

    IEnumerator DungeonSet2()
    {
        // Runs after a short delay rather than in the same frame as Start.
        yield return new WaitForSeconds(0.01f);

        Vector3 pos = knight_position.transform.localPosition;
        // Only y is negated: to bring a child at local y = -800 into view, the scroll view itself
        // is sprung to y = 800. x is passed through unchanged, and 1000 is the spring strength.
        pos.y = pos.y * -1;
        SpringPanel.Begin(GameObject.Find("ScrollView").gameObject, pos, 1000f);

        // Marks this item as already centered, so the onCenter callback does not treat arriving at
        // it as a change.
        before_center = knight_position;
    }

    /// <summary>
    /// Plays the unlock animation for a dungeon just reached, one second after Start. Only exact
    /// first-stage ids 21, 31 … 101 match, and any other value (including the default 0) does
    /// nothing. The matching dungeon's lock Panel is shown and its Stage hidden, the grid is
    /// centered on it, and LockEff_On is called on its Lock2 object.
    /// </summary>
    IEnumerator LockEffAct()
    {
        yield return new WaitForSeconds(1f);

        if (PlayerPrefs.GetInt("c_stage_id") == 21)
        {
            GameObject.Find("Dungeon02").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon02").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon02").transform);
            GameObject.Find("Dungeon02").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon02");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 31)
        {
            GameObject.Find("Dungeon03").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon03").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon03").transform);
            GameObject.Find("Dungeon03").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon03");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 41)
        {
            GameObject.Find("Dungeon04").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon04").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon04").transform);
            GameObject.Find("Dungeon04").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon04");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 51)
        {
            GameObject.Find("Dungeon05").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon05").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon05").transform);
            GameObject.Find("Dungeon05").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon05");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 61)
        {
            GameObject.Find("Dungeon06").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon06").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon06").transform);
            GameObject.Find("Dungeon06").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon06");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 71)
        {
            GameObject.Find("Dungeon07").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon07").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon07").transform);
            GameObject.Find("Dungeon07").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon07");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 81)
        {
            GameObject.Find("Dungeon08").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon08").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon08").transform);
            GameObject.Find("Dungeon08").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon08");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 91)
        {
            GameObject.Find("Dungeon09").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon09").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon09").transform);
            GameObject.Find("Dungeon09").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon09");
        }
        else if (PlayerPrefs.GetInt("c_stage_id") == 101)
        {
            GameObject.Find("Dungeon10").transform.FindChild("Panel").gameObject.SetActive(true);
            GameObject.Find("Dungeon10").transform.FindChild("Stage").gameObject.SetActive(false);
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/Dungeon10").transform);
            GameObject.Find("Dungeon10").transform.FindChild("Panel/Lock/Lock2").GetComponent<LockAct>().LockEff_On();

            before_center = GameObject.Find("Dungeon10");
        }
    }

    /// <summary>
    /// Finishes the title transition started by TitleClick: 1.5 seconds later it shows the main
    /// UIPanel (plus the Debug_reset button in development builds only), re-fetches both animators,
    /// and enables title_setup.
    /// </summary>
    IEnumerator Button_motion()
    {
        yield return new WaitForSeconds(1.5f);

        GameObject.Find("UIRoot").transform.FindChild("UIPanel").gameObject.SetActive(true); 

        if (Debug.isDebugBuild)
        {
            GameObject.Find("UIPanel").transform.FindChild("Debug_reset").transform.gameObject.SetActive(true);
        }

        animator = knight.transform.GetComponentInChildren<Animator>();
        seller_animator = seller.transform.GetComponentInChildren<Animator>();


        title_setup = true;
    }

    float fgchk_time = 0;
    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step, so fgchk_time counts real seconds
    /// in fixed steps.
    /// </summary>
    void FixedUpdate () {        

        // Midnight refill: FixedUpdate runs many times per second, so any step that falls inside
        // 00:00:00 raises an ads_count below 5 back to 5. OnEnable covers days on which the game
        // was not running at that second.
        if (System.DateTime.Now.Hour == 0 && System.DateTime.Now.Minute == 0 && System.DateTime.Now.Second == 0)
        {
            if (PlayerPrefs.GetInt("ads_count", 0) < 5)
            {
                PlayerPrefs.SetInt("ads_count", 5);
            }
        }

        fgchk_time += Time.deltaTime;

        // The free-gold highlight is refreshed every 60 seconds, with the first check only after
        // the first full minute.
        if (fgchk_time > 60)
        {
            fgchk_time = 0;
            FreeGold_check();
        }


        if (title_setup)
        {
            // While the knight plays "Move", it paces along the manager's right axis by 0.006
            // world units per fixed step (0.3 units per second at 50 steps per second). It flips
            // its x scale to turn around when its local x passes 110 on the right or -340 on the
            // left.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Move"))
            {
                if (knight.transform.localScale.x == 1)
                {
                    if (knight.transform.localPosition.x < 110)
                    {
                        knight.transform.position += this.transform.right * 0.006f;
                    }
                    else
                    {
                        Vector3 scale = knight.transform.localScale;
                        scale.x = -1;
                        knight.transform.localScale = scale;
                    }
                }
                else
                {
                    if (knight.transform.localPosition.x > -340)
                    {
                        knight.transform.position += this.transform.right * -0.006f;
                    }
                    else
                    {
                        Vector3 scale = knight.transform.localScale;
                        scale.x = 1;
                        knight.transform.localScale = scale;
                    }
                }
            }

            // Re-assigned every step with "=", which replaces the callback rather than stacking
            // it, so knowWhatIsCentered stays the single onCenter handler.
            GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().onCenter = knowWhatIsCentered;
        }
    }



    /// <summary>
    /// Called by UICenterOnChild when the grid settles on an item, and acts only when that item
    /// differs from before_center. Leaving House for any other item slides the shop back (reverse
    /// tween), walks the seller and sets the map background. Arriving at House sets the lobby
    /// background.
    /// </summary>
    public void knowWhatIsCentered(GameObject _centeredItem)
    {
        if (_centeredItem != before_center)
        {
            if (_centeredItem != GameObject.Find("House"))
            {
                GameObject.Find("Shop").GetComponent<TweenPosition>().PlayReverse();

                seller_animator.SetTrigger("Walk");

                // Inside this branch the item is never House, so this always picks MapSelect_back.
                if (_centeredItem == GameObject.Find("House"))
                {
                    GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "LobbyBack_2";
                }
                else
                {
                    GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "MapSelect_back";
                }
            }
            else
            {
                // Inside this branch the item is always House, so this always picks LobbyBack_2.
                if (_centeredItem == GameObject.Find("House"))
                {
                    GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "LobbyBack_2";
                }
                else
                {
                    GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "MapSelect_back";
                }

            }
            before_center = _centeredItem;
        }
    }


    
    /// <summary>
    /// When the knight is at Dungeon01, the background is left as it is here and only the centering
    /// happens; knowWhatIsCentered then reacts to the new centered item.
    /// </summary>
    public void GoDungeon()
    {


        if (knight_position != GameObject.Find("Dungeon01"))
        {
            GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "MapSelect_back";
        }

        GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(knight_position.transform);
    }

    public void GoHome()
    {
        GameObject.Find("BGSprite").GetComponent<UISprite>().spriteName = "LobbyBack_2";

        GameObject.Find("ScrollView/Grid").GetComponent<UICenterOnChild>().CenterOn(GameObject.Find("ScrollView/Grid/House").transform);
    }

    /// <summary>
    /// Plays the shop tween forward; knowWhatIsCentered plays it in reverse when the grid leaves
    /// House.
    /// </summary>
    public void GoShop()
    {
        GoHome();
        seller_animator.SetTrigger("Walk");
        GameObject.Find("Shop").GetComponent<TweenPosition>().Play();
    }
    
    public void SellerStop()
    {
        seller_animator.SetTrigger("Idle");
    }


    /// <summary>
    /// Needs an AudioSource on this object; GetComponent returns null without one and the call
    /// throws.
    /// </summary>
    public void Stage_click()
    {
        AudioSource audio = GetComponent<AudioSource>();

        audio.clip = stage_sound;
        audio.Play();
    }

    /// <summary>
    /// Opens the shop over a BlockPanel and hides the knight, fairy and seller, storing s_sellmark
    /// as 1.
    /// </summary>
    public void Shop_click()
    {
        PlayerPrefs.SetInt("s_sellmark",1);

        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);
        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("ShopPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Reverses Shop_click and restores the Stage widgets of before_center, which must be set when
    /// this runs. Knight_change then re-applies the equipment from the saved eitems.
    /// </summary>
    public void ShopExit_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();

        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("UIPanel").transform.Find("ShopPanel").gameObject.SetActive(false);

        // Only dungeon entries have a "Stage" child, so other items such as House are skipped
        // here.
        if (before_center.transform.FindChild("Stage") != null)
        {
            before_center.transform.FindChild("Stage").gameObject.SetActive(true);
            before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(true);
        }

        Knight_change();
    }




    /// <summary>
    /// Closes the knight panel opened by State_click, restores the centered item's stage widgets,
    /// re-dresses the knight and runs the "Start" block of Flowchart3.
    /// </summary>
    public void StateExit_click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().Button_click();

        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("UIPanel").transform.Find("KnightPanel").gameObject.SetActive(false);

        if(before_center != null)
        {
            if (before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(true);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(true);
            }
        }

        Knight_change();
        GameObject.Find("FlowObj").transform.FindChild("Flowchart3").GetComponent<Fungus.Flowchart>().ExecuteBlock("Start");
    }





    /// <summary>
    /// Opens the settings panel over BlockPanel, hides the characters and the centered stage
    /// widgets, and shows the sound button state from set_mute (1 means off). It also starts a
    /// Social sign-in whose callback does nothing.
    /// </summary>
    public void Setting_click()
    {
        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);

        if (before_center != null)
        {
            if (before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(false);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(false);
            }
        }


        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("SettingPanel").gameObject.SetActive(true);

        if (PlayerPrefs.GetInt("set_mute", 0) == 1)
        {
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOff";
        }
        else
        {
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOn";
        }

        Social.localUser.Authenticate(HandleAuthenticated);
    }


















    /// <summary>
    /// Opens the knight panel for the level-up tutorial step, storing k_sellmark as 1. It disables
    /// the five lobby navigation buttons, and inside the panel leaves only the level-up button
    /// usable with its hint shown. Tutorial_Levelup_end re-enables Exit later.
    /// </summary>
    public void State_click()
    {
        PlayerPrefs.SetInt("k_sellmark", 1);
        

        GameObject.Find("GoHouse").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("GoDown").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("GoShop").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("GoKnight").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("GoSetting").transform.GetComponent<BoxCollider>().enabled = false;

        GameObject.Find("GoKnight").transform.FindChild("tuto").gameObject.SetActive(false);

        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);

        if (before_center != null)
        {
            if (before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(false);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(false);
            }
        }


        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("KnightPanel").gameObject.SetActive(true);

        // Candy and Stone icons appear only when their saved counts are positive.
        if (PlayerPrefs.GetInt("Candy", 0) > 0)
        {
            GameObject.Find("CandyPanel").transform.FindChild("Candy").gameObject.SetActive(true);
        }

        if (PlayerPrefs.GetInt("Stone", 0) > 0)
        {
            GameObject.Find("StonePanel").transform.FindChild("Stone").gameObject.SetActive(true);
        }


        Knight_change();

        GameObject.Find("maginup_btn").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("skillup_btn").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("KnightPanel/Exit").transform.GetComponent<BoxCollider>().enabled = false;
        GameObject.Find("KnightPanel").transform.FindChild("state_info/levelup_btn/tuto").gameObject.SetActive(true);
    }

    private void HandleAuthenticated(bool success)
    {
    }

    /// <summary>
    /// Uses the Game Center button's current sprite name as the signed-in test: "Button_GameCenter"
    /// opens the leaderboard, and anything else retries authentication.
    /// </summary>
    public void GameCenter_click()
    {
        if(GameObject.Find("SettingPanel").transform.FindChild("Gamecenter").GetComponent<UISprite>().spriteName == "Button_GameCenter")
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }

    public void FaceBook_click()
    {
        GameObject.Find("ForFaceBook").GetComponent<FacebookAct>().FaceBookIcon_click();
    }




    /// <summary>
    /// Reverses Setting_click; unlike FreeGoldExit_click, before_center is dereferenced here
    /// without a null check, so it must be set when this runs.
    /// </summary>
    public void SettingExit_click()
    {
        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);

        if(before_center.transform.FindChild("Stage") != null )
        {
            before_center.transform.FindChild("Stage").gameObject.SetActive(true);
            before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(true);
        }

        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("UIPanel").transform.Find("SettingPanel").gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the free-gold panel and restores the characters and the centered stage widgets;
    /// AdsClick also calls it after a reward.
    /// </summary>
    public void FreeGoldExit_click()
    {
        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);

        if (before_center != null)
        {
            if (before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(true);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(true);
            }
        }

        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
        GameObject.Find("UIPanel").transform.Find("FreeGoldPanel").gameObject.SetActive(false);
    }




    /// <summary>
    /// Starts the title camera tween, and Button_motion brings up the lobby UI 1.5 seconds later.
    /// </summary>
    public void TitleClick()
    {
        GameObject.Find("UIRoot/Camera").GetComponent<TweenPosition>().Play();
        StartCoroutine("Button_motion");
    }

    /// <summary>
    /// Re-dresses the knight from the saved equipment. Item ids are walked from 1 upward until
    /// GetItemsData returns false, so only ids reachable without a gap are checked. An id that
    /// appears in eitems after '#' is stripped, such as "#17#" for 17, has its material loaded from
    /// Resources and set on every MeshRenderer tagged for its type.
    /// </summary>
    public void Knight_change()
    {
        string e_item_str = PlayerPrefs.GetString("eitems", "#1#|#17#|#33#|#49#");

        eitems = e_item_str.Split('|');

        ItemsData t_item;

        ItemsDataList itemsDataList = new ItemsDataList("Data/items");
        itemsDataList.Load();

        int i = 1;

        while (itemsDataList.GetItemsData(i, out t_item))
        {
            foreach(string e_item in eitems)
            {
                string e_item_id = e_item.Replace("#", string.Empty);

                if (i.ToString() == e_item_id)
                {
                    if (t_item.type == "head")
                    {
                        GameObject[] objWithTag = GameObject.FindGameObjectsWithTag("Head");
                        foreach (GameObject obj in objWithTag)
                        {
                            // Resources.Load returns null for a missing asset, and "as Material"
                            // also yields null for a non-material, so the renderer would receive
                            // no material. Each tagged object must have a MeshRenderer.
                            obj.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + t_item.material) as Material;
                        }
                    }
                    else if (t_item.type == "body")
                    {
                        GameObject[] objWithTag = GameObject.FindGameObjectsWithTag("Body");
                        foreach (GameObject obj in objWithTag)
                        {
                            obj.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + t_item.material) as Material;
                        }
                    }
                    else if (t_item.type == "shild")
                    {
                        GameObject[] objWithTag = GameObject.FindGameObjectsWithTag("Shild");
                        foreach (GameObject obj in objWithTag)
                        {
                            obj.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + t_item.material) as Material;
                        }
                    }
                    else if (t_item.type == "sword")
                    {
                        GameObject[] objWithTag = GameObject.FindGameObjectsWithTag("Sword");
                        foreach (GameObject obj in objWithTag)
                        {
                            obj.GetComponent<MeshRenderer>().material = Resources.Load("Equipment/Material/" + t_item.material) as Material;
                        }
                    }

                    // One match is enough for this id, so the remaining equipped entries are
                    // skipped.
                    break;
                }
            }

            i++;
        }
    }

    /// <summary>
    /// ads_count is read once at click time, and the callback decrements that captured value. When
    /// the ad is not ready, nothing happens.
    /// </summary>
    public void AdsClick()
    {
        int ads_count = PlayerPrefs.GetInt("ads_count", 5);

        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", new UnityEngine.Advertisements.ShowOptions()
            {
                resultCallback = (result) =>
                {
                    // The ad was fairly and fully watched and the player should be given the reward!
                    if ((result.ToString()) == "Finished")
                    {
                        // Coins are kept as a string so they can hold a long value.
                        long getCoin = long.Parse(PlayerPrefs.GetString("coin", "0"));
                        int c_stage_id = PlayerPrefs.GetInt("c_stage_id", 11);

                        // Stage ids above 205 use stage 205's reward, and an unset stage id
                        // defaults to 11.
                        if (c_stage_id >= 205)
                        {
                            c_stage_id = 205;
                        }

                        StageData t_stage;
                        StageDataList sDataList = new StageDataList("Data/stage");
                        sDataList.Load();
                        sDataList.GetStageData(c_stage_id, out t_stage);

                        // The reward equals the stage's levelup_coin. For example, with ads_count
                        // 5, a finished ad leaves 4 and stamps SaveAdsTime to now, so
                        // FreeGold_click keeps the button disabled for the next 600 seconds.
                        getCoin += t_stage.levelup_coin;
                        PlayerPrefs.SetString("coin", getCoin.ToString());
                        ads_count--;
                        PlayerPrefs.SetInt("ads_count", ads_count);

                        PlayerPrefs.SetString("SaveAdsTime", System.DateTime.Now.ToString());
                        FreeGoldExit_click();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Adds a flat 10 to the saved coin balance.
    /// </summary>
    public void Coin_10_Plus()
    {
        long getCoin = long.Parse(PlayerPrefs.GetString("coin", "0"));
        getCoin += 10;
        PlayerPrefs.SetString("coin", getCoin.ToString());
    }

    /// <summary>
    /// Opens the free-gold panel, labels the video button with the current stage's reward, and
    /// enables the button only when an ad is ready and the allowance rules pass.
    /// </summary>
    public void FreeGold_click()
    {
        GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(false);
        GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(false);
        GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(false);

        if (before_center != null)
        {
            if (before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(false);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(false);
            }
        }

        GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(true);
        GameObject.Find("UIPanel").transform.Find("FreeGoldPanel").gameObject.SetActive(true);

        if(PlayerPrefs.GetInt("FirstFB",0) == 1)
        {
            GameObject.Find("UIPanel").transform.Find("FreeGoldPanel/FaceBookBtn/Label").GetComponent<UILabel>().text = "FACEBOOK";
        }

        int c_stage_id = PlayerPrefs.GetInt("c_stage_id", 11);

        if (c_stage_id >= 205)
        {
            c_stage_id = 205;
        }

        StageData t_stage;
        StageDataList sDataList = new StageDataList("Data/stage");
        sDataList.Load();
        sDataList.GetStageData(c_stage_id, out t_stage);

        // "{0:#,###}" adds group separators, so 12500 shows as "12,500" in cultures that use
        // commas; a reward of 0 formats as an empty string.
        GameObject.Find("FreeGoldPanel").transform.FindChild("VidoeBtn/Label").GetComponent<UILabel>().text
            = "FREE GOLD\n" + string.Format("{0:#,###}", t_stage.levelup_coin);

        int ads_count = PlayerPrefs.GetInt("ads_count", 5);
        string SaveTime = PlayerPrefs.GetString("SaveAdsTime", System.DateTime.Now.ToString());
        System.DateTime SaveAdsTime = System.DateTime.Parse(SaveTime);
        System.TimeSpan TimeGap = System.DateTime.Now - SaveAdsTime;

        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {

            // The button is enabled when a view remains and either more than 600 seconds have
            // passed since the last reward or no view has been used today (count 5). For example,
            // with count 3, a reward 5 minutes ago (300 s) keeps it disabled, while one 11 minutes
            // ago enables it. A missing SaveAdsTime defaults to now, so only the count-5 case
            // enables it.
            if (ads_count > 0)
            {
                if ((float)TimeGap.TotalSeconds > 600)
                {
                    GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = true;
                }
                else if (ads_count == 5)
                {
                    GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = true;
                }
                else
                {
                    GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
                }
            }
            else
            {
                GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            GameObject.Find("VidoeBtn").transform.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Uses the same allowance rule as FreeGold_click but ignores ad readiness, switching the
    /// FGlight highlight on the FreeGold button instead of enabling the video button; FixedUpdate
    /// calls it once a minute.
    /// </summary>
    public void FreeGold_check()
    {
        int ads_count = PlayerPrefs.GetInt("ads_count", 5);
        string SaveTime = PlayerPrefs.GetString("SaveAdsTime", System.DateTime.Now.ToString());
        System.DateTime SaveAdsTime = System.DateTime.Parse(SaveTime);
        System.TimeSpan TimeGap = System.DateTime.Now - SaveAdsTime;

        if (ads_count > 0)
        {
            if ((float)TimeGap.TotalSeconds > 600)
            {
                GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(true);
            }
            else if (ads_count == 5)
            {
                GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(true);
            }
            else
            {
                GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(false);
            }
        }
        else
        {
            GameObject.Find("FreeGold").transform.FindChild("FGlight").gameObject.SetActive(false);
        }
    }





}
