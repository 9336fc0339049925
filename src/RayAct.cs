/*
 * Removes its own game object 0.3 seconds after it starts, so each instance lives only briefly.
 */
using UnityEngine;
using System.Collections;

public class RayAct : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine ("RayDestroy");
    }

    IEnumerator RayDestroy()
    {
        yield return new WaitForSeconds(0.3f);
    Destroy(gameObject);
    }

}
