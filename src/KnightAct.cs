/*
 * Reacts when the knight's trigger touches a Mob, Trap or Boom collider. It records which side the
 * contact came from and reports the collision, with an hp value, to whichever stage manager the
 * SceneManager object carries. StageManger is always checked first, and StageBossManger is used
 * only when StageManger is missing. The same order holds for both the side flag and the collision
 * report.
 */
using UnityEngine;

public class KnightAct : MonoBehaviour {

    
   
   
    

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only these three tags react; any other collider is ignored.
        if(col.tag == "Mob" || col.tag == "Trap" || col.tag == "Boom")
        {
            // lrchecker is 0 when the knight is strictly left of the other collider and 1
            // otherwise. Example: knight at x 2.0 and mob at 3.5 gives 0, while equal x values
            // give 1.
            if (this.transform.position.x < col.transform.position.x)
            {
                if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
                {
                    GameObject.Find("SceneManager").GetComponent<StageManger>().lrchecker = 0;
                }
                else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
                {
                    GameObject.Find("SceneManager").GetComponent<StageBossManger>().lrchecker = 0;
                }
            }
            else
            {
                if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
                {
                    GameObject.Find("SceneManager").GetComponent<StageManger>().lrchecker = 1;
                }
                else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
                {
                    GameObject.Find("SceneManager").GetComponent<StageBossManger>().lrchecker = 1;
                }

            }

            // mobhp stays 1 for Trap and Boom colliders and for mobs that carry none of the listed
            // MobAct variants. Otherwise it is the ori_hp of the first variant found, in the order
            // below.
            float mobhp = 1;
            if( col.tag == "Mob")
            {
                
                if (col.GetComponent<MobAct>() != null)
                {
                    Debug.Log("case1");
                    mobhp = col.GetComponent<MobAct>().ori_hp;
                }
                else if (col.GetComponent<MobAct_05>() != null)
                {
                    Debug.Log("case2");
                    mobhp = col.GetComponent<MobAct_05>().ori_hp;
                }
                else if (col.GetComponent<MobAct_08>() != null)
                {
                    Debug.Log("case3");
                    mobhp = col.GetComponent<MobAct_08>().ori_hp;
                }
                else if (col.GetComponent<MobAct_11>() != null)
                {
                    Debug.Log("case4");
                    mobhp = col.GetComponent<MobAct_11>().ori_hp;
                }
                else if (col.GetComponent<MobAct_13>() != null)
                {
                    Debug.Log("case5");
                    mobhp = col.GetComponent<MobAct_13>().ori_hp;
                }
                else if (col.GetComponent<MobAct_226>() != null)
                {
                    Debug.Log("case6");
                    mobhp = col.GetComponent<MobAct_226>().ori_hp;
                }
                else if (col.GetComponent<MobAct_26>() != null)
                {
                    Debug.Log("case7");
                    mobhp = col.GetComponent<MobAct_26>().ori_hp;
                }
            }
            else
            {
                Debug.Log("case8");
            }
            // If SceneManager carries neither manager, no collision is reported.
            if ( GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
            {
                GameObject.Find("SceneManager").GetComponent<StageManger>().KnightConflict(mobhp);
            }
            else if( GameObject.Find("SceneManager").GetComponent<StageBossManger>()!= null)
            {
                GameObject.Find("SceneManager").GetComponent<StageBossManger>().KnightConflict(mobhp);
            }
        }
    }
}
