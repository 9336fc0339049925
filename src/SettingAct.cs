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
        PlayerPrefs.DeleteAll();
        Application.LoadLevel("Logo");
    }
    public void ResetAct_Cencle()
    {
        GameObject.Find("CommonManager").GetComponent<CommonManager>().StageButton_click();
        GameObject.Find("SettingPanel").transform.FindChild("ResetConfirmPanel").gameObject.SetActive(false);
        GameObject.Find("SettingPanel").transform.FindChild("ResetWarningPanel").gameObject.SetActive(false);
    }
}
