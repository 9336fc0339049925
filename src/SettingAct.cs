/*
 * Handles the settings panel. It runs a two-step reset flow: the warning panel, then the confirm
 * panel, then wiping all PlayerPrefs and loading the Logo scene. It also keeps a mute toggle in
 * PlayerPrefs. Each reset-flow handler first calls CommonManager.StageButton_click.
 */
using UnityEngine;

public class SettingAct : MonoBehaviour {

    public void Reset_Click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        GameObject.Find("SettingPanel").transform.FindChild("ResetWarningPanel").gameObject.SetActive(true);
    }

    public void Warning_Close()
    {

        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        GameObject.Find("SettingPanel").transform.FindChild("ResetWarningPanel").gameObject.SetActive(false);
    }

    public void Reset_OK_Click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        GameObject.Find("SettingPanel").transform.FindChild("ResetConfirmPanel").gameObject.SetActive(true);
    }

    public void ResetAct_Click()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        // DeleteAll also clears set_mute and every other saved key, so the game restarts from Logo
        // with default state.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel("Logo");
    }
    public void ResetAct_Cencle()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        // Both panels are closed, since the confirm panel is opened while the warning panel is
        // still active.
        GameObject.Find("SettingPanel").transform.FindChild("ResetConfirmPanel").gameObject.SetActive(false);
        GameObject.Find("SettingPanel").transform.FindChild("ResetWarningPanel").gameObject.SetActive(false);
    }

    public void Sound_click()
    {
        // set_mute defaults to 0 (sound on), so the first press mutes: it stores 1, sets the
        // global volume to 0 and swaps the button sprite.
        if (PlayerPrefs.GetInt("set_mute", 0) == 1)
        {
            PlayerPrefs.SetInt("set_mute", 0);
            AudioListener.volume = 1;
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOn";
        }
        else
        {
            PlayerPrefs.SetInt("set_mute", 1);
            AudioListener.volume = 0;
            GameObject.Find("Sound").GetComponent<UISprite>().spriteName = "Button_SoundOff";
        }
    }
}
