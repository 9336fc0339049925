/*
 * A vertically flipped rocket that explodes once when it touches a Ground or Knight trigger. It
 * spawns BoomEff2 slightly below itself under CharacterPanel, then destroys itself.
 */
using UnityEngine;

public class RocketAct2 : MonoBehaviour {
    float hp = 10.0f;
    /// <summary>
    /// Stops a second trigger contact, arriving before Destroy takes effect, from spawning another
    /// effect.
    /// </summary>
    bool boom_flug = false;
    // Use this for initialization
    void Start()
    {
        Vector3 setVector = new Vector3();
        setVector = transform.localScale;
        setVector.x = 100f;
        // The negative y scale mirrors the object vertically.
        setVector.y = -100f;
        transform.localScale = setVector;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if ((col.tag == "Ground" || col.tag == "Knight") && !boom_flug)
        {
            boom_flug = true;
            BoomStart();
        }
    }

    void BoomStart()
    {
        GameObject Boomeff = Resources.Load("Prefabs/Boss/BoomEff2") as GameObject;
        Vector3 boom_pos = transform.position;
        boom_pos.y -= 0.05f;
        GameObject Boomobj = Instantiate(Boomeff, boom_pos, transform.rotation) as GameObject;
        Boomobj.transform.parent = GameObject.Find("CharacterPanel").transform;
        Destroy(gameObject);
    }
}
