/*
 * Moves the object along its local up axis for two seconds, then reveals one of five targets under
 * CharacterPanel and destroys itself. The target is picked at random but never repeats the one
 * stored last time.
 */
using UnityEngine;
using System.Collections;

public class RocketAct : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Vector3 setVector=new Vector3();
        setVector = transform.localScale;
        setVector.x = 100f;
        setVector.y = 100f;
        transform.localScale = setVector;

        StartCoroutine ("DeleteRC");
    }

    void FixedUpdate(){
        transform.position += transform.up * 0.02f;
    }

    IEnumerator DeleteRC()
    {
        yield return new WaitForSeconds (2.0f);

        int target_num = 0;
        // Range(1, 6) yields 1 to 5, and the zero check forces at least one roll. If the stored
        // value is 3, rolls repeat until 1, 2, 4 or 5 comes up.
        while (PlayerPrefs.GetInt ("target_num", 0) == target_num || target_num == 0) {
            target_num = Random.Range(1, 6);
        }
        PlayerPrefs.SetInt("target_num" , target_num);
        string target_name = "Target_" + target_num;
        
        GameObject.Find ("CharacterPanel").transform.Find (target_name).gameObject.SetActive(true);




        Destroy (gameObject);

    }
}
