/*
 * Once Controls.Die enables it, counts five seconds and then destroys its GameObject.
 */
using UnityEngine;

public class DeathTimer : MonoBehaviour
{
    float timer = 5;

	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            Destroy(gameObject);
        }
	}
}
