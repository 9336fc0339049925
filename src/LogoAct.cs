/*
 * Resets per-session preferences at launch. After a short delay it picks the first lobby scene
 * from the saved tutorial, ending and stage progress.
 */
using UnityEngine;
using System.Collections;

public class LogoAct : MonoBehaviour {

	bool play_foword;
	bool play_back;

	public float time = 2;

	void Start () {

		PlayerPrefs.SetInt ("boss_coin", 0);
		
		PlayerPrefs.SetFloat ("k_heart",0);
		PlayerPrefs.SetFloat ("Gauge",0);
		PlayerPrefs.SetInt ("Gball",0);
		AudioListener.volume = PlayerPrefs.GetInt("set_mute", 0) == 1 ? 0 : 1;

		// Example: with c_stage_id 21, lock_clear stays 1 because 21%10 is 1, while 23 clears it.
		// The default of 11 keeps it.
		if(PlayerPrefs.GetInt("lock_clear",0) == 1 && PlayerPrefs.GetInt("c_stage_id",11)%10 != 1)
		{
			PlayerPrefs.SetInt("lock_clear",0);
		}

		// Overrides any value set in the Inspector, so the logo wait is always 0.1 s.
		time = 0.1f;
	}

	IEnumerator GoLobby()
	{
		yield return new WaitForSeconds(time);

		GameObject.Find("UI Root/Sprite").GetComponent<TweenAlpha>().PlayReverse();

		// On a first launch tutorial moves from 0 to 1, so it falls into the Lobby_title_first
		// branch.
		if(PlayerPrefs.GetInt("tutorial",0) == 0)
		{
			PlayerPrefs.SetInt("tutorial",1);
		}

		// The checks run in order: tutorial, then ending, then stage. For example, tutorial 4 with
		// no ending flag and c_stage_id 111 loads Lobby_title2.
		if(PlayerPrefs.GetInt("tutorial",0) == 1 || PlayerPrefs.GetInt("tutorial",0) == 2)
		{
			Application.LoadLevel("Lobby_title_first");
		}

		else if(PlayerPrefs.GetInt("tutorial",0) == 3)
		{
			Application.LoadLevel("Lobby_first");
		}

		else if(PlayerPrefs.GetInt ("Ending_once",0) == 1)
		{
			Application.LoadLevel("Lobby2_ending");
		}

		else if(PlayerPrefs.GetInt("c_stage_id",11) < 111)
		{
			Application.LoadLevel("Lobby_title");
		}
		
		else
		{
			Application.LoadLevel("Lobby_title2");
		}

	}

	public void CheckAlpha()
	{
		// Guards against starting GoLobby twice if CheckAlpha is called again.
		if(play_foword == false)
		{
			play_foword = true;
			StartCoroutine("GoLobby");
		}
		else
		{

		}
	}
}
