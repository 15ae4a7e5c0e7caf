/*
 * Steers a computer-controlled character each physics step through its Controls component. It
 * walks toward the nearest other Player-tagged object and jumps now and then when close. When it
 * stops making horizontal progress near the target, it backs away for about a second. Awake adds
 * the instance to Player.AIs and OnDestroy removes it. The target list is filled once in Start, so
 * Player-tagged objects that appear after that are never chased.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour
{
    private Controls controls;

    private List<GameObject> players = new List<GameObject>();

    /// <summary>
    /// Seconds left before the next jump is allowed; a jump fires only once this drops below zero.
    /// </summary>
    private float randomJump = 2;

    /// <summary>
    /// Reference x position for stuck detection, replaced whenever the character has moved at least
    /// 2 units from it.
    /// </summary>
    private Vector3 previousPosition;
    private float moveTime;
    private float stuckTime;
    private bool stuck;

    void Awake()
    {
        controls = transform.GetComponent<Controls>();

        Player.AIs.Add(this);
    }

    // Use this for initialization
    void Start()
    {
        var newPlayers = GameObject.FindGameObjectsWithTag("Player");

        foreach (var p in newPlayers)
        {
            if (p != gameObject)
                players.Add(p);
        }

        // About one AI in five waits 30 seconds instead of 2 before its first jump.
        if (Random.Range(0, 100) < 20)
            randomJump = 30;
    }

    void FixedUpdate()
    {
        var target = FindNearest();
        var horizontalDistance = Mathf.Abs(transform.position.x - target.transform.position.x);

        if (stuck == false)
        {
            if (target.transform.position.x < transform.position.x)
            {
                controls.Left();
            }
            if (target.transform.position.x > transform.position.x)
            {
                controls.Right();
            }
            if (horizontalDistance < 18 && randomJump < 0)
            {
                // The wait after a jump is 1 to 4.5 seconds.
                randomJump = Random.Range(1, 4.5f);
                controls.Jump();
            }
            randomJump -= Time.deltaTime;
        }
        else if (stuck == true)
        {
            // While stuck, steering is reversed so the character moves away from the target until
            // moveTime runs out.
            if (target.transform.position.x > transform.position.x)
            {
                controls.Left();
            }
            if (target.transform.position.x < transform.position.x)
            {
                controls.Right();
            }

            moveTime -= Time.deltaTime;
            if (moveTime <= 0)
                stuck = false;
        }

            // This check runs only within 3 units of the target. If x has moved less than 2 units
            // from previousPosition for over 0.5 s, an unstick phase of 0.95 to 1.25 s starts. If
            // the target is higher, randomJump becomes 0. It is not counted down while stuck, so 0
            // < 0 fails on the first step afterward, and the jump comes on the second step if the
            // target is within 18 units.
            if (horizontalDistance < 3)
            {
                horizontalDistance = Mathf.Abs(transform.position.x - previousPosition.x);
                if (horizontalDistance < 2)
                {
                    stuckTime += Time.deltaTime;
                    if (stuckTime > 0.5f)
                    {
                        stuckTime = 0;
                        moveTime = 0.75f + (Random.Range(0.2f, 0.5f));
                        stuck = true;
                        if (target.transform.position.y > transform.position.y)
                            randomJump = 0;
                    }
                }
                else
                {
                    stuckTime = 0;
                    previousPosition = transform.position;
                }
            }
    }

    /// <summary>
    /// Returns the closest listed object by 3D distance, or null if the list is empty or nothing is
    /// within 10000 units.
    /// </summary>
    GameObject FindNearest()
    {
        GameObject nearest = null;
        var distance = 10000f;

        foreach (var p in players)
        {
            if (Vector3.Distance(transform.position, p.transform.position) < distance)
            {
                distance = Vector3.Distance(transform.position, p.transform.position);

                nearest = p;
            }
        }

        return nearest;
    }

    void OnDestroy()
    {
        Player.AIs.Remove(this);
    }
}
