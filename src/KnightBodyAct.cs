/*
 * Switches the sword hitbox and spawns the selected skill effect for whichever stage manager is
 * present, checking StageManger before StageBossManger.
 */
using UnityEngine;

public class KnightBodyAct : MonoBehaviour {

    public void SwordOff()
    {
        // Uses the first object tagged Sword; its BoxCollider2D is the hitbox toggled here and in
        // SwordOn.
        GameObject.FindGameObjectWithTag("Sword").GetComponent<BoxCollider2D>().enabled = false;
    }

    public void SwordOn()
    {
        GameObject.FindGameObjectWithTag("Sword").GetComponent<BoxCollider2D>().enabled = true;
        // Enabling the hitbox also clears the present manager's attack_flag.
        if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
        {
            GameObject.Find("SceneManager").GetComponent<StageManger>().attack_flag = false;
        }
        else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
        {
            GameObject.Find("SceneManager").GetComponent<StageBossManger>().attack_flag = false;
        }
    }

    public void SkillOn()
    {
        // The skill table is loaded on every call, and skill_id defaults to 1. The prefab path is
        // built from the record's skill_id, so id 3 loads Prefabs/Skill/Skill3.
        SkillsDataList mSkillsDataList = new SkillsDataList("Data/skills");
        mSkillsDataList.Load();
        SkillsData sk;
        mSkillsDataList.GetSkillsData(PlayerPrefs.GetInt("skill_id", 1), out sk);
        string resourceName = "Prefabs/Skill/Skill" + sk.skill_id;

        GameObject prefab = Resources.Load(resourceName) as GameObject;

        GameObject firepoint = null;
        if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
        {
             firepoint = GameObject.Find("SceneManager").GetComponent<StageManger>().firepoint;
        }
        else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
        {
            firepoint = GameObject.Find("SceneManager").GetComponent<StageBossManger>().firepoint;
        }

        // The effect spawns at the manager's firepoint position and rotation and is then parented
        // under CharacterPanel.
        GameObject clone = Instantiate(prefab, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
        
        clone.transform.parent = GameObject.Find("CharacterPanel").transform;
    }
    
}
