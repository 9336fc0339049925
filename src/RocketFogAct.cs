/*
 * Sets its scale to 100 by 100 on start and removes itself whenever Deletefog is called.
 */
using UnityEngine;

public class RocketFogAct : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Vector3 setVector = new Vector3();
        setVector = transform.localScale;
        setVector.x = 100f;
        setVector.y = 100f;
        transform.localScale = setVector;
    }
    public void Deletefog()
    {
        Destroy(gameObject);
    }
   
}
