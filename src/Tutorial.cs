/*
 * Runs the tutorial as a clock split into 8-second phases, changing the main message texture at
 * each phase boundary. A highlight circle follows the player and then a practice AI, whose AI
 * script is turned off at start. From 32 to 56 seconds the enemy is held at a fixed spot while its
 * health is above zero. After 59 seconds, once the enemy object is gone, the Main level loads.
 * Because the bounds are strict, nothing in a window changes on the frame where the timer equals a
 * multiple of 8 exactly.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public Texture[] tutorialMessages;
    const int timeToWait = 8;
    public Transform mainMessage, skip, circle, player, ai;
    public float timer;

	void Start ()
    {
        skip = transform.FindChild("Exit");
        circle = transform.FindChild("Circle");
        mainMessage = transform.FindChild("MainMessage");        
        // With its AI script off, the practice enemy only moves when this script moves it.
        ai.GetComponent<AI>().enabled = false;
    }

	void Update ()
	{
        timer += Time.deltaTime;
        if (timer > timeToWait && timer < timeToWait * 2)
        {
            // From 8 seconds on, the skip prompt is moved far off-screen.
            skip.transform.position = Vector3.up * 1000;
            mainMessage.transform.localPosition = Vector3.up * 3.5f + Vector3.forward * 18;
            mainMessage.renderer.material.mainTexture = tutorialMessages[1];
        }
        if (timer > timeToWait * 2 && timer < timeToWait * 3)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[2];
        }
        if (timer > timeToWait * 3 && timer < timeToWait * 4)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[3];
        }
        if (timer > timeToWait * 4 && timer < timeToWait * 5)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[4];
        }
        // Keeps the practice enemy at a fixed point next to this object until it is killed, from
        // 32 to 56 seconds.
        if (timer > timeToWait * 4 && timer < timeToWait * 7 && ai != null && ai.GetComponent<Controls>().health > 0)
        {
            ai.transform.position = transform.position + Vector3.forward * 20 + Vector3.down * 6.95f + Vector3.right * 5;
        }
        if (timer > timeToWait * 5 && timer < timeToWait * 6)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[5];
        }
        if (timer > timeToWait * 6 && timer < timeToWait * 7)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[6];
        }
        if (timer > timeToWait * 7)
        {
            mainMessage.renderer.material.mainTexture = tutorialMessages[7];
        }
        // The 3-second grace period runs past the final message; the level loads only once the
        // enemy has been destroyed.
        if (timer > timeToWait * 7 + 3 && ai == null)
        {
            Application.LoadLevel("Main");
        }
    }

    void FixedUpdate()
    {
        // Circle highlights the player for the first 32 seconds, then the living enemy.
        if (timer < timeToWait * 4)
        {
            circle.transform.position = player.transform.position + Vector3.back * 2 + Vector3.up;            
        }
        else if (ai != null && ai.GetComponent<Controls>().health > 0)
        {
            circle.transform.position = ai.transform.position + Vector3.back * 2 + Vector3.up;
        }
        // Hides the circle after 48 seconds or once the enemy is gone or dead. The null check
        // comes first, so GetComponent is never called on a missing enemy.
        if (timer > timeToWait * 6 || ai == null || ai.GetComponent<Controls>().health <= 0)
        {
            circle.transform.position = Vector3.up * 2000;
        }
        // Spins 5 degrees per physics step whether it is shown or hidden.
        circle.transform.Rotate(Vector3.forward, 5);
    }
}
