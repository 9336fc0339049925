/*
 * Runs the unlock animation of a lobby lock icon, from a white flash through its tweens to
 * revealing the stage behind it. LockEff_On starts two timed coroutines. After 0.5 s the icon
 * sprite swaps and Lock1 fades, and after 1 s the rotation tween plays. LockEffEnd closes the
 * sequence: it swaps the lock group for the Stage object and clears the lock_clear preference.
 */
using UnityEngine;
using System.Collections;

public class LockAct : MonoBehaviour {

	IEnumerator Lock_off()
	{
		yield return new WaitForSeconds (0.5f);
		
		if(GameObject.Find("UIRoot").transform.FindChild("LockWaitPanel") != null)
		{
			GameObject.Find("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (true);
			GameObject.Find("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (true);
			GameObject.Find("UIRoot").transform.FindChild("LockWaitPanel").gameObject.SetActive(false);
		}
		
		GetComponent<UISprite>().spriteName = "MapSelectCover2";
		
		transform.parent.FindChild("Lock1").GetComponent<TweenAlpha>().Play();
		transform.parent.FindChild ("LockEff").gameObject.SetActive(true);
	}
	
	IEnumerator Lock_effect()
	{
		yield return new WaitForSeconds (1.0f);
		GetComponent<TweenRotation>().Play ();
	}

	public void LockEff_On()
	{
		GameObject.Find("UIRoot").transform.FindChild ("WhitePanel").gameObject.SetActive(true);
		// Both coroutines are started by name in the same frame, so with their 0.5 s and 1.0 s
		// waits, Lock_off always runs before Lock_effect.
		StartCoroutine ("Lock_off");
		StartCoroutine ("Lock_effect");
	}

	public void Lock_down()
	{
		GetComponent<TweenPosition>().Play ();
	}

	public void Lock_down_end()
	{
		transform.parent.parent.FindChild ("White").GetComponent<TweenAlpha>().Play ();
	}

	public void LockEffEnd()
	{
		GameObject.Find("UIRoot").transform.FindChild ("WhitePanel").gameObject.SetActive(false);
		// Stage is looked up under parent.parent.parent. Deactivating parent.parent on the next
		// line also hides this icon, because the icon is a descendant of it.
		transform.parent.parent.parent.FindChild ("Stage").gameObject.SetActive (true);
		transform.parent.parent.gameObject.SetActive (false);

		PlayerPrefs.SetInt ("lock_clear",0);

		if(GameObject.Find("SceneManager").GetComponent<LobbyManager>() != null)
		{
			GameObject.Find("SceneManager").GetComponent<LobbyManager>().DungeonSet_zero();
		}
	}

	void Update () {
	
	}
}
