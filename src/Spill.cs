/*
 * A reusable debris piece: EnableBullet puts it in place and launches it, and its timer calls
 * DisableBullet once two seconds have passed. DisableBullet turns off gravity, collision and
 * motion and moves the piece to x = 3000, clearing inUse.
 */
using UnityEngine;

public class Spill : MonoBehaviour
{
    public bool inUse = true;
    float timer = 2;

	void Start ()
    {	
	}	

	void Update ()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        { 
            DisableBullet();
        }
	}

    public void EnableBullet(Vector3 position, Vector3 velocity)
    {
        inUse = true;
        timer = 2;
        rigidbody.useGravity = true;
        collider.enabled = true;
        rigidbody.position = position;
        rigidbody.velocity = velocity;
    }

    public void DisableBullet()
    {
        inUse = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.useGravity = false;
        collider.enabled = false;
        rigidbody.position = Vector3.right * 3000;
    }
}
