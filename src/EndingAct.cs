/*
 * Sets the Ending pref to 0 and Ending_once to 1, then loads Lobby2_ending.
 */
using UnityEngine;

public class EndingAct : MonoBehaviour
{
    public void Go_Lobby()
    {
        PlayerPrefs.SetInt("Ending", 0);
        PlayerPrefs.SetInt("Ending_once", 1);
        Application.LoadLevel("Lobby2_ending");
    }
}
