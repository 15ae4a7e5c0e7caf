/*
 * Handles movement, shooting, health and death for a character; AI drives it through Left, Right,
 * Jump and Shot. Each physics step caps speed at 20 and pushes the body down. A 0.1 s cooldown
 * limits firing to ten shots per second. Each contact with another character's active bullet
 * spawns blood and costs one health. At zero health, Die detaches the head, flings both parts and
 * starts DeathTimer, which removes the body.
 */
using UnityEngine;

public class Controls : MonoBehaviour
{
    public float shotTimer = 0;
    public float moveSpeed = 15;

    public int health = 7;

    public Rigidbody bullet;

    public Transform rifleTip;

    public bool isGrounded = false;

    public DeathTimer deathTimer;

    public Transform head;


    // Use this for initialization
    void Awake()
    {
        rifleTip = transform.FindChild("Rifle/RifleProp/RifleTip");

        head = transform.FindChild("Head");

        deathTimer = transform.GetComponent<DeathTimer>();

        // Kept off so the five-second removal countdown starts only when Die enables it.
        deathTimer.enabled = false;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        shotTimer -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        // Clamp the speed
        if (rigidbody.velocity.magnitude > 20)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * 20;
        }

        // Add downforce, as that's how Spelunky likes it
        rigidbody.AddForce(Vector3.down * 10, ForceMode.Impulse);
    }

    public void Left()
    {
        // Moves moveSpeed × step time; when called from FixedUpdate at a 0.02 s step, that is 0.3
        // units.
        rigidbody.MovePosition(rigidbody.position + Vector3.left * moveSpeed * Time.deltaTime);
    }

    public void Right()
    {
        rigidbody.MovePosition(rigidbody.position + Vector3.right  * moveSpeed * Time.deltaTime);
    }

    public void Jump()
    {
        rigidbody.AddForce(Vector3.up * 12, ForceMode.VelocityChange);

        isGrounded = false;
    }

    public void Shot(Vector3 shotDirection)
    {
        if (shotTimer <= 0)
        {
            shotTimer = 0.1f;

            Manager.NewBullet(rifleTip.position, shotDirection, transform);
        }
    }

    public bool CanShot()
    {
        if (shotTimer <= 0)
            return true;
        else
            return false;
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.transform.tag == "floor") 
            isGrounded = true;

        foreach (var contact in coll.contacts)
        {
            // The name matches instantiated copies of the bullet prefab. Pooled bullets that are
            // idle or fired by this character are ignored, and the break limits damage to one hit
            // per collision.
            if (contact.otherCollider.transform.name == "Bullet(Clone)" &&
                contact.otherCollider.transform.GetComponent<Bullets>().inUse && contact.otherCollider.transform.GetComponent<Bullets>().owner != transform)
            {
                Manager.NewSpill(contact.point, contact.normal);

                // Starting from 7, the seventh hit calls Die.
                health--;
                if (health <= 0)
                {
                    Die(contact.normal);
                }
                break;
            }
        }
    }

    void OnCollisionExit(Collision coll)
    {
        if (coll.transform.tag == "floor") isGrounded = false;
    }

    public void Die(Vector3 impact)
    {
        var head = transform.FindChild("Head");

        // Removing the joint lets the head fall and fly off on its own rigidbody.
        Destroy(head.GetComponent<CharacterJoint>());

        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        rigidbody.AddForce(impact * 15, ForceMode.VelocityChange);

        head.rigidbody.useGravity = true;
        head.rigidbody.AddForce(impact * 10, ForceMode.VelocityChange);

        // Layer 9 makes bullets that touch the corpse disable themselves in
        // Bullets.OnCollisionEnter.
        gameObject.layer = 9;
        head.gameObject.layer = 9;

        var ai = this.GetComponent<AI>();
        if (ai != null)
        {
            ai.enabled = false;
        }

        deathTimer.enabled = true;
    }
}
