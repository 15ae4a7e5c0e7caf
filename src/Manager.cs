/*
 * Static pools of bullets, debris and blood pieces shared by all characters. Each New* call reuses
 * the first instance whose inUse is false. When none is free, it grows the pool with a fresh
 * instance of the stored prefab under the pool's folder object. The prefab and folder fields must
 * be set, as ManagerSet.Awake does, before any New* call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Manager : MonoBehaviour
{
    public static GameObject bulletFolder;
    public static Transform bullet;

    public static GameObject disappearingBulletFolder;
    public static Transform disappearingBullet;

    public static GameObject bloodSpillFolder;
    public static Transform bloodSpill;

    public static List<Bullets> bullets = new List<Bullets>();
    public static List<Disappearing> disappearingBullets = new List<Disappearing>();
    public static List<Disappearing> bloodSpills = new List<Disappearing>();

    public static void NewBullet(Vector3 position, Vector3 direction, Transform owner)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i].inUse == false)
            {
                bullets[i].EnableBullet(position, direction, owner);
                return;
            }
        }

        // Created parked out of view and enabled at once, so the next call will not hand it out
        // again.
        var newBullet = (Transform)Instantiate(bullet, Vector3.right * 1000, Quaternion.identity);
        newBullet.parent = bulletFolder.transform;
        bullets.Add(newBullet.GetComponent<Bullets>());
        bullets[bullets.Count - 1].EnableBullet(position, direction, owner);       
    }


    public static void NewDisappearingBullet(Vector3 position, Vector3 velocity)
    {
        for (int i = 0; i < disappearingBullets.Count; i++)
        {
            if (disappearingBullets[i].inUse == false)
            {
                disappearingBullets[i].EnableBullet(position, velocity);
                return;
            }
        }

        var newBullet = (Transform)Instantiate(disappearingBullet, Vector3.right * 2000, Quaternion.identity);
        newBullet.parent = disappearingBulletFolder.transform;
        disappearingBullets.Add(newBullet.GetComponent<Disappearing>());
        disappearingBullets[disappearingBullets.Count - 1].EnableBullet(position, velocity);
    }

    public static void NewSpill(Vector3 position, Vector3 velocity)
    {
        // Each of five passes enables free spills until five in total have come from the pool. A
        // pass that stops short adds one new spill, which spillCount does not count. With no free
        // spills, five new ones are made; with three free, those three plus five new ones are
        // enabled.
        var spillCount = 0;
        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < bloodSpills.Count; i++)
            {
                if (bloodSpills[i].inUse == false)
                {
                    bloodSpills[i].EnableBullet(position, velocity);
                    spillCount++;
                    if (spillCount >= 5)
                    {
                        return;
                    }
                }
            }

            var newBullet = (Transform)Instantiate(bloodSpill, Vector3.right * 3000, Quaternion.identity);
            newBullet.parent = bloodSpillFolder.transform;
            bloodSpills.Add(newBullet.GetComponent<Disappearing>());
            bloodSpills[bloodSpills.Count - 1].EnableBullet(position, velocity);
        }
    }
}
