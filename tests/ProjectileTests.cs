/*
 * Exercises the rocket and stone projectiles in a freshly booted match scene, driven through the
 * stub Game and Host helpers. Each test spawns a projectile from the boss's prefabs via Spawn,
 * advances frames, then asserts on position, physics, collider state, damage, the sounds played
 * and the city's health. The last test checks StoneBehavior.IntegrateCurve against a curve whose
 * integral is known exactly.
 */
using System.Linq;
using City;
using Projectiles;
using Stubs;
using UnityEngine;
using Xunit;

public class ProjectileTests
{
    /// <summary>
    /// Boots the match scene anew on every call, so tests share no state; stone selects the boss's
    /// bomb prefab, otherwise its bullet prefab, and one frame is run before returning so the new
    /// component has been through an update.
    /// </summary>
    static T Spawn<T>(bool stone, float x, float y, float angle) where T : Component
    {
        Game.Boot(Game.Match, 0);
        var boss = Game.Find<BossBehaviour>();
        var spawned = Game.Spawn(stone ? boss.bombPrefab : boss.bulletPrefab, x, y, angle).GetComponent<T>();
        Game.Frames(1);
        return spawned;
    }

    [Fact]
    public void RocketFliesAlongItsRightUntilOffScreen()
    {
        var rocket = Spawn<RocketBehavior>(false, 0, 4.5f, 90);
        Game.Frames(5);
        // Spawned facing 90 degrees, the rocket has climbed three steps of 0.12 after five frames,
        // to 4.86; five more frames carry it off screen, where it is destroyed and Unity's
        // equality reports it as null.
        Assert.Equal(4.5f + 3 * 0.12f, rocket.transform.position.y, 3);
        Game.Frames(5);
        Assert.True(rocket == null);
    }

    [Fact]
    public void EnableSetDirectionAndDisableMovement()
    {
        var rocket = Spawn<RocketBehavior>(false, 0, 0, 0);
        var collider = rocket.Get<Collider2D>("_col");

        // While grabbed the rocket stands still with its collider off; EnableMovement restores
        // both with a speed of 3 whatever the length of the given vector, and setDirection keeps
        // that speed in the new direction.
        rocket.DisableMovement();
        Game.Frames(1);
        Assert.Equal((Vector2.zero, false, true), (rocket.GetRigidbody2D().velocity, collider.enabled, rocket.isGrabbed()));
        rocket.EnableMovement(new Vector2(0, -2));
        Assert.True(rocket.GetRigidbody2D().velocity == new Vector2(0, -3) && collider.enabled && !rocket.isGrabbed());
        rocket.setDirection(new Vector2(-1, 0));
        Game.Frames(1);
        Assert.True(rocket.GetRigidbody2D().velocity == new Vector2(-3, 0));
    }

    [Fact]
    public void ChooseFittingSFXPicksWeakMediumOrStrongByDamage()
    {
        var rocket = Spawn<RocketBehavior>(false, 0, 0, 0);
        SFXCategory Pick() => rocket.ChooseFittingSFX(SFXCategory.PC_Get_Hit_B_Weak, SFXCategory.PC_Get_Hit_B_Medium, SFXCategory.PC_Get_Hit_B_Strong);

        // Damage rises with each OnGrab: after five grabs it is 30 and still picks the medium
        // sound, and the sixth grab crosses into strong.
        Assert.Equal(SFXCategory.PC_Get_Hit_B_Weak, Pick());
        rocket.OnGrab(0);
        Assert.Equal(SFXCategory.PC_Get_Hit_B_Medium, Pick());
        for (int i = 0; i < 4; i++)
            rocket.OnGrab(0);
        Assert.Equal((30, SFXCategory.PC_Get_Hit_B_Medium), (rocket.getDamage(), Pick()));
        rocket.OnGrab(0);
        Assert.Equal(SFXCategory.PC_Get_Hit_B_Strong, Pick());
    }

    [Fact]
    public void StoneFliesToItsMarkerAndDamagesTheCityItLandsOn()
    {
        // Spawned at y 2 heading down, the stone gets its marker at (0, -3) and stays uncollidable
        // in flight; by frame 100 its collider is on and it is scaled up, and 23 frames later it
        // is at the marker's height.
        var stone = Spawn<StoneBehavior>(true, 0, 2, -90);
        var marker = stone.target;
        var collider = stone.GetComponent<Collider2D>();
        Assert.True(marker.transform.position == new Vector3(0, -3));
        Assert.False(collider.enabled);

        Game.Frames(100);
        Assert.True(collider.enabled);
        Assert.True(stone.transform.localScale.x > 1);
        Game.Frames(23);
        Assert.Equal(-3f, stone.transform.position.y, 1);
        // One more frame lands it: stone and marker are destroyed, the city falls to 80 percent
        // health, the city-hit sound plays and the destruction particles sit under a
        // CityPartDamage.
        Host.Frame(0.1f);

        Assert.True(stone == null && marker == null);
        Assert.Equal(0.8f, Game.Find<CityRoot>().GetHealthPercentage());
        Assert.Equal("BOMB_Hit_City", AudioSource.Played.Last().name);
        Assert.IsType<CityPartDamage>(Game.Find<ParticleDestruction>().transform.parent.GetComponent<CityPartDamage>());
    }

    [Fact]
    public void StoneLandingOnWaterSplashesWithoutCityDamage()
    {
        // At x 7 the stone lands on water, so health stays full and the water-hit sound plays
        // instead.
        var stone = Spawn<StoneBehavior>(true, 7, 2, -90);
        Game.Frames(126);

        Assert.True(stone == null);
        Assert.Equal(1f, Game.Find<CityRoot>().GetHealthPercentage());
        Assert.Equal("BOMB_Hit_Water", AudioSource.Played.Last().name);
        Assert.Equal(13, Game.Find<ParticleDestruction>().transform.parent.gameObject.layer);
    }

    [Fact]
    public void MarkerPredictedOffScreenIsPulledBackOnScreen()
    {
        // Fired upward from y 4, the predicted landing point would leave the view, so the marker
        // is held on screen at a height between 4.4 and 5.
        var stone = Spawn<StoneBehavior>(true, 0, 4, 90);
        var y = stone.target.transform.position.y;
        Assert.True(StoneBehavior.IsVisible(Camera.main.WorldToViewportPoint(stone.target.transform.position)));
        Assert.InRange(y, 4.4f, 5f);
    }

    [Fact]
    public void IntegrateCurveOfAKnownCurve()
    {
        var line = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 2, 2, 0));
        Assert.Equal(1f, StoneBehavior.IntegrateCurve(line, 0, 1, 10), 4);
        Assert.Equal(0.75f, StoneBehavior.IntegrateCurve(line, 0.5f, 1, 4), 4);
    }
}
