/*
 * Checks the boss in the match booted with player 0: idle moves, arm rockets, stone throws,
 * retargeting, debug keys, weak-spot damage and death. Start lets a setup change bossConfig before
 * the first frame runs, so values read at start already hold. Always pins a MinMaxFloat to one
 * value so timers drawn from it are exact. Phase reads the private bossPhase field by reflection
 * as text. Fifty frames make a second.
 */
using System;
using System.Linq;
using Projectiles;
using Stubs;
using UnityEngine;
using Xunit;

public class BossTests
{
    static BossBehaviour Start(Action<BossConfig> setup = null)
    {
        Game.Boot(Game.Match, 0);
        var boss = Game.Find<BossBehaviour>();
        setup?.Invoke(boss.bossConfig);
        Game.Frames(1);
        return boss;
    }

    static MinMaxFloat Always(float value) => new MinMaxFloat { min = value, max = value };

    static string Phase(BossBehaviour boss) => boss.Get<object>("bossPhase").ToString();

    [Fact]
    public void IdleWeightsChooseMovingInsideTheAreaOrRotatingInPlace()
    {
        // Zero weights for standing and for moving while rotating, with a 0.1 s change time, bring
        // the first idle choice soon. Retarget, rotate and bomb timers of 100 s keep those actions
        // out of the 250 frames.
        var boss = Start(c => (c.idleStationary, c.idleMoveAndRotate, c.idleChangeTime, c.notRotate, c.checkRetargetTime, c.bombCooldown) =
            (0, 0, Always(0.1f), Always(100), Always(100), Always(100)));
        // Raised after the first frame, so the 0.1 s timer already drawn stands, but no later
        // change replaces the move.
        boss.bossConfig.idleChangeTime = Always(100);
        Game.Frames(250);
        var position = boss.transform.position;
        Assert.True((position - new Vector3(0, 3)).magnitude > 0.5f);
        Assert.True(position.x is >= -4 and <= 4 && position.y is >= 2 and <= 4);
        Assert.Equal(180f, boss.rb.rotation, 3);

        (boss.bossConfig.idleStationary, boss.bossConfig.idleMove) = (1, 0);
        // Zeroing the boss's own timer makes the next frame choose again, with standing still the
        // only nonzero weight set here; the checks expect it to stay put yet turn.
        boss.Set("idleChangeTime", 0f);
        Game.Frames(50);
        Assert.Equal(0f, (boss.transform.position - position).magnitude, 1);
        Assert.NotEqual(180f, boss.rb.rotation, 0);
    }

    [Fact]
    public void EachArmShootsARocketFromItsSpawnOnItsCooldown()
    {
        var boss = Start();
        (boss.arms[0].nextshot, boss.arms[1].nextshot) = (0.01f, 100);
        Game.Frames(16);

        var rocket = Assert.Single(Game.FindAll<RocketBehavior>());
        Assert.Equal(new[] { "ShootLeft" }, boss.animator.triggered);
        var spawn = boss.arms[0].bulletSpawn;
        Assert.True((rocket.transform.position - spawn.position).magnitude < 0.2f);
        Assert.Equal(0f, Vector2.Angle(spawn.forward, rocket.transform.right), 0);
        Assert.Equal("BOSS_Shoot_Bullet", AudioSource.Played.Last().name);
        Assert.InRange(boss.arms[0].nextshot, 1.6f, 2f);
    }

    [Fact]
    public void BombThrowSpawnsAStoneAlongTheBombSpawnThenReturnsToIdle()
    {
        var boss = Start(c => c.bombCooldown = Always(0.05f));
        // The 0.05 s cooldown drawn at start begins the throw within 5 frames. Raising it
        // afterwards keeps a second throw away.
        boss.bossConfig.bombCooldown = Always(100);
        Game.Frames(5);
        Assert.Equal("Bomb", Phase(boss));
        Assert.Contains("BombThrow", boss.animator.triggered);

        // The stone appears partway into the throw, so this polls up to 40 frames for it.
        for (int i = 0; i < 40 && Game.Find<StoneBehavior>() == null; i++)
            Game.Frames(1);
        var stone = Game.Find<StoneBehavior>();
        Assert.True((stone.transform.position - boss.bombSpawn.position).magnitude < 0.01f);
        Assert.Equal(0f, Vector2.Angle(boss.bombSpawn.forward, stone.transform.right), 1);
        Assert.Equal("Bomb", Phase(boss));
        Game.Frames(26);
        Assert.Equal("Idle", Phase(boss));
    }

