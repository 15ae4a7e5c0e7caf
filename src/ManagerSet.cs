/*
 * Prepares Manager's pools when the scene awakes. For bullets, debris and blood it replaces the
 * static list, stores the prefab, creates a folder object and pre-creates 200 instances. Doing
 * this in Awake builds the pools before any Start or shot uses them. Replacing the lists drops
 * entries left from an earlier scene, since static fields outlive level loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerSet : MonoBehaviour
{
    public Transform bullet;
    public Transform disappearingBullet;
    public Transform bloodSpill;

    void Awake()
    {
        Manager.bullets = new List<Bullets>();
        Manager.bullet = bullet;
        Manager.bulletFolder = new GameObject("bulletFolder");
        for (int i = 0; i < 200; i++)
        {
            // Copies are parked one unit apart from x = 1000, and the other pools from 2000 and
            // 3000, so pre-created instances never sit on top of each other.
            var newBullet = (Transform)Instantiate(bullet, Vector3.right * (1000 + (1 * i)), Quaternion.identity);
            newBullet.parent = Manager.bulletFolder.transform;

            Manager.bullets.Add(newBullet.GetComponent<Bullets>());
        }

        Manager.disappearingBullets = new List<Disappearing>();
        Manager.disappearingBullet = disappearingBullet;
        Manager.disappearingBulletFolder = new GameObject("disappearingBulletFolder");
        for (int i = 0; i < 200; i++)
        {
            var newBullet = (Transform)Instantiate(disappearingBullet, Vector3.right * (2000 + (1 * i)), Quaternion.identity);
            newBullet.parent = Manager.disappearingBulletFolder.transform;

            Manager.disappearingBullets.Add(newBullet.GetComponent<Disappearing>());
        }

        Manager.bloodSpills = new List<Disappearing>();
        Manager.bloodSpill = bloodSpill;
        Manager.bloodSpillFolder = new GameObject("bloodSpillFolder");
        for (int i = 0; i < 200; i++)
        {
            var newBullet = (Transform)Instantiate(bloodSpill, Vector3.right * (3000 + (1 * i)), Quaternion.identity);
            newBullet.parent = Manager.bloodSpillFolder.transform;

            Manager.bloodSpills.Add(newBullet.GetComponent<Disappearing>());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
