/*
 * Short-lived physics piece that Manager pools for both bullet debris and blood. EnableBullet
 * places it with a given velocity and turns on gravity and collision. Three seconds later
 * DisableBullet zeroes it, turns both off and parks it at x = 1000. inUse marks whether the pool
 * may hand it out.
 */
using UnityEngine;

public class Disappearing : MonoBehaviour
{
    float timer = 3;

    public bool inUse;

    // Use this for initialization
    void Start()
    {
        inUse = false;

        rigidbody.velocity = Vector3.zero;

        rigidbody.useGravity = false;

        collider.enabled = false;
    }

    // Update is called once per frame
    void Update()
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

        timer = 3;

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

        rigidbody.position = Vector3.right * 1000;
    }
}
