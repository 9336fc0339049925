/*
 * A loading screen that shows a random tip, then loads the Stage scene after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadingAct : MonoBehaviour {
	private TipData t_tip;
	void Start () {
		// Sets timeScale to 1 so that the scaled WaitForSeconds below can't be stalled by a paused
		// time scale.
		Time.timeScale = 1f;
		TipDataList cTipDataList = new TipDataList("Data/tips");
		cTipDataList.Load();
		// Integer Random.Range excludes its max, so tips 1 to 18 are picked.
		int tip_rnd = Random.Range(1,19);
		
		cTipDataList.GetTipData(tip_rnd,out t_tip);
		GameObject.Find("TipLabel").GetComponent<UILabel>().text = t_tip.tip;
		StartCoroutine("Go_Stage");
	}

	IEnumerator Go_Stage(){
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("Stage");
	}

}
