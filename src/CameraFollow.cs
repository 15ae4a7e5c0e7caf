/*
 * Eases the camera toward the player plus an offset each physics step with SmoothDamp (about 0.2 s
 * lag), uses a higher offset in the Tutorial level, and loads Main while Escape is held.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform player;

    Vector3 offset = Vector3.up * 3 + Vector3.back * 20;

    private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start ()
    {
	    if (Application.loadedLevelName == "Tutorial")
        {
            offset = Vector3.up * 7 + Vector3.back * 20;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.LoadLevel("Main");
        }
	}

    void FixedUpdate()
    {
        transform.position = Vector3.SmoothDamp(transform.position, player.position + offset, ref velocity, 0.2f);
    }
}
