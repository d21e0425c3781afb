/*
 * Checks player 0 in a started match: stick movement, the catch range, catching, aiming and
 * throwing rockets and stones, holding too long, the grab cooldown and being stunned. Rocket
 * spawns the boss's rocket prefab. Catch puts one a unit to the player's right, pointing back at
 * it, touches it into range and holds A for two frames, leaving A held afterwards. The standalone
 * PlayerMovement and TestPlayer go on new objects beside the match.
 */
using System.Linq;
using Player;
using Projectiles;
using Stubs;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static PlayerController Start() => Game.StartMatch<PlayerController>();

    static GameObject Rocket(float x, float y, float angle = 0) => Game.Spawn(Game.Find<BossBehaviour>().bulletPrefab, x, y, angle);

    static PlayerCatchRange Range(PlayerController player) => player.GetComponentInChildren<PlayerCatchRange>();

    // Puts a rocket beside the player, in range, and catches it with A.
    static GameObject Catch(PlayerController player)
    {
        var rocket = Rocket(player.transform.position.x + 1, player.transform.position.y, 180);
        Game.Touch(Range(player), rocket);
        Host.Pad(0, a: true);
        Game.Frames(2);
        return rocket;
    }

    [Fact]
    public void StickPastTheDeadzoneSetsClampedVelocityAndFacing()
    {
        var player = Start();
        var body = player.GetComponent<Rigidbody2D>();

        Host.Pad(0, x: 1, y: 1);
        Game.Frames(3);
        // Stick (1, 1) has length about 1.41, yet speed is clamped at 4, and the body faces 45
        // degrees.
        Assert.Equal(4f, body.velocity.magnitude, 3);
        Assert.Equal(45f, body.rotation, 3);
    }

    [Fact]
    public void AfterReleaseOrInsideTheDeadzoneVelocityFallsLinearlyToZero()
    {
        var player = Start();
        var body = player.GetComponent<Rigidbody2D>();
        Host.Pad(0, x: 1);
        Game.Frames(3);

        // 0.45 is inside the dead zone. From 4 the speed is about 2 after 13 frames and 0 within
        // 20 more.
        Host.Pad(0, x: 0.45f);
        Game.Frames(13);
        Assert.InRange(body.velocity.x, 1.7f, 2.3f);
        Game.Frames(20);
        Assert.Equal(Vector2.zero, body.velocity);
    }

    [Fact]
    public void PlayerMovementMovesThePositionByInputSpeedAndStep()
    {
        Start();
        var mover = new GameObject("Mover");
        mover.AddComponent<Rigidbody2D>();
        var movement = mover.AddComponent<PlayerMovement>();
        movement.playerinput = mover.AddComponent<PlayerInput>().Set("m_useKeyboard", true);
        movement.playerconf = new PlayerConfig { playermovementspeed = 2 };
        Host.Axis("Horizontal", 1);
        Game.Frames(11);
        // 0.4 is 2 units a second over ten 0.02 s steps, one step fewer than the frames run.
        Assert.Equal(0.4f, mover.transform.position.x, 3);
    }

    [Fact]
    public void TestPlayerPushesByTheAxesAndFiresAtMostEveryTenthOfASecond()
    {
        Start();
        var tester = new GameObject("Tester");
        var body = tester.AddComponent<Rigidbody2D>();
        var test = tester.AddComponent<TestPlayer>();
        (test.speed, test.spawnedProjectile, test.spawnedProjectile2) = (10, Scenes.Rocket(), Scenes.Stone());
        Host.Axis("Vertical", 1);
        Host.Button("Fire1", true);
        Host.Button("Fire2", true);
        Game.Frames(10);

        // Velocity y 2 is speed 10 times 0.2 s. Two rockets in 10 frames means one each 0.1 s, and
        // Fire2 spawns no stone.
        Assert.Equal(2f, body.velocity.y, 3);
        Assert.Equal(2, Game.FindAll<RocketBehavior>().Length);
        Assert.Empty(Game.FindAll<StoneBehavior>());
        // As player 1 the tester fires no more rockets from this input.
        test.playerID = 1;
        Game.Frames(10);
        Assert.Equal(2, Game.FindAll<RocketBehavior>().Length);
    }

    [Fact]
    public void NearestCatchableProjectileBecomesInRangeAndTheBodyTurnsToIt()
    {
        var player = Start();
        var range = Range(player);
        var holder = player.CurrentState.GetReferencesHolder();
        // Four rockets: far pointing at 90 degrees, near, one whose movement is disabled, and one
        // already grabbed by player 0.
        var far = Rocket(-3, 0, 90);
        var near = Rocket(-1, -3);
        var grabbed = Rocket(-3, -2);
        var own = Rocket(-3.5f, -3);
        Game.Frames(1);
        grabbed.GetComponent<RocketBehavior>().DisableMovement();
        own.GetComponent<RocketBehavior>().OnGrab(0);

        Game.Touch(range, far);
        Assert.Same(far, holder.ProjectileInRange);
        // OnTriggerStay2D counts like an enter. The disabled rocket, the own rocket and a second
        // far contact leave near, the closest, in range.
        Game.Touch(range, near, "OnTriggerStay2D");
        Game.Touch(range, grabbed);
        Game.Touch(range, own);
        Game.Touch(range, far);
        Assert.Same(near, holder.ProjectileInRange);
        Game.Frames(2);
        // Two frames later the body has turned to face near, at 0 degrees.
        Assert.Equal(0f, player.GetComponent<Rigidbody2D>().rotation, 2);

        // Far leaving keeps near. Once near leaves too, nothing is in range.
        Game.Touch(range, far, "OnTriggerExit2D");
        Assert.Same(near, holder.ProjectileInRange);
        Game.Touch(range, near, "OnTriggerExit2D");
        Assert.Null(holder.ProjectileInRange);
    }

    [Fact]
    public void CatchingAimingAndReleasingThrowsTheRocketAlongTheFacing()
    {
        var player = Start();
        var rocket = Catch(player);
        var behavior = rocket.GetComponent<RocketBehavior>();
        var holder = player.CurrentState.GetReferencesHolder();

        // Caught: parented to ProjectileParent, stun 1.5 s, damage 10, its trail colored with
        // player 0's color, scaled to 1.1, with the catch animation, impact effect and left-motor
        // rumble.
        Assert.IsType<CatchState>(player.CurrentState);
        Assert.Same(holder.ProjectileParent, rocket.transform.parent);
        Assert.Equal((1.5f, 10, true), (behavior.getStunDuration(), behavior.getDamage(), behavior.isGrabbed()));
        Assert.Equal(Game.Get<Color[]>(Game.Find<Root>(), "m_colors")[0], behavior.Get<ParticleSystem>("m_particleSystem").trails.colorOverLifetime);
        Assert.Equal(1.1f, rocket.transform.localScale.x, 3);
        Assert.Contains("Catch", holder.PlayerAnimator.triggered);
        Assert.True(holder.ImpactEffect.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Host.Vibration(0).left > 0);

        Host.Pad(0, a: true, y: 1);
        Game.Frames(30);
        // Holding the stick up for 30 frames turns the player to 90 degrees while the rocket is
        // held.
        Assert.Equal(90f, player.transform.eulerAngles.z, 0);
        Host.Pad(0);
        // Letting go of everything throws: the rocket is freed along the player's right axis, a
        // grab cooldown of 0.4 to 0.5 s starts and the rumble stops.
        Game.Frames(2);

        Assert.IsType<MoveState>(player.CurrentState);
        Assert.Null(rocket.transform.parent);
        Assert.False(behavior.isGrabbed());
        Assert.Equal(player.transform.right.y, behavior.GetRigidbody2D().velocity.normalized.y, 2);
        Assert.Contains("Throw", holder.PlayerAnimator.triggered);
        Assert.Equal("PC_Throw_Bullet_Medium", AudioSource.Played.Last().name);
        Assert.InRange(holder.GrabCooldown, 0.4f, 0.5f);
        Assert.Equal((0f, 0f), Host.Vibration(0));
    }

    [Fact]
    public void AimingAndThrowingACaughtStoneMovesItsLandingMarkerAlongTheFacing()
    {
        var player = Start();
        var stone = Game.Spawn(Game.Find<BossBehaviour>().bombPrefab, -2, -3, 180).GetComponent<StoneBehavior>();
        Game.Frames(1);
        Game.Touch(Range(player), stone.gameObject);
        Host.Pad(0, a: true, y: 1);
        // The stone is touched into range and A pressed. After 40 frames of aiming up, its landing
        // marker is 5 units straight above the player.
        Game.Frames(40);

        var toMarker = stone.target.transform.position - player.transform.position;
        Assert.Equal(90f, Vector2.SignedAngle(Vector2.right, toMarker), 0);
        Assert.Equal(5f, toMarker.magnitude, 2);

        Host.Pad(0);
        Game.Frames(1);
        // After release the marker sits 5 units above the stone's own position.
        Assert.True((stone.transform.position + Vector3.up * 5 - stone.target.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void HoldingPastTheHoldTimeDestroysTheRocketAndStuns()
    {
        var player = Start();
        var rocket = Catch(player);

        // 100 frames (2 s) of holding destroy the rocket and stun the player. 80 frames (1.6 s)
        // later the stun is over.
        Game.Frames(100);
        Assert.True(rocket == null);
        Assert.IsType<StunnedState>(player.CurrentState);
        Game.Frames(80);
        Assert.IsType<MoveState>(player.CurrentState);
    }

    [Fact]
    public void APressThatCannotCatchRestartsTheCooldownAndOwnThrowsAreNotCaught()
    {
        var player = Start();
        var holder = player.CurrentState.GetReferencesHolder();
        Host.Pad(0, a: true);
        Game.Frames(1);
        // A press with nothing in range sets the cooldown to the full 0.5 s.
        Assert.Equal(0.5f, holder.GrabCooldown);

        var rocket = Rocket(-2, -3, 180);
        Game.Touch(Range(player), rocket);
        // A held since before the touch catches nothing over 40 frames. A fresh press after 26
        // released frames (0.52 s) does catch.
        Game.Frames(40);
        Assert.IsType<MoveState>(player.CurrentState);
        Host.Pad(0);
        Game.Frames(26);
        Host.Pad(0, a: true);
        Game.Frames(2);
        Assert.IsType<CatchState>(player.CurrentState);

        // Releasing throws the rocket. Pressing again 30 frames later does not catch the player's
        // own throw.
        Host.Pad(0);
        Game.Frames(30);
        Host.Pad(0, a: true);
        Game.Frames(2);
        Assert.IsType<MoveState>(player.CurrentState);
    }

    [Fact]
    public void ARocketFromOthersHitsAndStunsUntilTheStunTimeIsOver()
    {
        var player = Start();
        var holder = player.CurrentState.GetReferencesHolder();
        var rocket = Rocket(0, 0);

        Game.Touch(player, rocket);
        Game.Frames(1);
        Assert.True(rocket == null);
        // Only the first 9 characters of the hit sound's name are compared.
        Assert.Equal("PlayerHit", AudioSource.Played.Last().name[..9]);
        Assert.IsType<StunnedState>(player.CurrentState);
        Assert.True(player.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(holder.PlayerAnimator.GetBool("Stunned"));
        Assert.True(holder.StunEffect.GetComponent<ParticleSystem>().isPlaying);

        // Within 51 frames the stun ends, and body, animator and effect are back.
        Game.Frames(50);
        Assert.IsType<MoveState>(player.CurrentState);
        Assert.False(player.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(holder.PlayerAnimator.GetBool("Stunned"));
        Assert.False(holder.StunEffect.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void OwnRocketsAndStonesDoNotStunButACollisionDoes()
    {
        var player = Start();
        var own = Rocket(0, 0);
        var stone = Game.Spawn(Game.Find<BossBehaviour>().bombPrefab, 0, 0);
        Game.Frames(1);
        own.GetComponent<RocketBehavior>().OnGrab(0);

        Game.Touch(player, own);
        Game.Touch(player, stone);
        Game.Frames(1);
        Assert.True(own && stone);
        Assert.IsType<MoveState>(player.CurrentState);

        // The collision is delivered by hand, since Touch sends OnTriggerEnter2D unless told
        // otherwise.
        player.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = Rocket(0, 0).GetComponent<Collider2D>() });
        Game.Frames(1);
        Assert.IsType<StunnedState>(player.CurrentState);
    }
}
