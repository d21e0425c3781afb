/*
 * Checks the menu buttons and selection, spinning, the cape, particle cleanup, the random rocket
 * spawner and a full run of Program.Run. Each scene load is checked after a frame, and reboots put
 * the menu back between button checks.
 */
using System.IO;
using System.Linq;
using Projectiles;
using Stubs;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ButtonsLoadScenesByIdAndByNameAndQuit()
    {
        Game.Boot(Game.Menu);
        Game.Find<ButtonFunctionality>().LoadScene(Game.Lose);
        Game.Frames(1);
        Assert.Equal("LoosingScreen", Host.Scene);
        Game.Boot(Game.Menu);
        Game.Find<ButtonFunctionality>().LoadSceneByName("Lobby");
        Game.Frames(1);
        Assert.Equal("Lobby", Host.Scene);

        Game.Boot(Game.Menu);
        // Quitting needs no frame. It shows as Host.QuitRequested and a log line.
        Game.Find<ButtonFunctionality>().QuitGame();
        Assert.True(Host.QuitRequested);
        Assert.Contains("Quit Game", Host.Log);
    }

    [Fact]
    public void FirstVerticalInputSelectsTheButtonOnceUntilDisabled()
    {
        Game.Boot(Game.Menu);
        var events = Game.Find<EventSystem>();
        Game.Frames(2);
        Assert.Null(events.currentSelectedGameObject);
        Host.Axis("Vertical", -1);
        Game.Frames(1);
        Assert.Equal("Play", events.currentSelectedGameObject.name);

        // After the selection is cleared by hand, nothing is selected again until the component is
        // disabled and re-enabled. Then the next frame selects Play.
        events.SetSelectedGameObject(null);
        Game.Frames(2);
        Assert.Null(events.currentSelectedGameObject);
        var navigation = Game.Find<MenuNavigation>();
        navigation.enabled = false;
        navigation.enabled = true;
        Game.Frames(1);
        Assert.Equal("Play", events.currentSelectedGameObject.name);
    }

    [Fact]
    public void RotateSpinsAboutItsAxisAtSpeedDegreesASecond()
    {
        Game.Boot(Game.Menu);
        var spinner = new GameObject("Spinner").AddComponent<Rotate>();
        (spinner.Speed, spinner.axis) = (45, Vector3.forward);
        // 50 frames of 0.02 s at 45 degrees a second turn it 45 degrees.
        Game.Frames(50);
        Assert.Equal(45f, spinner.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void CapeFollowsTheBodyLaggingBySnappiness()
    {
        Game.Boot(Game.Match, 0);
        Game.Frames(1);
        var cape = Game.Find<CapeWiggle>().transform;
        Assert.Equal(180f, cape.eulerAngles.z, 2);
        Host.Pad(0, x: 1);
        // With the stick right, the cape lags: after 4 frames it lies between 181 and 260 degrees,
        // and after 100 more it is at 270.
        Game.Frames(4);
        Assert.InRange(cape.eulerAngles.z, 181f, 260f);
        Game.Frames(100);
        Assert.Equal(270f, cape.eulerAngles.z, 1);
    }

    [Fact]
    public void ParticleObjectIsKeptWhileItsParticlesLive()
    {
        Game.Boot(Game.Match, 0);
        var effect = Game.Spawn(Scenes.Effect("Sparks"), 0, 0);
        // Alive at 45 frames (0.9 s), gone by 55 (1.1 s).
        Game.Frames(45);
        Assert.True(effect);
        Game.Frames(10);
        Assert.True(effect == null);
    }

    [Fact]
    public void SpawnerLaunchesARocketWithARandomZRotationAtOnceAndEveryOneAndAHalfSeconds()
    {
        Game.Boot(Game.Match, 0);
        new GameObject("Spawner").AddComponent<RandomProjectileSpawner>().Set("rocket", Scenes.Rocket());
        Game.Frames(1);
        var rotation = Assert.Single(Game.FindAll<RocketBehavior>()).transform.rotation;
        // Only z is nonzero in the quaternion, so the turn is about z alone.
        Assert.True(rotation.x == 0 && rotation.y == 0 && rotation.z != 0);
        // The first rocket comes on the first frame. After 74 frames (1.48 s) there is still one,
        // and after 78 (1.56 s) two, for a 1.5 s period.
        Game.Frames(73);
        Assert.Single(Game.FindAll<RocketBehavior>());
        Game.Frames(4);
        Assert.Equal(2, Game.FindAll<RocketBehavior>().Length);
    }

    [Fact]
    public void TheWholeGamePlaysThroughTheLosingScreenBackToTheMenuAndQuits()
    {
        var output = new StringWriter();
        Assert.True(Program.Run(output));

        // Scene lines read "Scene: Name", and [7..] drops the 7-character prefix.
        var scenes = output.ToString().Split('\n').Where(l => l.StartsWith("Scene: ")).Select(l => l.Trim()[7..]);
        Assert.Equal(new[] { "MainMenu", "Lobby", "MainGame", "LoosingScreen", "MainMenu" }, scenes);
        Assert.Equal(new[] { 0, 1 }, Scenes.Registered.PlayerIds);
        // The run never hits the boss, so it keeps 100, and it ends with the city at 0.
        Assert.Equal((100f, 0f), (ScoreData.BossHealthLeft, ScoreData.CityPercentageHealthLeft));
        Assert.Contains($"The city was destroyed in {ScoreData.TimePassed}s \n and the boss had 100% hp left ", output.ToString());
        Assert.Contains("Quit Game", Host.Log);
    }
}
