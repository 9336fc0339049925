/*
 * Handles the exit dialog's two buttons: quitting the application, or cancelling. Cancelling
 * resumes game time, then works out which screen the dialog sits on from where an active exit
 * panel is found. Under UIPanel it brings back the lobby characters and seller, hides the blocking
 * panels and re-shows the stage on the remembered center item. Under UIRoot2 it unpauses the stage
 * manager and moves visible result panels back into place. Both paths end by hiding the exit panel
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitAct : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}

    public void GameExit()
    {
        // Has no effect while running inside the editor.
        Application.Quit();
    }

    public void Cencle()
    {
        // Time scale returns to 1 before either branch runs, so time resumes even when neither
        // exit panel path is found.
        Time.timeScale = 1;
        // GameObject.Find returns only active objects, so this path matches only while the lobby
        // exit panel is showing.
        if(GameObject.Find("UIPanel/ExitPanel") != null)
        {
            // transform.Find is used for these children because, unlike GameObject.Find, it also
            // reaches inactive ones.
            GameObject.Find("CharacterPanel").transform.Find("Knight_lobby").gameObject.SetActive(true);
            GameObject.Find("CharacterPanel").transform.Find("Fairy").gameObject.SetActive(true);
            GameObject.Find("Shop").transform.Find("Seller").gameObject.SetActive(true);
            // The portal is restored only when the saved Portal value is 1; a missing key reads as
            // 0 and leaves it hidden.
            if (PlayerPrefs.GetInt("Portal", 0) == 1)
                GameObject.Find("CharacterPanel").transform.Find("Portal").gameObject.SetActive(true);

            GameObject.Find("UIPanel").transform.Find("BlockPanel").gameObject.SetActive(false);
            GameObject.Find("UIPanel").transform.Find("KnightPanel").gameObject.SetActive(false);

            GameObject before_center = null;
            // Only the first manager type found on SceneManager supplies before_center; if none
            // matches, it stays null and the stage restore below is skipped.
            if(GameObject.Find("SceneManager").GetComponent<LobbyManager>() != null)
            {
                before_center = GameObject.Find("SceneManager").GetComponent<LobbyManager>().before_center;
            }
            else if (GameObject.Find("SceneManager").GetComponent<LobbyManager2_ending>() != null)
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
            // StageNamePanel is shown whenever Stage exists, so both need to be children of
            // before_center.
            if (before_center != null && before_center.transform.FindChild("Stage") != null)
            {
                before_center.transform.FindChild("Stage").gameObject.SetActive(true);
                before_center.transform.FindChild("StageNamePanel").gameObject.SetActive(true);
            }
            GameObject.Find("UIPanel").transform.FindChild("ExitPanel").gameObject.SetActive(false);
        }
        else if (GameObject.Find("UIRoot2/ExitPanel") != null)
        {
            // Only the first of these two manager types found gets its pause flag cleared.
            if (GameObject.Find("SceneManager").GetComponent<StageManger>() != null)
            {
                GameObject.Find("SceneManager").GetComponent<StageManger>().pause = false;
            }
            else if (GameObject.Find("SceneManager").GetComponent<StageBossManger>() != null)
            {
                GameObject.Find("SceneManager").GetComponent<StageBossManger>().pause = false;
            }
            GameObject.Find("UIRoot2").transform.Find("BlockPanel").gameObject.SetActive(false);

            
            // A visible Lose panel goes back to y 103.7 and Clear to y 136.9; only y changes, and
            // x and z are kept.
            if (GameObject.Find("UIRoot2/Lose") != null && GameObject.Find("UIRoot2/Lose").activeSelf == true)
            {
                Vector3 localpos_temp = GameObject.Find("UIRoot2/Lose").transform.localPosition;
                localpos_temp.y = 103.7f;
                GameObject.Find("UIRoot2/Lose").transform.localPosition = localpos_temp;
            }
            if (GameObject.Find("UIRoot2/Clear") != null && GameObject.Find("UIRoot2/Clear").activeSelf == true)
            {
                Vector3 localpos_temp = GameObject.Find("UIRoot2/Clear").transform.localPosition;
                localpos_temp.y = 136.9f;
                GameObject.Find("UIRoot2/Clear").transform.localPosition = localpos_temp;
            }
            
            GameObject.Find("UIRoot2").transform.FindChild("ExitPanel").gameObject.SetActive(false);
        }
    }
}
