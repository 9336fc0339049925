/*
 * Shows TitlePanel and removes this object when LodingEnd is called.
 */
using UnityEngine;

public class Loading_Logo_title : MonoBehaviour {
	public void LodingEnd(){
		
		// transform.Find reaches TitlePanel while it is inactive, which GameObject.Find would not.
		GameObject.Find("UIRoot").transform.Find("TitlePanel").gameObject.SetActive(true);
		Object.Destroy(gameObject);
	}
}
