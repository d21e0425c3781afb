// Test helpers: boot a scene that the example builds, advance frames, read the game's private state.
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Player;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// Scene build indices: Menu is MainMenu, Match is MainGame and Lose is LoosingScreen.
    /// </summary>
    public const int Menu = 0, Lobby = 1, Match = 2, Win = 3, Lose = 4;

    public static void Boot(int scene, params int[] players)
    {
        // The ids are set before Scenes.Register and Host.Boot so the booted scene sees them.
        // Passing no ids leaves nobody registered.
        Scenes.Registered.PlayerIds = new List<int>(players);
        // A fixed seed makes the game's random picks repeat on every run.
        Random.InitState(7);
        Scenes.Register();
        Host.Boot(scene);
    }

    public static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++)
            Host.Frame();
    }

    // The match with player 0, after its first frame.
    public static T StartMatch<T>() where T : Object
    {
        Boot(Match, 0);
        Frames(1);
        return Find<T>();
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Single throws unless exactly one player has the id.
    /// </summary>
    public static PlayerController Player(int id) => FindAll<PlayerController>().Single(p => p.GetComponent<PlayerInput>().GetPlayerId() == id);

    public static GameObject Spawn(GameObject prefab, float x, float y, float angle = 0) =>
        Object.Instantiate(prefab, new Vector3(x, y), Quaternion.Euler(0, 0, angle));

    // Delivers a contact as Unity's physics would.
    public static void Touch(Component receiver, GameObject other, string message = "OnTriggerEnter2D") =>
        receiver.gameObject.SendMessage(message, other.GetComponent<Collider2D>());

    public static T Get<T>(this object target, string field)
    {
        // With DeclaredOnly, GetField sees one type at a time, so the loop climbs the base types.
        // A name found nowhere ends with a NullReferenceException once the walk passes object.
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                return (T)info.GetValue(target);
        }
    }
}
