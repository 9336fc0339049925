/*
 * Click handler that triggers the portal animation, stores the click flag and notifies
 * CommonManager. It then loads whichever lobby scene it is not in.
 */
using UnityEngine;

public class Portalact : MonoBehaviour {

		#region Unity lifecycle

			private Animator animator;
			/// <summary>
			/// Caches the animator. Portal_click needs this to have run first.
			/// </summary>
			void Start () {
					animator = GameObject.Find ("Portal").transform.GetComponentInChildren<Animator> ();
			}


		#endregion

		#region Called from events (NGUI  or Unity)
		public void Portal_click () {
					animator.SetTrigger ("Click");
					PlayerPrefs.SetInt ("Portal_click", 1);
					GameObject.Find ("CommonManager").GetComponent<CommonManager> ().StageButton_click ();		
					// Both Lobby and Lobby_title lead to Lobby2. Any other scene leads to Lobby.
					if(Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby_title"){
						Application.LoadLevel("Lobby2");
					}else{
						Application.LoadLevel("Lobby");
					}
	
		}

		#endregion
}
