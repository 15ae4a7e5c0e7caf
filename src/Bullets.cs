/*
 * Pooled projectile handed out by Manager: EnableBullet launches it, and DisableBullet zeroes it
 * and parks it at x = 1000. inUse tells the pool which instances are free. Every contact spawns a
 * debris piece. The bullet lives 0.5 s unless it touches a layer 9 object, the layer Controls.Die
 * gives dead characters.
 */
using UnityEngine;

public class Bullets : MonoBehaviour
{
    public Transform disappearing;

    public bool inUse = false;

    /// <summary>
    /// The shooter's transform; Controls ignores hits from a character's own bullets.
    /// </summary>
    public Transform owner;

    private float life = 0;

	// Use this for initialization
	void Start()
    {
        inUse = false;

        rigidbody.velocity = Vector3.zero;

        collider.enabled = false;
    }
	
	// Update is called once per frame
	void Update()
    {
        life -= Time.deltaTime;
        if (life < 0)
        {
            DisableBullet();
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        Manager.NewDisappearingBullet(transform.position, rigidbody.velocity);

        foreach(ContactPoint contact in coll.contacts)
        {
            if (contact.otherCollider.gameObject.layer == 9)
            {
                DisableBullet();
            }
        }
    }

    public void EnableBullet(Vector3 position, Vector3 direction, Transform bulletOwner)
    {
        owner = bulletOwner;

        life = 0.5f;

        inUse = true;

        collider.enabled = true;

        rigidbody.AddForce(direction * 30, ForceMode.VelocityChange);

        rigidbody.position = position;
    }

    public void DisableBullet()
    {
        inUse = false;

        rigidbody.velocity = Vector3.zero;

        collider.enabled = false;

        rigidbody.position = Vector3.right * 1000;
    }
}
