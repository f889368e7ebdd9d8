/*
 * Runs each game job end to end: a test loads a scene with Host.Load, drives it with command
 * strings through Run, and then checks positions, animator parameters, slider values, render
 * colours, log text or the active scene name. Every test starts with its own Host.Load. Logged
 * wraps Run to capture console output. AssertCaught, Colours and Gap hold the checks that several
 * tests share.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one scene for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game, played as the example plays it: its scenes, its typed commands, its frames.</summary>
public class JobTests
{
    /// <summary>
    /// Tests treat a null result as proof that an object is gone or not yet shown, such as Beam
    /// after the flash or LightPower before its prompt.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    static void Run(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    /// <summary>
    /// Captures what is written to Console.Out while the commands run. The finally restores the
    /// previous writer even when a command throws, so later tests still write to the real console.
    /// </summary>
    static string Logged(params string[] commands)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// The state a capture leaves behind: Amy hidden, the given bar at 0 and the named scene. The
    /// tutorial passes "tutorial" because a capture there keeps the scene, while the level passes
    /// "GAME OVER".
    /// </summary>
    static void AssertCaught(GameObject amy, Slider bar, string scene)
    {
        Assert.False(amy.activeSelf);
        Assert.Equal(0f, bar.value);
        Assert.Equal(scene, SceneManager.activeSceneName);
    }

    /// <summary>
    /// Fixed order, so Gap pairs sky with sky, equator with equator and background with background.
    /// </summary>
    static Color[] Colours() => new[] { RenderSettings.ambientSkyColor, RenderSettings.ambientEquatorColor, Camera.main.backgroundColor };

    /// <summary>
    /// Adds the absolute red, green and blue differences of each pair and ignores alpha. Two
    /// identical lists give 0, and one colour going from (1,1,1) to (0,0,0) adds 3 on its own.
    /// </summary>
    static float Gap(Color[] a, Color[] b) => a.Zip(b, (x, y) => Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b)).Sum();

    [Fact]
    public void Walk_TurnsAndMovesRelativeToTheCameraAndStopsOnRelease()
    {
        Host.Load("tutorial");
        var amy = Find("Amy").transform;
        var animator = amy.GetComponent<Animator>();
        // A 0.1 push must count as no input: after half a second Amy is still exactly at the
        // origin and IsMoving stays false.
        Run("move 0.1 0", "wait 0.5");
        Assert.Equal(Vector3.zero, amy.position);
        Assert.False(animator.GetBool("IsMoving"));

        Run("move 1 0", "wait 1");
        Assert.True(animator.GetBool("IsMoving"));
        // Input along +x must turn her to face +x, a yaw of about 90 degrees. The 80 to 100 range
        // leaves room for a turn that has not fully settled.
        Assert.InRange(amy.eulerAngles.y, 80f, 100f);
        Assert.True(amy.position.x > 0.5f);

        // The short wait lets the release take effect before the position is taken. Exact equality
        // after another 0.5 s checks that she stops dead rather than sliding.
        Run("move 0 0", "wait 0.02");
        var stop = amy.position;
        Run("wait 0.5");
        Assert.False(animator.GetBool("IsMoving"));
        Assert.Equal(0f, animator.GetFloat("InputMagnitude"));
        Assert.Equal(stop, amy.position);
    }

    [Fact]
    public void Push_MovesThePushableAndShovesOtherBodiesAway()
    {
        Host.Load("tutorial");
        // A second and a half of walking along +x brings Amy into the crate. IsPushing together
        // with a crate beyond x = 2.6 shows that the push happened.
        Run("move 1 0", "wait 1.5");
        Assert.True(Find("Amy").GetComponent<Animator>().GetBool("IsPushing"));
        Assert.True(Find("Crate").transform.position.x > 2.6f);

        // For the second case the toy sits 0.6 ahead on z. It must end beyond z = 1, so it was
        // shoved away and not only touched.
        Host.Load("tutorial");
        var toy = Find("Toy").transform;
        toy.position = new Vector3(0, 0, 0.6f);
        Run("move 0 1", "wait 0.5");
        Assert.True(toy.position.z > 1f);
    }

    [Fact]
    public void PickAndDrop_PutsTheObjectInHandThenLetsItFallAndFreesItLater()
    {
        Host.Load("tutorial");
        var pickDrop = Find("Amy").GetComponent<PickDropController>();
        var hand = Find("RightHand").transform;
        var toy = Find("Toy").transform;
        toy.position = new Vector3(0, 0, 0.5f);
        // The 0.1 s wait comes before pick, and the 1 s wait after it gives the pick time to
        // finish before the parent is checked.
        Run("wait 0.1", "pick", "wait 1");
        Assert.Equal(hand, toy.parent);

        // A direct PickObject call on the crate while the toy is held must leave pickTarget null.
        pickDrop.PickObject(Find("Crate").transform);
        Assert.Null(pickDrop.pickTarget);

        // After the drop the toy keeps the hand's x and z to three decimals and rests at y = 0, so
        // it fell straight down. Its constraints stay set for now.
        Run("pick", "wait 1");
        Assert.Null(toy.parent);
        Assert.Equal(hand.position.x, toy.position.x, 3);
        Assert.Equal(hand.position.z, toy.position.z, 3);
        Assert.Equal(0f, toy.position.y, 2);
        Assert.NotEqual(RigidbodyConstraints.None, toy.GetComponent<Rigidbody>().constraints);
        // Three more seconds clear both the constraints and currentPick, 4 s after the drop in
        // total.
        Run("wait 3");
        Assert.Equal(RigidbodyConstraints.None, toy.GetComponent<Rigidbody>().constraints);
        Assert.Null(pickDrop.currentPick);

        // An object with no Rigidbody is dropped and freed as well.
        var doll = new GameObject("Doll") { tag = "Pickable" };
        doll.AddComponent<SphereCollider>().radius = 0.15f;
        // Placed 0.3 ahead along Amy's own forward, so the doll is in front of her whichever way
        // she faces.
        doll.transform.position = pickDrop.transform.position + pickDrop.transform.forward * 0.3f;
        // The final 4 s wait matches the toy's 1 + 3 seconds between the drop and its release.
        Run("pick", "wait 1", "pick", "wait 4");
        Assert.Null(doll.transform.parent);
        Assert.Null(pickDrop.currentPick);
    }

    [Fact]
    public void Flashlight_BeamRagdollsAndRepelsTheMonsterThenItChasesAgain()
    {
        Host.Load("level");
        // 8.5 s is past the moment Monstre appears. The day and night test finds it missing at 7.2
        // s and present at 8.2 s.
        Run("wait 8.5");
        var monster = Find("Monstre");
        var animator = monster.GetComponent<Animator>();
        var agent = monster.GetComponent<NavMeshAgent>();
        var body = monster.GetComponent<Rigidbody>();
        monster.transform.position = new Vector3(0, 0, 4);
        Run("flash", "wait 0.1");
        Assert.NotNull(Find("Beam"));
        Assert.NotNull(Find("Light"));
        // While ragdolled, the animator and agent are off and the body is not kinematic. The
        // single assert fails if any one of the three is still in its normal state.
        Assert.False(animator.enabled || agent.enabled || body.isKinematic);

        Run("wait 0.5");
        Assert.Null(Find("Beam"));
        // Half a second later the beam is gone, and the monster has been pushed past z = 4.5 and
        // lifted above the floor.
        Assert.True(monster.transform.position.z > 4.5f && monster.transform.position.y > 0);

        Run("wait 2");
        // Two more seconds restore all three. In the next half second its z must fall below the
        // value taken here, so it is coming back.
        Assert.True(animator.enabled && agent.enabled && body.isKinematic);
        var back = monster.transform.position.z;
        Run("wait 0.5");
        Assert.True(monster.transform.position.z < back);
    }

    [Fact]
    public void Flashlight_HitOnSomethingElse_FindsNoHitDamage()
    {
        Host.Load("level");
        // At load no Monstre exists yet, since it appears only after about 8 s, so the beam lands
        // on something else and this message is logged.
        Assert.Contains("No hit damage found on target", Logged("flash", "wait 0.1"));
    }

    [Fact]
    public void Obstacles_StopTheMonsterUntilItsThirdAttackThrowsThemAway()
    {
        Host.Load("level");
        // At 14.6 s the agent is stopped by the obstacle, which still sits at z = 6.
        Run("wait 14.6");
        var agent = Find("Monstre").GetComponent<NavMeshAgent>();
        var obstacle = Find("Obstacle").transform;
        Assert.True(agent.isStopped);
        Assert.Equal(6f, obstacle.position.z, 2);

        // Within the next second exactly one log line contains "ejecte". Assert.Single fails on
        // zero lines and on two. The obstacle must also be thrown below z = 5 and the agent move
        // again.
        var log = Logged("wait 1");
        Assert.Single(log.Split('\n'), line => line.Contains("ejecte"));
        Assert.True(obstacle.position.z < 5f);
        Assert.False(agent.isStopped);
    }

    [Fact]
    public void Caught_TheMonsterAttackEmptiesHealthHidesHerAndEndsTheGame()
    {
        Host.Load("level");
        Run("wait 8.5");
        var monster = Find("Monstre");
        var amy = Find("Amy");
        var health = Find("Health").GetComponent<Slider>();
        // Sending attack_fille starts the attack directly. Right after it Amy is still shown and
        // health is still 1, so the damage only lands during the 2 s wait.
        monster.transform.position = new Vector3(0, 0, 1.5f);
        monster.SendMessage("attack_fille");
        Assert.True(amy.activeSelf);
        Assert.Equal(1f, health.value);

        Run("wait 2");
        AssertCaught(amy, health, "GAME OVER");
    }

    [Fact]
    public void TutorialMonster_StopsOnAnObstacleAndCatchesHerWithoutChangingScene()
    {
        Host.Load("tutorial");
        // These steps reach the stage where peluche is out: 3.1 s after walking, then 10.1 s after
        // flash, which is 5.1 + 5 in the prompt timings of the last test.
        Run("move 0 1", "move 0 0", "wait 3.1", "flash", "wait 10.1");
        var peluche = Find("peluche").transform;
        var amy = Find("Amy");
        var sanity = Find("Sanity").GetComponent<Slider>();
        // A wall 1.2 units before peluche on −z must halt it. After a 0.1 s settle, its position
        // stays exactly the same for the next half second.
        Find("mur").transform.position = peluche.position + new Vector3(0, 0, -1.2f);
        Run("wait 0.1");
        var stopped = peluche.position;
        Run("wait 0.5");
        Assert.Equal(stopped, peluche.position);

        // With Amy 0.7 away, peluche catches her. The sanity bar empties and the scene stays
        // tutorial.
        amy.transform.position = peluche.position + new Vector3(0, 0, -0.7f);
        Run("wait 1");
        AssertCaught(amy, sanity, "tutorial");
    }

    [Fact]
    public void TargetAmy_ChasesOnlyWhileSheIsShownAndHerAttackEndsTheGame()
    {
        Host.Load("level");
        var enemy = Find("Ennemi").transform;
        var amy = Find("Amy");
        var health = Find("Health").GetComponent<Slider>();
        // While Amy is inactive the enemy must not move at all from z = −3. Exact equality catches
        // even a tiny drift.
        enemy.position = new Vector3(0, 0, -3);
        amy.SetActive(false);
        Run("wait 0.5");
        Assert.Equal(-3f, enemy.position.z);

        amy.SetActive(true);
        Run("wait 5");
        AssertCaught(amy, health, "GAME OVER");
    }

    [Fact]
    public void DayAndNight_ColoursFollowTheCurveAndTheMonsterComesAndGoes()
    {
        Host.Load("level");
        var cycle = Find("DayNight").GetComponent<TimelineDayNightManager>();
        var director = Find("DayNight").GetComponent<UnityEngine.Playables.PlayableDirector>();
        var day = Colours();
        // Amy is hidden so the chasers stay idle through the long waits, as the TargetAmy test
        // shows they chase only while she is shown.
        Find("Amy").SetActive(false);
        Run("wait 1");
        Assert.False(cycle.Night);

        // At 7.2 s DayToNight is playing, the colours already differ from the day set by more than
        // 1 in total, and Monstre does not exist yet. By 8.2 s Night is set and Monstre is there.
        Run("wait 6.2");
        Assert.Equal("DayToNight", director.playableAsset.name);
        var night = Colours();
        Assert.True(Gap(day, night) > 1f);
        Assert.Null(Find("Monstre"));
        Run("wait 1");
        Assert.True(cycle.Night);
        Assert.NotNull(Find("Monstre"));

        // At 18.2 s NightToDay has played and the colours are back within 0.01 of the day set. One
        // second later Night is off, End is on and Monstre is gone.
        Run("wait 10");
        Assert.Equal("NightToDay", director.playableAsset.name);
        Assert.True(Gap(day, Colours()) < 0.01f);
        Run("wait 1");
        Assert.False(cycle.Night);
        Assert.True(cycle.End);
        Assert.Null(Find("Monstre"));
    }

    [Fact]
    public void Music_PlaysAndTakesTheVolumeOnTheNextFrame()
    {
        Host.Load("level");
        var music = Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        // The volume command changes nothing at once. After one short wait the source reads 0.3,
        // so the value is applied on a later frame.
        Run("volume 0.3");
        Assert.Equal(1f, music.volume);
        Run("wait 0.02");
        Assert.Equal(0.3f, music.volume);
    }

    [Fact]
    public void Tutorial_PromptsFollowOneAnotherAndTutoLoadsTheLevelOnlyAtTheEnd()
    {
        Host.Load("tutorial");
        var text = Find("Affichage").GetComponent<Text>();
        Assert.StartsWith("Utilisez", text.text);
        Assert.Null(Find("LightPower"));
        Run("move 0 1", "move 0 0", "wait 3.1");
        Assert.StartsWith("Allumez", text.text);
        Assert.NotNull(Find("LightPower"));
        Run("flash", "wait 5.1");
        Assert.StartsWith("Poussez", text.text);
        Assert.Null(Find("Sanity"));
        Run("wait 5");
        Assert.StartsWith("Si votre", text.text);
        Assert.NotNull(Find("Sanity"));
        Assert.NotNull(Find("peluche"));
        Run("wait 10");
        Assert.StartsWith("Et surtout", text.text);
        // The first tuto must not load the level: 10 s later only mur has gone and the scene is
        // still tutorial. Only after the Appuyer prompt does tuto switch to level, within 0.1 s.
        Run("tuto", "wait 10");
        Assert.Null(Find("mur"));
        Assert.Equal("tutorial", SceneManager.activeSceneName);
        Run("wait 5");
        Assert.StartsWith("Appuyer", text.text);
        Run("tuto", "wait 0.1");
        Assert.Equal("level", SceneManager.activeSceneName);
    }
}
