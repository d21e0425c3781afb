using System.Linq;
using Player;
using Stubs;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void RootSpawnsEachRegisteredPlayerAtItsSpawnPointWithItsLook()
    {
        Scenes.Registered.PlayerIds = new() { 1, 3 };
        Game.Boot(Game.Match);

        var players = Game.FindAll<PlayerController>();
        Assert.Equal(2, players.Length);
        var spawns = Game.Get<Transform[]>(Game.Find<Root>(), "m_spawnPoints");
        var colors = Game.Get<Color[]>(Game.Find<Root>(), "m_colors");
        foreach (var (player, id) in players.Zip(new[] { 1, 3 }))
        {
            Assert.Equal(spawns[id].position, player.transform.position);
            Assert.Equal(90f, player.transform.eulerAngles.z, 3);
            Assert.Equal(id, player.GetComponent<PlayerInput>().GetPlayerId());
            Assert.Equal(colors[id], player.PlayerColor);
            Assert.Equal(Game.Get<Material[]>(Game.Find<Root>(), "m_playerMaterials")[id],
                player.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[0]);
        }
        Assert.Same(colors, Lobby.PlayerInitializer.m_playerColors);
    }

    [Fact]
    public void RootWithNobodyRegisteredSpawnsOnePlayerOnPadZeroUnderTheParent()
    {
        Scenes.Registered.PlayerIds = new();
        Game.Boot(Game.Match);

        var player = Assert.Single(Game.FindAll<PlayerController>());
        Assert.Equal(0, player.GetComponent<PlayerInput>().GetPlayerId());
        Assert.Same(Game.Find<Root>().transform, player.transform.parent);
    }
}
