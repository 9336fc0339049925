/*
 * Handles a map tap by notifying CommonManager, storing this object's name as the stage id and
 * loading the Loading scene.
 */
using UnityEngine;

public class StageAct : MonoBehaviour {

	//Mapのタップ処理
	public void GoStage()
	{
		GameObject.Find ("CommonManager").GetComponent<CommonManager> ().StageButton_click ();
		// int.Parse throws FormatException unless the object's name is an integer such as "3".
		PlayerPrefs.SetInt("stage_id",int.Parse(name));
		Application.LoadLevel("Loading");
	}
}
