/*
 * One short test for each job of the game scripts, then the rules those jobs rest on: the
 * example's levels run frame by frame on the engine stand-in, with buttons held as a player would.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the game scripts by loading a level with Engine.Load, then calling Run to hold buttons
/// through Input.Hold and step Engine.Frame, and then asserting on scene objects and on static game
/// state: GUIStuff.score and gameEnded, the Manager pools, Player.AIs and the Levels.Screen text.
/// That state is not reset here, so each test starts by loading its own level. The tests treat 50
/// frames as one second (spawns uses frame / 50), so a frame count divided by 50 gives the game
/// time a test waits. Where a test sets Random.seed before loading, its spawn and jump checks
/// assume that seed.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Runs once, before any test touches the class, so every scene name passed to Engine.Load is
    /// known before the first test.
    /// </summary>
    static GameTests()
    {
        Levels.Register();
    }

    /// <summary>
    /// The buttons are handed to Input.Hold once, before the first frame, and the same array is
    /// used for every frame of this call.
    /// </summary>
    static void Run(int frames, params string[] buttons)
    {
        Input.Hold(buttons);
        for (var i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The tag must belong to an object in the loaded scene, since .transform is read from the
    /// result without a null check.
    /// </summary>
    static Transform Find(string tag) => GameObject.FindGameObjectWithTag(tag).transform;

    /// <summary>
    /// A copy of the ai prefab standing on the floor, its steering off.
    /// </summary>
    static Transform Enemy(float x)
    {
        // The spawn height of 1 matches the y the tutorial test expects for an enemy on the floor.
        var enemy = (Transform)Object.Instantiate(Levels.enemy, new Vector3(x, 1, 0), Quaternion.identity);
        enemy.GetComponent<AI>().enabled = false;
        return enemy;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Vector3.Distance is the straight-line distance, so this allows 0.01 units of error in
        // all three axes together.
        Assert.InRange(Vector3.Distance(expected, actual), 0, 0.01f);
    }

    [Fact]
    public void MenuStartsOnGameWrapsBothWaysLoadsTheChosenLevelAndEscapeQuits()
    {
        Engine.Load("Main");
        // The cursor starts on Game, so one frame with BUTTON held loads that level.
        Run(1, "BUTTON");
        Assert.Equal("Game", Application.loadedLevelName);
        Engine.Load("Main");
        var seen = new List<string>();
        // The menu has two entries, so two presses in either direction bring the cursor back to
        // where it started.
        foreach (var button in new[] { "DOWN", "DOWN", "UP", "UP" })
        {
            Run(1, button);
            seen.Add(Levels.Screen());
        }
        Assert.Equal(new[] { "Tutorial", "Game", "Tutorial", "Game" }.Select(entry => "Main: cursor on " + entry), seen);
        Run(1, "UP");
        // The UP press moves the cursor to Tutorial, and BUTTON2 loads the entry under the cursor,
        // as BUTTON did for Game.
        Run(1, "BUTTON2");
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Engine.Load("Main");
        Run(1, "Escape");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void RoundSurvivedToSixtySecondsShowsWinAndButtonLoadsMain()
    {
        Engine.Load("Game");
        // Each frame, every "ai" object is destroyed before the frame runs, so the player cannot
        // be touched. 3060 frames is 61.2 seconds, just past the sixty the round lasts.
        for (var i = 0; i < 3060; i++)
        {
            foreach (var enemy in GameObject.FindGameObjectsWithTag("ai"))
            {
                Object.Destroy(enemy);
            }
            Run(1);
        }
        Assert.EndsWith("Win", Levels.Screen());
        Assert.Contains("time 00", Levels.Screen());
        Near(new Vector3(0.3f, 0.3f, 15), Levels.gui.FindChild("Scorebox").localPosition);
        Run(1, "BUTTON");
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void EnemiesSpawnFromSixSecondsAtRisingRatesAwayFromThePlayer()
    {
        Random.seed = 1;
        Engine.Load("Game");
        // With the player at x = 20, the test expects every enemy to appear at (-25, 3, 0), on the
        // side away from the player.
        Find("Player").position = new Vector3(20, 1, 0);
        var spawns = new List<(int second, int count)>();
        for (var frame = 1; frame <= 2500; frame++)
        {
            Run(1);
            var enemies = GameObject.FindGameObjectsWithTag("ai");
            foreach (var enemy in enemies)
            {
                Near(new Vector3(-25, 3, 0), enemy.transform.position);
                Object.Destroy(enemy);
            }
            if (enemies.Length > 0)
            {
                // Dividing the frame by 50 gives the whole second of the spawn. Frame 300, for
                // example, counts as second 6.
                spawns.Add((frame / 50, enemies.Length));
            }
        }
        Assert.Equal(new[] { 6, 11, 16, 20, 24, 28, 32, 34, 36 }, spawns.Take(9).Select(s => s.second));
        // The test expects one enemy per spawn before second 16, at most two before second 46, and
        // at most three after that.
        Assert.All(spawns, s => Assert.InRange(s.count, 1, s.second < 16 ? 1 : s.second < 46 ? 2 : 3));
        Assert.Contains(spawns, s => s.count == 2);
        Assert.Contains(spawns, s => s.count == 3);
    }

    [Fact]
    public void ScoreGrowsWithTimeAndNearbyEnemiesAndDigitsShowTimeAndScore()
    {
        Engine.Load("Game");
        // 160 frames is 3.2 seconds, and the time counts down from 60, so the display is expected
        // to read 57.
        Run(160);
        Assert.Contains("time 57 score 000000017", Levels.Screen());
        Enemy(10);
        var before = GUIStuff.score;
        Run(50);
        // The single call to Enemy places one enemy 10 units away. The test expects the 50 frames
        // (one second) to add 5.5 plus 20 × 2.5, checked to one decimal place.
        Assert.Equal(before + 5.5f + 20 * 2.5f, GUIStuff.score, 1);
    }

    [Fact]
    public void DigitsShowAGivenScoreAndSetUVMirrorsTheCell()
    {
        Engine.Load("Game");
        Run(1);
        GUIStuff.score = 12345678;
        Run(1);
        Assert.Contains("score 012345678", Levels.Screen());
        var mesh = new Mesh();
        // With the flag set, the test expects the v values of each pair swapped: the cell from
        // (0.5, 0) with size (0.25, 1) gives v = 1 first and v = 0 second, and u runs from 0.5 to
        // 0.75.
        UVFunctions.SetUV(new Vector2(0.5f, 0), new Vector2(0.25f, 1), true, mesh);
        Assert.Equal(new[] { (0.5f, 1f), (0.5f, 0f), (0.75f, 1f), (0.75f, 0f) }, mesh.uv.Select(p => (p.x, p.y)));
    }

    [Fact]
    public void PlayerMovesJumpsOnlyFromTheFloorFiresTenShotsASecondAndIsCapped()
    {
        Engine.Load("Game");
        Run(5);
        var player = Find("Player");
        var body = player.rigidbody;
        Run(10, "RIGHT");
        // The five frames run earlier let the player settle, and the test expects ten frames of
        // RIGHT to end at x = 3.
        Assert.Equal(3, player.position.x, 2);
        Run(1, "BUTTON2");
        Run(1);
        var rising = body.velocity.y;
        Assert.InRange(rising, 11, 12);
        // This second press comes while the player is in the air, so it must not add speed. Over
        // the two frames the velocity may only fall by 0.5 plus gravity for a 0.02-second step: 2
        // × (0.5 + 0.1962) = 1.3924.
        Run(1, "BUTTON2");
        Run(1);
        Assert.Equal(rising - 2 * (0.5f + 9.81f * 0.02f), body.velocity.y, 3);
        Run(100);
        Run(1, "LEFT");
        // 25 frames is half a second, which at ten shots a second gives the five shots counted
        // next.
        Run(25, "BUTTON");
        Assert.Equal(5, Manager.bullets.Count(b => b.owner == player));
        body.velocity = Vector3.right * 100;
        Run(1);
        // A horizontal speed of 100 is expected to come back capped at 20 after one frame.
        Near(Vector3.right * 20, body.velocity);
    }

    [Fact]
    public void BulletsArePooledFlyFromTheRifleTipForHalfASecondAndStopOnTheDead()
    {
        Engine.Load("Game");
        Run(1);
        Assert.Equal(200, Manager.bullets.Count);
        var player = Find("Player");
        Run(1, "LEFT", "BUTTON");
        var bullet = Manager.bullets[0];
        // The test expects a bullet fired to the left to start 2.1 units from the player, at the
        // rifle tip, moving at speed 30.
        Near(Vector3.left * 30, bullet.rigidbody.velocity);
        Near(player.position + Vector3.left * 2.1f, bullet.transform.position);
        // 26 more frames takes the bullet past half a second. The test then expects it back in the
        // pool, with its position parked at x = 1000.
        Run(26);
        Assert.False(bullet.inUse);
        Assert.Equal(1000, bullet.transform.position.x);
        // The enemy is dead before the shot, so the bullet has to stop on hitting it and leave
        // pieces behind instead of hurting it.
        Enemy(-5).GetComponent<Controls>().Die(Vector3.zero);
        Run(1, "BUTTON");
        Assert.True(bullet.inUse);
        Run(8);
        Assert.False(bullet.inUse);
        Assert.Contains(Manager.disappearingBullets, piece => piece.inUse);
        // With all 200 bullets in use, NewBullet is expected to grow the pool by one and hand out
        // the new slot.
        Manager.bullets.ForEach(b => b.inUse = true);
        Manager.NewBullet(Vector3.zero, Vector3.up, player);
        Assert.Equal(201, Manager.bullets.Count);
        Assert.True(Manager.bullets[200].inUse);
    }

    [Fact]
    public void PiecesFlyForThreeSecondsThenParkAndSpillsComeInFives()
    {
        Engine.Load("Game");
        Run(1);
        // Below the random platforms, which stand from y = 5 to 6.
        Manager.NewDisappearingBullet(Vector3.up * 4, Vector3.right);
        var piece = Manager.disappearingBullets[0];
        // 145 + 7 frames is 3.04 seconds, so the piece is still in use just before three seconds
        // and parked at x = 1000 just after.
        Run(145);
        Assert.True(piece.inUse && piece.transform.position.x > 0 && piece.transform.position.y < 4);
        Run(7);
        Assert.False(piece.inUse);
        Assert.Equal(1000, piece.transform.position.x);
        Manager.NewSpill(Vector3.zero, Vector3.up);
        Assert.Equal(5, Manager.bloodSpills.Count(s => s.inUse));
        // This leaves only slots 5 to 7 free, fewer than the five a spill needs. The test expects
        // each of the next two spills to add five slots, and no free slot to remain.
        Manager.bloodSpills.Skip(8).ToList().ForEach(s => s.inUse = true);
        Manager.NewSpill(Vector3.zero, Vector3.up);
        Assert.Equal(205, Manager.bloodSpills.Count);
        Manager.NewSpill(Vector3.zero, Vector3.up);
        Assert.Equal(210, Manager.bloodSpills.Count);
        Assert.All(Manager.bloodSpills, s => Assert.True(s.inUse));
    }

    [Fact]
    public void SeventhHitKillsFlingsTheHeadStopsTheAIAndRemovesTheBody()
    {
        Engine.Load("Game");
        var enemy = Enemy(10);
        var controls = enemy.GetComponent<Controls>();
        var head = enemy.FindChild("Head");
        Run(1, "RIGHT");
        // Health starts at 7, so this loop stops after six hits. At five spills a hit, that is the
        // 30 checked below.
        while (controls.health > 1)
        {
            Run(1, "BUTTON");
        }
        Assert.Equal(0, enemy.gameObject.layer);
        Assert.Equal(30, Manager.bloodSpills.Count(s => s.inUse));
        // The AI is switched back on so that the test can check that death switches it off.
        enemy.GetComponent<AI>().enabled = true;
        while (controls.health > 0)
        {
            Run(1, "BUTTON");
        }
        Run(1);
        Assert.True(enemy.gameObject.layer == 9 && head.gameObject.layer == 9);
        Assert.Null(head.GetComponent<CharacterJoint>());
        Assert.True(head.rigidbody.velocity.x > 0 && head.rigidbody.useGravity);
        Assert.False(enemy.GetComponent<AI>().enabled);
        // 250 frames is five seconds, after which the dead body is expected to be destroyed and to
        // leave Player.AIs.
        Run(250);
        Assert.True(enemy == null);
        Assert.Empty(Player.AIs);
    }

    [Fact]
    public void OnlyAnotherCharactersActiveBulletHurts()
    {
        Engine.Load("Game");
        var enemy = Enemy(10);
        Run(1);
        // A bullet whose owner is the enemy itself must leave its health at 7. The player's bullet
        // next takes it to 6.
        Manager.NewBullet(enemy.position, Vector3.up, enemy);
        Run(1);
        Assert.Equal(7, enemy.GetComponent<Controls>().health);
        Manager.NewBullet(enemy.position, Vector3.up, Find("Player"));
        Run(1);
        Assert.Equal(6, enemy.GetComponent<Controls>().health);
    }

    [Fact]
    public void TouchingAnEnemyKillsThePlayerAndEndsTheRoundOutsideTheTutorial()
    {
        Engine.Load("Tutorial");
        Run(1);
        Levels.tutorial.ai.position = Find("Player").position + Vector3.right;
        // In the tutorial, touching the enemy must not kill the player.
        Run(2);
        Assert.True(Find("Player").GetComponent<Player>().alive);
        Engine.Load("Game");
        Enemy(1);
        Run(1);
        var player = Find("Player");
        Assert.False(player.GetComponent<Player>().alive);
        Assert.True(GUIStuff.gameEnded && player.gameObject.layer == 9);
        Assert.Equal(20, Manager.bloodSpills.Count(s => s.inUse));
        Assert.EndsWith("GameOver", Levels.Screen());
        // Unlike a dead enemy, the dead player is still expected to exist 300 frames (six seconds)
        // later.
        Run(300);
        Assert.False(player == null);
    }

    [Fact]
    public void EnemyWalksTowardThePlayerJumpsNearItAndIsRegisteredWhileItExists()
    {
        Random.seed = 1;
        Engine.Load("Game");
        var enemy = (Transform)Object.Instantiate(Levels.enemy, new Vector3(-20, 1, 0), Quaternion.identity);
        Assert.Contains(enemy.GetComponent<AI>(), Player.AIs);
        Run(10);
        // With its steering on, the enemy is expected to walk toward the player, from x = -20 to
        // about -17 in ten frames.
        Assert.Equal(-17, enemy.position.x, 1);
        var highest = 0f;
        for (var i = 0; i < 200; i++)
        {
            Run(1);
            highest = System.Math.Max(highest, enemy.position.y);
        }
        Assert.True(highest > 2);
        Object.Destroy(enemy.gameObject);
        Run(1);
        Assert.Empty(Player.AIs);
    }

    [Fact]
    public void CameraFollowsWithItsOffsetHigherInTheTutorialAndEscapeLoadsMain()
    {
        Engine.Load("Game");
        Run(20, "RIGHT");
        Run(100);
        Near(Find("Player").position + new Vector3(0, 3, -20), Find("MainCamera").position);
        Engine.Load("Tutorial");
        Run(100);
        Near(Find("Player").position + new Vector3(0, 7, -20), Find("MainCamera").position);
        Run(1, "Escape");
        Assert.Equal("Main", Application.loadedLevelName);
    }

    [Fact]
    public void TerrainRaisesRunsOfPlatformsUnderOneFolder()
    {
        Engine.Load("Game");
        Run(1);
        var platforms = GameObject.FindGameObjectsWithTag("floor").Select(p => p.transform).Where(p => p.name == "Platform(Clone)").ToList();
        Assert.InRange(platforms.Count, 2, 18);
        Assert.Equal("terrainfolder(Clone)", platforms[0].parent.name);
        Assert.All(platforms, p =>
        {
            Assert.True(p.parent == platforms[0].parent && p.position.y == 5.5f);
            Assert.InRange(p.position.x, -27.5f, 31.5f);
            // Together with the range check, this expects every x to be -27.5 plus a whole number,
            // so the platforms sit on a one-unit grid.
            Assert.Equal(0, (p.position.x + 27.5f) % 1);
        });
    }

    [Fact]
    public void TutorialShowsMessagesHoldsTheEnemyAndReturnsToMainOnceItIsShotDead()
    {
        Engine.Load("Tutorial");
        var tutorial = Levels.tutorial;
        Run(1);
        Near(Find("Player").position + new Vector3(0, 1, -2), tutorial.circle.position);
        Assert.False(tutorial.ai.GetComponent<AI>().enabled);
        Run(400);
        Assert.Contains("message Message1", Levels.Screen());
        Assert.Equal(1000, tutorial.skip.position.y);
        // 1650 frames in all, 33 seconds, is when the fourth message is expected.
        Run(1250);
        Assert.Contains("message Message4", Levels.Screen());
        tutorial.ai.position += Vector3.left * 3;
        Run(2);
        // The enemy pushed 3 units left is expected to be back at x = 10 two frames later, with
        // the circle following it at a (0, 1, -2) offset.
        Near(new Vector3(10, 1, 0), tutorial.ai.position);
        Near(new Vector3(10, 2, -2), tutorial.circle.position);
        // Without the enemy being shot, the tutorial is expected to stay loaded.
        Run(1400);
        Assert.Equal("Tutorial", Application.loadedLevelName);

        Engine.Load("Tutorial");
        Run(1, "RIGHT");
        Run(100, "BUTTON");
        Assert.True(Levels.tutorial.ai.GetComponent<Controls>().health <= 0);
        // After the kill, the level is expected to change between 2840 and 2860 more frames, which
        // is 56.8 to 57.2 seconds.
        Run(2840);
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Run(20);
        Assert.Equal("Main", Application.loadedLevelName);
    }
}
