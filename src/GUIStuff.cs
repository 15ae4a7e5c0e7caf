/*
 * Runs a 60-second round, spawning copies of the ai prefab at a rising rate. It draws the
 * remaining time and the score as digit sprites by shifting each quad's UVs. Once time passes 60,
 * it shows Win or GameOver depending on whether the Player-tagged object is alive, and either
 * action button returns to Main. score and gameEnded are static, so Start resets them because they
 * survive level loads.
 */
using UnityEngine;

public class GUIStuff : MonoBehaviour
{
    public Transform ai;
    public static float score = 0;

    public Transform[] timeNumbers;
    public Transform[] scoreNumbers;

    public static bool gameEnded = false;

    /// <summary>
    /// Starts at -1, so the first spawn (time &gt; 5) comes about six seconds into the round.
    /// </summary>
    private float time = -1;

    private float next = 5;

    public float gameEndedTimer = 2;

	// Use this for initialization
	void Start ()
    {
        gameEnded = false;

        score = 0;

        timeNumbers = new Transform[2];

        timeNumbers[0] = transform.FindChild("Timebox/Time0");
        timeNumbers[1] = transform.FindChild("Timebox/Time1");

        scoreNumbers = new Transform[9];

        for (int i = 0; i < 9; i++)
        {
            scoreNumbers[i] = transform.FindChild("Scorebox/Score" + i);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!gameEnded)
        {
            time += Time.deltaTime;
            // Gaps between spawns are 5 s, then 4 s after 15 s and 2 s after 30 s. After 15 s an
            // extra spawn comes 40% of the time, plus a further 50% chance after 45 s. Example: a
            // spawn at time 31 sets next to 31 + 5 − 1 − 2 = 33.
            if (time > next)
            {
                Instantiate(ai, RandomPosition(), Quaternion.identity);
                next = time + 5;
                if (time > 15)
                {
                    next -= 1;
                    if (Random.Range(0, 100) <= 40)
                    {
                        Instantiate(ai, RandomPosition(), Quaternion.identity);
                    }
                }
                if (time > 30)
                {
                    next -= 2;
                }
                if (time > 45)
                {
                    if (Random.Range(0, 100) <= 50)
                    {
                        Instantiate(ai, RandomPosition(), Quaternion.identity);
                    }
                }
            }

            if (time > 60)
            {
                gameEnded = true;
            }

            // Digits are columns of 48-pixel cells; with 37.4 s left, cell 7 goes to Time0 and
            // cell 3 to Time1.
            var gameTime = 60 - time;
            UVFunctions.SetUVByPixelSizes(new Vector2((int)gameTime % 10, 0), new Vector2(48, 48), false, timeNumbers[0].GetComponent<MeshFilter>().mesh, timeNumbers[0].renderer.material.mainTexture);
            UVFunctions.SetUVByPixelSizes(new Vector2((int)gameTime / 10, 0), new Vector2(48, 48), false, timeNumbers[1].GetComponent<MeshFilter>().mesh, timeNumbers[1].renderer.material.mainTexture);

            // Surely theres a better way to do this
            var divs = 100000000;
            // Score0 shows the hundred-millions digit down to Score7 for tens, and Score8 takes
            // units below. For score 1234 at i = 7, divs = 10: 1234 % 100 = 34, and 34 / 10 = 3.4
            // gives digit 3.
            for (int i = 0; i < 8; i++)
            {
                UVFunctions.SetUVByPixelSizes(new Vector2((int)((score % (divs * 10)) / divs), 0), new Vector2(48, 48), false, scoreNumbers[i].GetComponent<MeshFilter>().mesh, scoreNumbers[i].renderer.material.mainTexture);
                divs /= 10;
            }
            UVFunctions.SetUVByPixelSizes(new Vector2((int)score % 10, 0), new Vector2(48, 48), false, scoreNumbers[8].GetComponent<MeshFilter>().mesh, scoreNumbers[8].renderer.material.mainTexture);
        }
        else
        {
            if (GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().alive)
            {
                transform.FindChild("Win").transform.localPosition = new Vector3(0, 3, 15);
            }
            else
            {
                transform.FindChild("GameOver").transform.localPosition = new Vector3(0, 3, 15);
            }
            transform.FindChild("Scorebox").transform.localPosition = new Vector3(0.3f, 0.3f, 15);

            gameEndedTimer -= Time.deltaTime;
            if (Input.GetButtonDown("BUTTON") || Input.GetButtonDown("BUTTON2"))
            {
                Application.LoadLevel("Main");
            }
        }
	}

    private Vector3 RandomPosition()
    {
        var pos = Vector3.zero;
        // Zero marks "not found yet". Each candidate is 25 units left or right at height 3 and is
        // redrawn while it lies within 15 units of the player.
        while (pos == Vector3.zero)
        {
            switch (Random.Range(0,2))
            {
                case 0:
                    pos = Vector3.left * 25;
                    break;
                case 1:
                    pos = Vector3.right * 25;
                    break;
            }
            pos += Vector3.up * 3;
            if (Vector3.Distance(GameObject.FindGameObjectWithTag("Player").transform.position, pos) < 15)
            {
                pos = Vector3.zero;
            }
        }

        return pos;
    }
}
