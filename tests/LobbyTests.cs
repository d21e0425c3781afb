/*
 * Checks joining in the lobby, spawning registered players in the match, leaving by Back, and the
 * pad and keyboard modes of PlayerInput. Each pad or key change set through Host is followed by
 * frames so the game reads it.
 */
using System.Linq;
using Lobby;
using Player;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void PadPressingAJoinsOnceAndStartLoadsTheMatch()
    {
        // Player 2 is passed to Boot, yet the list is empty afterwards: the lobby clears
        // registrations when it loads.
        Game.Boot(Game.Lobby, 2);
        var lobby = Game.Find<PlayerInitializer>();
        Assert.Empty(Scenes.Registered.PlayerIds);
        // The static colors are the lobby's array itself, not a copy.
        Assert.Same(Game.Get<Color[]>(lobby, "m_colors"), PlayerInitializer.m_playerColors);

        Host.Pad(1, a: true);
        // Holding A for 10 frames joins pad 1 once. Pad 2 joins next, so the ids stay in join
        // order.
        Game.Frames(10);
        Host.Pad(2, a: true);
        Game.Frames(1);

        Assert.Equal(new[] { 1, 2 }, Scenes.Registered.PlayerIds);
        var player = Assert.Single(Game.FindAll<PlayerController>(), p => p.GetComponent<PlayerInput>().GetPlayerId() == 1);
        Assert.Equal(Game.Get<Transform[]>(lobby, "m_spawnPoints")[1].position, player.transform.position);
        Assert.Equal(new[] { Game.Get<Material[]>(lobby, "m_playerMaterials")[1], Game.Get<Material>(lobby, "m_solidMaterial") },
            player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials);
        Assert.Equal(Game.Get<Color[]>(lobby, "m_colors")[1], player.PlayerColor);
        // Spawn texts for the joined pads 1 and 2 are hidden, and those of pads 0 and 3 are still
        // shown.
        Assert.Equal(new[] { true, false, false, true }, Game.Get<TextMeshProUGUI[]>(lobby, "m_playerSpawnText").Select(t => t.enabled));
        Assert.Equal(2, Game.FindAll<PlayerController>().Length);

        // Start on pad 3, which never joined, still loads the match.
        Host.Pad(3, start: true);
        Game.Frames(1);
        Assert.Equal("MainGame", Host.Scene);
    }

    [Fact]
    public void RootSpawnsEachRegisteredPlayerAtItsSpawnPointAndBackOnItsPadLeaves()
    {
        Game.Boot(Game.Match, 1, 3);

        var root = Game.Find<Root>();
        var spawns = Game.Get<Transform[]>(root, "m_spawnPoints");
        var colors = Game.Get<Color[]>(root, "m_colors");
        Assert.Equal(2, Game.FindAll<PlayerController>().Length);
        foreach (var id in new[] { 1, 3 })
        {
            var player = Game.Player(id);
            Assert.Equal(spawns[id].position, player.transform.position);
            Assert.Equal(90f, player.transform.eulerAngles.z, 3);
            Assert.Equal(colors[id], player.PlayerColor);
            Assert.Same(Game.Get<Material[]>(root, "m_playerMaterials")[id], player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[0]);
        }
        Assert.Same(colors, PlayerInitializer.m_playerColors);

        // Back on pad 0, which is not registered here, changes nothing. Back on pad 3 returns to
        // the menu.
        Host.Pad(0, back: true);
        Game.Frames(1);
        Assert.Equal("MainGame", Host.Scene);
        Host.Pad(3, back: true);
        Game.Frames(1);
        Assert.Equal("MainMenu", Host.Scene);
    }

    [Fact]
    public void RootWithNobodyRegisteredSpawnsOnePlayerOnPadZeroUnderTheParent()
    {
        Game.Boot(Game.Match);

        var player = Assert.Single(Game.FindAll<PlayerController>());
        Assert.Equal(0, player.GetComponent<PlayerInput>().GetPlayerId());
        Assert.Same(Game.Find<Root>().transform, player.transform.parent);
    }

    [Fact]
    public void PadModeReadsStickTriggerAndStartAndKeepsTheLastValuesWithoutAPad()
    {
        Game.Boot(Game.Match, 0);
        var input = Game.Player(0).GetComponent<PlayerInput>();

        Host.Pad(0, start: true, trigger: 0.4f, x: 0.5f, y: -1f);
        Game.Frames(1);
        var read = input.GetCurrentPlayerInput();
        Assert.Equal((0.5f, -1f, 0.4f, true), (read.HorizontalInput, read.VerticalInput, read.ActionTrigger, read.StartPressed));
        // Pressing A reads as a full trigger of 1, over the 0.4 analog value.
        Host.Pad(0, a: true, trigger: 0.4f);
        Game.Frames(1);
        Assert.Equal(1f, input.GetCurrentPlayerInput().ActionTrigger);

        // A disconnected pad leaves the last values read in place.
        Host.Pad(0, connected: false);
        Game.Frames(1);
        Assert.Equal(1f, input.GetCurrentPlayerInput().ActionTrigger);
        Host.Pad(0);
        // With controller -1 the pad is no longer read, so the 1 stays though the pad now shows
        // nothing pressed.
        input.AssignController(-1);
        Game.Frames(1);
        Assert.Equal(1f, input.GetCurrentPlayerInput().ActionTrigger);
    }

    [Fact]
    public void KeyboardModeReadsAxesSpaceAndEscape()
    {
        Game.Boot(Game.Match, 0);
        // In keyboard mode the axes pass through, Space reads as trigger 1 and Escape as Start.
        var input = Game.Player(0).GetComponent<PlayerInput>().Set("m_useKeyboard", true);

        Host.Axis("Horizontal", -0.3f);
        Host.Axis("Vertical", 0.7f);
        Host.Key(KeyCode.Space, true);
        Host.Key(KeyCode.Escape, true);
        Game.Frames(1);
        var read = input.GetCurrentPlayerInput();
        Assert.Equal((-0.3f, 0.7f, 1f, true), (read.HorizontalInput, read.VerticalInput, read.ActionTrigger, read.StartPressed));

        Host.Key(KeyCode.Space, false);
        Game.Frames(1);
        Assert.Equal(0f, input.GetCurrentPlayerInput().ActionTrigger);
    }
}
