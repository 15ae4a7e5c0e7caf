/*
 * Builds random raised terrain at start. Six runs of 2 or 3 adjacent columns are marked among 60;
 * overlapping runs merge and runs are clipped at the last column. A platform goes at each marked
 * column, at x = -27.5 + index (so -27.5 to 31.5) and y = 5.5, all under one folder object.
 */
using UnityEngine;

public class LevelCreation : MonoBehaviour
{
    public Transform platform;

	// Use this for initialization
	void Start ()
    {
        // Create uneven terrain

        var change = new bool[60];
        for (int i = 0; i < 60; i++)
        {
            change[i] = false;
        }

        for (int i = 0; i < 6; i++)
        {
            var start = Random.Range(0, 60);
            var length = Random.Range(2, 4);

            for (int j = 0; j < length; j++)
            {
                if (start + j >= 60)
                {
                    break;
                }

                change[start + j] = true;
            }
        }

        // Setup terrain parent
        var terrainFolder = (GameObject)Instantiate(new GameObject("terrainfolder"), Vector3.zero, Quaternion.identity);

        for (int i = 0; i < 60; i++)
        {
            if (change[i])
            {
                var newPlat = (Transform)Instantiate(platform, new Vector3(-27.5f + i, 5.5f, 0), Quaternion.identity);
                newPlat.parent = terrainFolder.transform;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
}
