/*
 * Places a skill projectile 0.2 units from the Knight's fire point toward the side it faces, moves
 * it 0.06 units per physics step and, after 0.8 s, clears attack_flag and destroys it.
 */
using UnityEngine;
using System.Collections;

public class SkillAct2 : MonoBehaviour {
	bool rightFire=true;
	float speed=0.06f;
	void Start(){
		SkillsDataList dataList = new SkillsDataList("Data/skills");
		dataList.Load();
		int skill_id = PlayerPrefs.GetInt("skill_id", 1);
		SkillsData data;  
		dataList.GetSkillsData(skill_id, out data);
		
		Vector3 pos = transform.position;
		pos.y = GameObject.Find ("FirePoint").transform.position.y + data.fire_position;
		Vector3 scale = transform.localScale;
		scale.y = 100.0f;
		if (GameObject.Find ("Knight").transform.localScale.x == -1) {
			pos.x -= 0.2f;
			scale.x = -100.0f;
		} else {
			pos.x += 0.2f;
			scale.x = 100.0f;
		}
		transform.position = pos;
		transform.localScale = scale;
		// The sign of speed depends on rightFire, because transform.right ignores the mirrored
		// scale.
		if (GameObject.Find ("Knight").transform.localScale.x < 0) {		
			rightFire = false;
		}
		StartCoroutine ("SkillOff");
	}
	
	void FixedUpdate(){//step of skill
		if (rightFire == true) {
			transform.position += transform.right * (speed * 1);
		} else {
			transform.position += transform.right * (speed * -1);
		}
	}

	IEnumerator SkillOff()
	{
		// WaitForSeconds counts scaled time, so pausing holds the projectile. At timeScale 1 and a
		// 0.02 s step, it travels about 0.8 / 0.02 × 0.06 = 2.4 units.
		yield return new WaitForSeconds(0.8f);
		if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null) {
			GameObject.Find("SceneManager").GetComponent<StageManger>().attack_flag = false;
		}
		else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null) {
			GameObject.Find("SceneManager").GetComponent<StageBossManger>().attack_flag = false;
		}
		Destroy(gameObject);
	}
}
