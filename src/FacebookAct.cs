/*
 * Asks Facebook to sign in with the public profile; any answer, cancelled or not, sets the FirstFB
 * pref to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookAct : MonoBehaviour {

	public void FaceBookIcon_click(){
		FB.LogInWithReadPermissions (new List<string> () { "public_profile" }, LoginResult);
	}

	void LoginResult(ILoginResult result){
		//一度押したら無料ゴールドパネルのボタンはFACEBOOK表示
		PlayerPrefs.SetInt ("FirstFB", 1);
	}
}
