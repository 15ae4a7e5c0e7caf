/*
 * Drives a two-entry menu: UP and DOWN move a cursor that wraps between entry 0 (Tutorial) and
 * entry 1 (Game). Either action button loads the selected scene, and Escape quits unless running
 * in the web player.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public Transform cursor;

    /// <summary>
    /// Starts on the Game entry; the cursor object keeps its placed position until the first UP or
    /// DOWN press.
    /// </summary>
    private int cursorPosition = 1;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (Input.GetButtonDown("DOWN"))
        {
            MoveCursor(cursorPosition + 1);
        }
        if (Input.GetButtonDown("UP"))
        {
            MoveCursor(cursorPosition - 1);
        }
        if (Input.GetButtonDown("BUTTON") || Input.GetButtonDown("BUTTON2"))
        {
            SwitchLevel();
        }
        if (Input.GetKeyDown(KeyCode.Escape) && !Application.isWebPlayer)
        {
            Application.Quit();
        }
	}

    private void MoveCursor(int newPosition)
    {
        // Wrap-around: -1 becomes 1 and 2 becomes 0, so with two entries either key toggles.
        if (newPosition <= -1)
        {
            newPosition = 1;
        }
        if (newPosition >= 2)
        {
            newPosition = 0;
        }

        cursorPosition = newPosition;

        switch (cursorPosition)
        {
            case 0:
                cursor.transform.position = Vector3.left * 3 + Vector3.down * 1.6f;
                break;
            case 1:
                cursor.transform.position = Vector3.left * 3 + Vector3.down * 3.7f;
                break;
        }
    }

    private void SwitchLevel()
    {
        switch (cursorPosition)
        {
            case 0:
                // Play tutorial
                Application.LoadLevel("Tutorial");
                break;
            case 1:
                // Play game
                Application.LoadLevel("Game");
                break;
        }
    }
}
