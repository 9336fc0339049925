/*
 * Places the third stage of the skill 5 chain and spawns the fourth. Start sets the height to
 * FirePoint's y plus the table's fire_position. It then shifts the object 1.1 toward the side that
 * Skill5_2(Clone) faces and mirrors it to match. MakeSkill3_2 instantiates Skill5_4 at the stage
 * manager's firepoint inside CharacterPanel, and SkillOff destroys this object.
 */
using UnityEngine;

public class SkillAct5_3 : MonoBehaviour {
	
	bool rightFire = true;
	float speed = 0.04f;
	
	void Start () {
		var tableData = new SkillsDataList("Data/skills");
		tableData.Load();
		
		SkillsData skillsData;
		tableData.GetSkillsData(PlayerPrefs.GetInt("skill_id",1),out skillsData);
		
		Vector3 pos = this.transform.position;
		pos.y = GameObject.Find ("FirePoint").transform.position.y + skillsData.fire_position;
		
		Vector3 scale = this.transform.localScale;
		scale.y = 100;
		// For example, with the previous clone at 100 and a spawn x of 2.0, this stage lands at
		// 3.1 with scale 100.
		if ( GameObject.Find ("Skill5_2(Clone)").transform.localScale.x == -100 )
		{
			//左
			pos.x -= 1.1f;
			scale.x = -100;
			
		} else {
			//右
			pos.x += 1.1f;
			scale.x = 100;
			
		}
		this.transform.position = pos;	
		this.transform.localScale = scale;
		
		// This tests Knight's sign on its own, apart from the clone check.
		if ( GameObject.Find("Knight").transform.localScale.x < 0 )
		{
			rightFire = false;
		}
	}
	
	void MakeSkill3_2()
	{
		//Resources内のプレハブのフルパス
		string resourceName = "Prefabs/Skill/Skill5_4";
		GameObject prefab = Resources.Load (resourceName) as GameObject;
		
		GameObject	firepoint = null;
		// StageManger is preferred over StageBossManger when both are present.
		if(GameObject.Find ("SceneManager").GetComponent<StageManger>() != null ) {
			firepoint = GameObject.Find ("SceneManager").GetComponent<StageManger> ().firepoint;
		} else if(GameObject.Find ("SceneManager").GetComponent<StageBossManger>() != null ) {
			firepoint = GameObject.Find ("SceneManager").GetComponent<StageBossManger> ().firepoint;
		}
		
		GameObject clone = Instantiate (prefab, firepoint.transform.position, firepoint.transform.rotation) as GameObject;
		clone.transform.parent = GameObject.Find("CharacterPanel").transform;
	}
	
	//スプライトアニメーション終了時に呼び出し
	public void SkillOff()
	{
		Destroy (gameObject);
	}
}
