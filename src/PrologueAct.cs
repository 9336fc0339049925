/*
 * Runs the prologue scene. Go_Lobby starts a timed chain that fades out "Label" and then loads
 * Loading_Lobby. The skip button jumps straight to Lobby_title_first. Both exits store tutorial=1
 * first. Label_Stop separately fades in the scrolling label after two seconds.
 */
using UnityEngine;
using System.Collections;

public class PrologueAct : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The DebugReset control under UIRoot is only switched on in development builds.
        if (Debug.isDebugBuild)
        {
            GameObject.Find("UIRoot").transform.FindChild("DebugReset").gameObject.SetActive(true);
        }
    }

    public void Go_Lobby()
    {
        StartCoroutine("Go_Lobby2");
    }

    IEnumerator Go_Lobby2()
    {

        // Ten seconds pass in all: five here before the fade, then five more in Go_Lobby3.
        yield return new WaitForSeconds(5.0f);
        GameObject.Find("Label").GetComponent<TweenAlpha>().PlayReverse();
        StartCoroutine("Go_Lobby3");
    }

    IEnumerator Go_Lobby3()
    {
        yield return new WaitForSeconds(5.0f);
        PlayerPrefs.SetInt("tutorial", 1);
        Application.LoadLevel("Loading_Lobby");
    }

    public void SkipBtn_Click()
    {
        PlayerPrefs.SetInt("tutorial", 1);
        Application.LoadLevel("Lobby_title_first");
    }

    public void Label_Stop()
    {
        StartCoroutine("Label_Alpha_play");
    }

    IEnumerator Label_Alpha_play()
    {
        yield return new WaitForSeconds(2.0f);
        GameObject.Find("Scroll View/Label").GetComponent<TweenAlpha>().Play();
    }
}
