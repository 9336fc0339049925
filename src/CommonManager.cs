/*
 * Plays the button clip or the stage button clip through the AudioSource on the same object,
 * swapping that clip in before each play.
 */
using UnityEngine;

public class CommonManager : MonoBehaviour {

	public AudioClip button_sound;//ボタンSE
	public AudioClip stage_button_sound;//ステージ・決定ボタンSE

	public void Button_click(){
		PlaySound (button_sound);
	}

	public void StageButton_click(){
		PlaySound (stage_button_sound);
	}

	void PlaySound(AudioClip clip){
		AudioSource audio = GetComponent<AudioSource>();
		audio.clip = clip;
		audio.Play();
	}
}