    [Fact]
    public void RetargetingTurnsTowardAPlayerUntilWithinOneDegree()
    {
        var boss = Start(c => (c.checkRetargetTime, c.bombCooldown, c.rotationSpeed) = (Always(0.01f), Always(100), 0));
        // With retarget checks every 0.01 s, the boss is in Target within 2 frames of being set to
        // 300 degrees.
        boss.rb.rotation = 300;
        Game.Frames(2);
        Assert.Equal("Target", Phase(boss));

        // Waits up to 600 frames (12 s) for Target to end, then wants up within 1.01 degrees of
        // the line to player 0.
        for (int i = 0; i < 600 && Phase(boss) == "Target"; i++)
            Game.Frames(1);
        Assert.InRange(Vector2.Angle(boss.transform.up, Game.Player(0).transform.position - boss.transform.position), 0, 1.01f);
    }

    [Fact]
    public void DebugKeysTriggerTheAnimations()
    {
        var boss = Start();
        foreach (var key in new[] { KeyCode.V, KeyCode.B, KeyCode.N, KeyCode.M })
        {
            // Each key is down for one frame and up again before the next, so each triggers once,
            // V, B, N, M in order.
            Host.Key(key, true);
            Game.Frames(1);
            Host.Key(key, false);
        }
        Assert.Equal(new[] { "ShootLeft", "ShootRight", "GetHit", "BombThrow" }, boss.animator.triggered);
    }

    [Fact]
    public void RocketInTheWeakSpotDealsItsDamageAndAStoneIsIgnored()
    {
        var boss = Start();
        var rocket = Game.Spawn(boss.bulletPrefab, 0, 0);
        var stone = Game.Spawn(boss.bombPrefab, 0, 0);
        Game.Frames(1);
        rocket.GetComponent<RocketBehavior>().OnGrab(0);
        int raised = 0;
        BossBehaviour.BossDamageAction count = () => raised++;
        // The event is static, so the counter is removed right after the touches and cannot reach
        // other tests.
        BossBehaviour.OnBossDamage += count;
        Game.Touch(boss.weakSpot, stone);
        Game.Touch(boss.weakSpot, rocket);
        BossBehaviour.OnBossDamage -= count;

        // 100 health minus the rocket's 10 leaves 90. The tint lerps 0.1 toward red, the tenth
        // lost.
        Assert.Equal((90f, 1), (boss.health, raised));
        Assert.Contains("GetHit", boss.animator.triggered);
        Assert.Equal(Color.Lerp(Color.white, Color.red, 0.1f), boss.renderer.material.color);
        Assert.Equal(Color.white, boss.renderer.material.GetColor("_Emission"));
        Game.Frames(1);
        Assert.True(rocket == null && stone);
        Game.Frames(16);
        Assert.Equal(Color.black, boss.renderer.material.GetColor("_Emission"));
    }

    [Fact]
    public void RocketTouchingTheBodyIsTurnedAway()
    {
        var boss = Start();
        var rocket = Game.Spawn(boss.bulletPrefab, 1, 2, 135);
        Game.Frames(1);
        Game.Touch(boss, rocket);
        Assert.Equal(0f, Vector2.Angle(rocket.transform.position - boss.transform.position, rocket.transform.right), 1);
    }

    [Fact]
    public void OnlyAtHealthZeroTheBossDiesAndFiveSecondsLaterTheWinLoads()
    {
        var boss = Start();
        boss.OnBossHit(99);
        Game.Frames(2);
        Assert.True(boss.transform.GetChild(0).gameObject.activeSelf);
        // Only 1 health was left, yet after these 5 health stops at 0 rather than -4.
        boss.OnBossHit(5);
        Game.Frames(2);

        Assert.Equal(0f, boss.health);
        Assert.False(boss.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("BossDeath(Clone)", Game.Find<ParticleDestruction>().name);
        // 242 frames (4.84 s) after the kill the match still runs. By 262 frames (5.24 s) the win
        // scene is loaded.
        Game.Frames(240);
        Assert.Equal("MainGame", Host.Scene);
        Game.Frames(20);
        Assert.Equal("WinningScreen", Host.Scene);
    }
}
