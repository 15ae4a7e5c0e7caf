/*
 * Adds score each frame while the player is alive, steers the player and rifle from direction
 * buttons, and ends the round when the player touches an enemy. The per-frame score is a flat
 * time-based amount plus a bonus for every AI registered in the shared static list that is within
 * 30 units. Movement, jumping, shooting and dying are passed on to the Controls component found in
 * Awake. The first collision with an "ai"-tagged object outside the Tutorial scene sprays four
 * spills, kills the player and sets the global game-ended flag.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Shared static registry read by Update; the player only reads it.
    /// </summary>
    public static System.Collections.Generic.List<AI> AIs = new System.Collections.Generic.List<AI>();
    Controls controls;
    Transform rifle;
    public bool alive = true;
    Vector3 shotDirection = Vector3.zero;
    bool jumpPressed;

    void Awake()
    {
        controls = transform.GetComponent<Controls>();
        rifle = transform.FindChild("Rifle");
    }

	void Start ()
    {
	}
	

	void Update ()
    {
        // A press shows only in this frame's Update, which may come without a physics step, so
        // FixedUpdate takes it from this flag.
        if (Input.GetButtonDown("BUTTON2"))
        {
            jumpPressed = true;
        }
        if( alive )
        {
            foreach( AI a in AIs ) 
            {
                // Proximity bonus rises linearly as an enemy gets closer and is zero beyond 30
                // units. Example: at 10 units, 30 - 10 = 20, times 2.5 per second gives 50 points
                // per second from that enemy.
                float distance = 30 - Vector3.Distance(a.transform.position, transform.position);                
                if ( distance > 0 )
                {
                    distance *= Time.deltaTime * 2.5f;
                    GUIStuff.score += distance;
                }                
            }
            GUIStuff.score += Time.deltaTime * 5.5f;
        }
        // Runs every frame, whether or not the player is alive.
        controls.deathTimer.enabled = false;
	}

    void FixedUpdate()
    {
        if( alive )
        {
            if( Input.GetButton("LEFT") || Input.GetButton("RIGHT") || Input.GetButton("UP") || Input.GetButton("DOWN"))
            {
                // Reset only while a direction is held, so after release the last aim is kept for
                // shooting. Opposite buttons cancel out: LEFT plus RIGHT gives zero, which blocks
                // the shot check below.
                shotDirection = Vector3.zero;
                if( Input.GetButton("LEFT") )
                {
                    shotDirection += Vector3.left;
                    controls.Left();
                }
                if (Input.GetButton("RIGHT"))
                {
                    shotDirection += Vector3.right;
                    controls.Right();
                }
                if (Input.GetButton("UP"))
                {
                    shotDirection += Vector3.up;
                }
                if (Input.GetButton("DOWN"))
                {
                    shotDirection += Vector3.down;
                }

                // Diagonals are not normalized; the rifle just looks at a point 10 direction-units
                // away.
                rifle.transform.LookAt(transform.position + shotDirection * 10);
            }
            if (jumpPressed && controls.isGrounded)
            {
                controls.Jump();
            }
            jumpPressed = false;
            if (Input.GetButton("BUTTON") && controls.CanShot() && shotDirection != Vector3.zero)
            {
                controls.Shot(shotDirection);
            }            
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        // The gameEnded check lets only the first enemy contact end the round.
        if (Application.loadedLevelName != "Tutorial" && !GUIStuff.gameEnded)
        {
            foreach (ContactPoint contact in coll.contacts) 
            {
                if (contact.otherCollider.transform.tag == "ai")
                {
                    Debug.Log("LOSE!");
                    for (int i = 0; i < 4; i++)
                    {
                        Manager.NewSpill(transform.position, contact.normal);
                    }
                    // Knockback goes opposite to the contact normal.
                    controls.Die(-contact.normal);
                    alive = false;
                    GUIStuff.gameEnded = true;
                    // Stops after one enemy contact so spills and death are not repeated for the
                    // same collision.
                    break;
                }
            }
        }
    }
}
