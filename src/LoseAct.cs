/*
 * On each activation it waits three seconds, passes the failure to whichever stage manager exists,
 * and hides the white panel. It then deactivates itself, so the next activation starts the wait
 * again.
 */
using UnityEngine;
using System.Collections;

public class LoseAct : MonoBehaviour
{
	void OnEnable()
	{
		StartCoroutine ("FailMotion");
	}

	IEnumerator FailMotion()
	{
		yield return new WaitForSeconds(3.0f);

		if(GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
		{
			GameObject.Find("SceneManager").GetComponent<StageManger>().GameFail_motion();
		}
		
		else
		{
			GameObject.Find("SceneManager").GetComponent<StageBossManger>().GameFail_motion();
		}

		GameObject.Find("UIRoot2").transform.Find ("WhitePanel").gameObject.SetActive (false);

		gameObject.SetActive(false);
	}
}
