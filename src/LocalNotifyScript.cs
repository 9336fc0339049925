/*
 * Keeps one persistent object that ties the app lifecycle to a native Android notification plugin
 * and an analytics session, and turns the Android back key into an exit prompt. Awake binds the
 * Java class and starts the session. Pausing stops the session and schedules a reminder, and
 * resuming clears that reminder and restarts the session. Each frame, Update checks the loaded
 * scene name. In lobby or stage scenes it then hides scene objects, shows that scene's ExitPanel
 * and freezes time.
 */
using UnityEngine;

public class LocalNotifyScript : MonoBehaviour {
	/// <summary>
	/// Handle for static calls into the plugin class. Awake sets it, and Unity runs Awake before
	/// OnEnable, so the first clear call already has it.
	/// </summary>
	AndroidJavaClass cls;
	public GoogleAnalyticsV3 googleAnalytics;
	
	void Awake () {
		cls = new AndroidJavaClass("net.raharu.localnotifyplugin.localNotification");
		Instantiate (googleAnalytics);
		googleAnalytics.StartSession ();
	}
	
	void OnApplicationQuit ()
	{
		googleAnalytics.StopSession ();
	}

	void Start () {
		// The object survives scene loads, so the pause, resume and back-key handling stays active
		// in every scene.
		DontDestroyOnLoad (gameObject);
	}
	void OnEnable ()
	{
		// Drops any reminder left from an earlier pause. 20151222 is the id used for both sending
		// and clearing, so the two must stay equal.
		cls.CallStatic ("clearNotification", 20151222);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) 
		{
			googleAnalytics.StopSession ();
			// Schedules the reminder with a delay argument of 24*60*60 = 86400, the number of
			// seconds in one day, under the same id that is cleared on resume.
			cls.CallStatic ("sendNotification", "용사님 집에 골드가 쌓여가고 있어요~. 어서 오세요!", 24*60*60, 20151222);
		} 
		else 
		{
			Instantiate (googleAnalytics);
			googleAnalytics.StartSession ();
			// Clears the reminder that was scheduled on pause, using the same id.
			cls.CallStatic ("clearNotification", 20151222);
		}
	}

	void Update()
	{
		if( Application.platform == RuntimePlatform.Android ) {
			// GetKey is true on every frame the key is held, so this block repeats for as long as
			// Escape stays down.
			if(Input.GetKey(KeyCode.Escape)) {

				// In a lobby, the exit prompt opens only while UIRoot's UIPanel is active.
				if(Application.loadedLevelName == "Lobby" || Application.loadedLevelName == "Lobby2" || Application.loadedLevelName == "Lobby2_ending" || 
				   Application.loadedLevelName == "Lobby2_first" || Application.loadedLevelName == "Lobby_first" || Application.loadedLevelName == "Lobby_title" || Application.loadedLevelName == "Lobby_title2" || 
				   Application.loadedLevelName == "Lobby_title_first" ) 
				{
					//로비일때
					if(GameObject.Find("UIRoot").transform.FindChild ("UIPanel") != null && GameObject.Find("UIRoot").transform.FindChild("UIPanel").gameObject.activeSelf)
					{
						GameObject.Find("CharacterPanel").transform.Find ("Knight_lobby").gameObject.SetActive (false);
						GameObject.Find("CharacterPanel").transform.Find ("Fairy").gameObject.SetActive (false);
						GameObject.Find("Shop").transform.Find ("Seller").gameObject.SetActive (false);
						
						// The portal is hidden only when the Portal preference is 1.
						if(PlayerPrefs.GetInt("Portal",0) == 1)
						{
							GameObject.Find("CharacterPanel").transform.Find ("Portal").gameObject.SetActive(false);
						}
						
						if(GameObject.Find("UIPanel").transform.Find ("BlockPanel") != null)
						{
							GameObject.Find("UIPanel").transform.Find ("BlockPanel").gameObject.SetActive (true);
						}
						
						// Taken from the first lobby manager type found on SceneManager, checked
						// in the order below. It stays null if none of them is attached.
						GameObject before_center = null;
						
						
						if(GameObject.Find("SceneManager").GetComponent<LobbyManager>() != null)
						{
							before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager>().before_center;
						}
						else if(GameObject.Find("SceneManager").GetComponent<LobbyManager2_ending>() != null)
						{
							before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager2_ending>().before_center;
						}
						else if (GameObject.Find("SceneManager").GetComponent<LobbyManager2_first>() != null)
						{
							before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager2_first>().before_center;
						}
						else if (GameObject.Find("SceneManager").GetComponent<LobbyManager_first>() != null)
						{
							before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager_first>().before_center;
						}
						else if (GameObject.Find("SceneManager").GetComponent<LobbyManager_first2>() != null)
						{
							before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager_first2>().before_center;
						}


						// StageNamePanel is hidden only when Stage exists under before_center.
						if(before_center != null && before_center.transform.FindChild ("Stage") != null)
						{
							before_center.transform.FindChild ("Stage").gameObject.SetActive(false);
							before_center.transform.FindChild ("StageNamePanel").gameObject.SetActive(false);
						}
						
						GameObject.Find("UIPanel").transform.FindChild ("ExitPanel").gameObject.SetActive(true);
						// A time scale of 0 halts time-scaled movement, and any WaitForSeconds
						// waits until something restores the scale.
						Time.timeScale = 0f;
					}
				}
				
				else if(Application.loadedLevelName == "Stage" || Application.loadedLevelName == "Stage_boss" ) 
				{
					// Only one manager gets the pause flag: StageManger if it is present,
					// otherwise StageBossManger.
					if(GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
					{
						GameObject.Find("SceneManager").GetComponent<StageManger>().pause = true;
					}
					
					else if(GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
					{
						GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause = true;
					}
					
					GameObject.Find("UIRoot2").transform.Find ("BlockPanel").gameObject.SetActive (true);
					
					if(GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").activeSelf)
					{
						Vector3 v = GameObject.Find("UIRoot2/Lose").transform.localPosition;
						// Moves an active result panel to local y 1000, keeping its x and z,
						// instead of deactivating it.
						v.y = 1000;
						GameObject.Find("UIRoot2/Lose").transform.localPosition = v;
					}
					
					if(GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").activeSelf)
					{
						Vector3 v = GameObject.Find("UIRoot2/Clear").transform.localPosition;
						v.y = 1000;
						GameObject.Find("UIRoot2/Clear").transform.localPosition = v;
					}
					
					
					GameObject.Find("UIRoot2").transform.FindChild ("ExitPanel").gameObject.SetActive(true);
					Time.timeScale = 0f;
				}
			}
		}
	}
}
