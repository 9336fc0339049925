/*
 * Chooses which lobby scene to load from saved progress. Tutorial steps are checked first, then
 * the ending flag, then stage progress.
 */
using UnityEngine;

public class LoadingAct_Lobby : MonoBehaviour {

	void Start () {
		if(PlayerPrefs.GetInt("tutorial",0) == 1){
			Application.LoadLevel("Lobby_title_first");
		}else if(PlayerPrefs.GetInt("tutorial",0) == 2){
			Application.LoadLevel("Lobby_title_first");
			
		}else if(PlayerPrefs.GetInt("tutorial",0) == 3){
			Application.LoadLevel("Lobby_first");
		}else if(PlayerPrefs.GetInt("Ending",0) == 1){
			Application.LoadLevel("Ending");
		}else{ // 튜토리얼 끝난후
			// From stage 111 on, Lobby2_first loads when the current stage is 111 or lobby2_flug
			// is 1, otherwise Lobby2 loads. Earlier progress loads Lobby.
			if(PlayerPrefs.GetInt("n_stage_id",11) >= 111){ //2지역으로 넘어후 1-5 클리히후
				if(PlayerPrefs.GetInt("c_stage_id",11) == 111 || PlayerPrefs.GetInt("lobby2_flug",0) == 1){
					// 오프닝 연출 필요시...
					Application.LoadLevel("Lobby2_first");
				}else{
					// 그냥 loby2
					Application.LoadLevel("Lobby2");
				}
				
			}else{
				// 튜토리얼 end
				Application.LoadLevel("Lobby"); 
				
			}
		}
	}
}
