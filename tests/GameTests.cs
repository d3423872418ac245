/*
 * Drives the example scene only through Program.Run commands, then checks animators, transforms
 * and the returned status line. The constructor rebuilds the static scene, and since xUnit makes a
 * new instance for each test, every test starts fresh. wait S is round(S × 50) frames of 0.02 s,
 * and each click, dodge or cast adds one more frame. The times given below are sums of these.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Each test builds the example's scene and drives it through its command handler.
public class GameTests
{
    public GameTests() => Program.Build();

    static Transform Wizard => GameObject.FindGameObjectWithTag("Player").transform;
    static Animator Anim => Wizard.GetComponent<Animator>();
    static Transform Enemy => GameObject.FindGameObjectWithTag("Enemy").transform;
    static Animator EnemyAnim => Enemy.Find("Enemy1").GetComponent<Animator>();
    static Transform Single(string tag) => Assert.Single(GameObject.FindGameObjectsWithTag(tag)).transform;
    /// <summary>
    /// Aggregate drops each earlier result, so Do returns only the last command's status line.
    /// </summary>
    static string Do(params string[] commands) => commands.Aggregate("", (_, c) => Program.Run(c));

    // A ball cast at 1.2 s that meets the first enemy on its patrol.
    static string HitEnemy() => Do("wait 1.2", "cast -4.6 10", "wait 2");

    [Fact]
    public void ClickRunsTheWizardIntoTheStopMarker()
    {
        Do("click 0 5");
        Assert.True(Anim.GetBool("run"));
        Assert.EndsWith("markers=1/0", Do("wait 2"));
        Assert.False(Anim.GetBool("run"));
        Assert.EndsWith("markers=0/0", Do("wait 2.1"));
    }

    [Fact]
    public void ASecondClickLeavesOnlyTheNewestMarkers()
    {
        Do("click 0 5", "click 3 0");
        Assert.Equal(3, Single("ControlCheck").position.x);
        Assert.Equal(3, Single("MouseEffect").position.x);
    }

    [Fact]
    public void DodgeThrowsTheWizardTowardThePointAfterItsCooldownAndLocksHim()
    {
        // The dodge at 1.82 s is refused and the one at 1.96 s is taken.
        Do("wait 1.8", "dodge 4 0");
        Assert.False(Anim.GetBool("dodge"));
        Do("wait 0.1", "click 0 5", "dodge 4 0");
        Assert.True(Anim.GetBool("dodge") && !Anim.GetBool("run"));
        // The stub keeps a trigger set until it is reset, so it is cleared by hand before the next
        // check.
        Anim.ResetTrigger("dodge");
        // The cast and dodge about 1.24 s after the taken dodge are ignored, while a cast 1.40 s
        // after it spawns a ball.
        Assert.Contains("balls=0", Do("wait 1.2", "click 0 -5", "cast 0 -5", "dodge 4 0"));
        Assert.False(Anim.GetBool("run") || Anim.GetBool("dodge"));
        Assert.InRange(Wizard.position.x, 1, 4);
        Assert.Contains("balls=1", Do("wait 0.1", "click 0 -5", "cast 0 -5"));
    }

    [Fact]
    public void CastSpawnsABallAtTheSpawnPointOnceRecharged()
    {
        // A cast at 1.02 s is refused and one at 1.16 s is taken. A second cast 1.02 s after that
        // is refused, and one 1.14 s after it is taken.
        Assert.Contains("balls=0", Do("wait 1", "cast 5 0"));
        Do("wait 0.1", "click 0 5", "cast 5 0");
        Assert.True(Anim.GetBool("attack") && !Anim.GetBool("run") && Wizard.forward.x > .99f);
        var ball = Single("Magic");
        // Vector3 and Quaternion compare field by field, so the ball must sit exactly on the spawn
        // point with the wizard's rotation.
        Assert.Equal((Wizard.Find("MagicSpawn").position, Wizard.rotation), (ball.position, ball.rotation));
        Assert.Contains("balls=1", Do("wait 1", "cast 5 0"));
        Assert.False(Anim.GetBool("attack"));
        Assert.Contains("balls=2", Do("wait 0.1", "cast 5 0"));
    }

    [Fact]
    public void CameraFollowsTheWizard()
    {
        Do("click 3 4", "wait 0.5");
        Assert.Equal(Wizard.position + new Vector3(0, 17, -8), Camera.main.transform.position);
    }

    [Fact]
    public void BallWaitsHiddenThenFliesAndBurstsAfterThreeSeconds()
    {
        // The cast is at 1.22 s. At 1.72 s the ball is still hidden, at 2.22 s it is shown and
        // past z = -4, and by 4.32 s it has burst.
        Do("wait 1.2", "cast 0 -10", "wait 0.5");
        var ball = Single("Magic");
        Assert.False(ball.GetComponent<MeshRenderer>().enabled || ball.GetComponent<Collider>().enabled);
        Do("wait 0.5");
        Assert.True(ball.GetComponent<MeshRenderer>().enabled && ball.GetComponent<Collider>().enabled);
        Assert.True(ball.position.z < -4);
        Assert.Contains("balls=0 explosions=1", Do("wait 2.1"));
    }

    [Fact]
    public void EnemyPatrolsBetweenThePoints()
    {
        var output = new StringWriter();
        // The stub's print writes to Console, so redirecting Console captures a message the enemy
        // script prints.
        Console.SetOut(output);
        Do("wait 5");
        Assert.True(EnemyAnim.GetBool("walk"));
        Assert.Contains("değdi", output.ToString());
        float x = Enemy.position.x;
        Do("wait 1");
        Assert.True(Enemy.position.x > x);
    }

    [Fact]
    public void BallHitMakesTheEnemyChaseAndSwitchesTheObstacleOff()
    {
        Assert.Contains("obstacle=False balls=0", HitEnemy());
        Assert.True(Enemy.GetComponent<EnemyAI>().attackplayer && !Enemy.GetComponent<EnemyAI>().onlywalk);
    }

    [Fact]
    public void ChasingEnemyRunsToTheWizardAndAttacksEveryTwoSeconds()
    {
        HitEnemy();
        var agent = Enemy.GetComponent<NavMeshAgent>();
        Assert.True(EnemyAnim.GetBool("run") && agent.speed == 3.2f);
        // Steps one frame at a time, up to 300 frames, until the enemy's first attack.
        for (int i = 0; i < 300 && !EnemyAnim.GetBool("attack"); i++)
            Do("wait 0.02");
        Assert.True(!EnemyAnim.GetBool("run") && agent.speed == 0);
        EnemyAnim.ResetTrigger("attack");
        // After the reset, no attack comes within 1.9 s, but one does by 2.1 s.
        Do("wait 1.9");
        Assert.False(EnemyAnim.GetBool("attack"));
        Do("wait 0.2");
        Assert.True(EnemyAnim.GetBool("attack"));
    }

    [Fact]
    public void ChasingSpreadsToATouchingEnemy()
    {
        var status = HitEnemy();
        // One burst: the ball hit one enemy, and the other took the chase from it.
        Assert.Contains("explosions=1", status);
        // Split gives one piece more than there are matches, so 3 means exactly two enemies report
        // chase=True.
        Assert.Equal(3, status.Split("chase=True").Length);
    }
}
