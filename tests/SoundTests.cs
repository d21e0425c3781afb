/*
 * Checks how SFX maps categories to audio sources, which sources it registers, its debug key and
 * animation-event triggers, and how BGM persists across scene loads. Tests either start a match
 * with SFX present or boot a scene and advance frames, then assert on the stub AudioSource.Played
 * record, source state and positions, or the host log.
 */
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Single throws if no source or more than one carries the name, so each lookup also asserts
    /// the name is unique in the scene.
    /// </summary>
    static AudioSource Source(string name) => Game.FindAll<AudioSource>().Single(s => s.name == name);

    [Fact]
    public void PlayGlobalAndAtPositionPlayTheCategorysSourceThereAsAOneShot()
    {
        Game.StartMatch<SFX>();
        var source = Source("BOMB_Hit_City");
        // A global play moves the category's source to the camera and records its clip as a
        // one-shot; a positional play moves that same source to the given point.
        SFX.PlayGlobal(SFXCategory.BOMB_Hit_City);
        Assert.Same(source.clip, AudioSource.Played.Last());
        Assert.True(source.isPlaying && source.transform.position == Camera.main.transform.position);
        SFX.PlayAtPosition(SFXCategory.BOMB_Hit_City, new Vector3(1, 2));
        Assert.True(source.transform.position == new Vector3(1, 2));

        // The match scene holds no source for the button-press category, so playing it records
        // nothing.
        int played = AudioSource.Played.Count;
        SFX.PlayGlobal(SFXCategory.UI_Button_Press);
        Assert.Equal(played, AudioSource.Played.Count);
    }

    [Fact]
    public void WithoutSFXInTheSceneAnErrorIsLogged()
    {
        // The menu scene has no SFX object, so the static call only logs the missing-instance
        // error.
        Game.Boot(Game.Menu);
        Game.Frames(1);
        SFX.PlayGlobal(SFXCategory.GEN_Win);
        Assert.Contains("Error: Missing SFX instance. Is there one in the scene?", Host.Log);
    }

    [Fact]
    public void ABusySourceIsPassedOverForAnIdleOneAndWhenAllAreBusyOneIsReused()
    {
        Game.StartMatch<SFX>();
        // The two PlayerHit sources serve the weak, medium and strong categories alike: the second
        // play passes over the busy first source, and the third, with both busy, reuses one,
        // giving three recorded plays.
        SFX.PlayGlobal(SFXCategory.PC_Get_Hit_B_Weak);
        SFX.PlayGlobal(SFXCategory.PC_Get_Hit_B_Medium);
        Assert.True(Source("PlayerHit1").isPlaying && Source("PlayerHit2").isPlaying);
        SFX.PlayGlobal(SFXCategory.PC_Get_Hit_B_Strong);
        Assert.Equal(3, AudioSource.Played.Count(c => c.name.StartsWith("PlayerHit")));
    }

    [Fact]
    public void ACollectionSharingATagAddsItsSourcesToThatCategoryAlone()
    {
        Game.Boot(Game.Match, 0);
        var kick = new GameObject("Kick");
        kick.transform.parent = Game.Find<SFX>().transform;
        // The collection is parented under SFX before the frame in which sources register; tagged
        // only for the weak category, its Kick source is never chosen for medium plays.
        kick.AddComponent<AudioSourceCollection>();
        kick.AddComponent<TaggedSFXCollection>().Set("categoryTags", new[] { SFXCategory.PC_Get_Hit_B_Weak });
        kick.AddComponent<AudioSource>().clip = new AudioClip { name = "Kick" };
        Game.Frames(1);
        for (int i = 0; i < 3; i++)
            SFX.PlayGlobal(SFXCategory.PC_Get_Hit_B_Medium);
        Assert.DoesNotContain(AudioSource.Played, c => c.name == "Kick");
    }

    [Fact]
    public void ADisabledSourceIsNotRegistered()
    {
        Game.Boot(Game.Match, 0);
        // Registration happens during the first frame, so a source disabled then stays
        // unregistered even after it is re-enabled.
        Source("BOMB_Hit_Water").enabled = false;
        Game.Frames(1);
        Source("BOMB_Hit_Water").enabled = true;
        SFX.PlayGlobal(SFXCategory.BOMB_Hit_Water);
        Assert.DoesNotContain(AudioSource.Played, c => c.name == "BOMB_Hit_Water");
    }

    [Fact]
    public void SpecificSoundsCategoryStopsTheDebugKeyAndAnimationEvents()
    {
        var sfx = Game.StartMatch<SFX>();
        var (hit1, hit2) = (Source("PlayerHit1"), Source("PlayerHit2"));
        // PlaySpecificSFX picks a source by name within a category and moves it there;
        // StopSFXCategory for the strong category also stops sources started under weak, because
        // the categories share the PlayerHit sources.
        sfx.PlaySpecificSFX(SFXCategory.PC_Get_Hit_B_Weak, "PlayerHit2", new Vector3(3, 0));
        Assert.True(hit2.isPlaying && !hit1.isPlaying && hit2.transform.position == new Vector3(3, 0));
        sfx.StopSpecificSFX(SFXCategory.PC_Get_Hit_B_Weak, "PlayerHit2");
        Assert.False(hit2.isPlaying);
        sfx.PlaySpecificSFX(SFXCategory.PC_Get_Hit_B_Weak, "PlayerHit1", Vector3.zero);
        sfx.PlaySpecificSFX(SFXCategory.PC_Get_Hit_B_Weak, "PlayerHit2", Vector3.zero);
        sfx.StopSFXCategory(SFXCategory.PC_Get_Hit_B_Strong);
        Assert.False(hit1.isPlaying || hit2.isPlaying);

        (sfx.enableDebugStuff, sfx.group) = (true, SFXCategory.BOMB_Hit_Water);
        // With debug enabled, pressing P plays whatever category group holds.
        Host.Key(KeyCode.P, true);
        Game.Frames(1);
        Assert.Equal("BOMB_Hit_Water", AudioSource.Played.Last().name);

        var animator = Game.Find<BossBehaviour>().animator;
        // The GetHit animation raises an SFXAnimationEvent within six frames; it plays at the
        // camera unless customSfxOrigin is set, in which case the source moves to that transform.
        animator.SetTrigger("GetHit");
        Game.Frames(6);
        Assert.Equal("BOSS_Get_Hit", AudioSource.Played.Last().name);
        Assert.True(Source("BOSS_Get_Hit").transform.position == Camera.main.transform.position);
        var origin = new GameObject("Origin").transform;
        origin.position = new Vector3(-2, 1);
        animator.GetComponent<SFXAnimationEvent>().Set("customSfxOrigin", origin);
        animator.SetTrigger("GetHit");
        Game.Frames(6);
        Assert.True(Source("BOSS_Get_Hit").transform.position == origin.position);
    }

    [Fact]
    public void MusicSurvivesSceneLoadsAndOnlyAnotherClipReplacesIt()
    {
        // The menu's BGM keeps playing and stays the only instance through loads of the lobby and
        // then the menu again.
        Game.Boot(Game.Menu);
        Game.Frames(1);
        var menuMusic = Assert.Single(Game.FindAll<BGM>());
        Assert.True(menuMusic.GetComponent<AudioSource>().isPlaying);
        foreach (var scene in new[] { Game.Lobby, Game.Menu })
        {
            SceneManager.LoadScene(scene);
            Game.Frames(2);
            Assert.Same(menuMusic, Assert.Single(Game.FindAll<BGM>()));
            Assert.True(menuMusic.GetComponent<AudioSource>().isPlaying);
        }

        // The match scene brings a different clip, so the menu's BGM is destroyed and a single
        // BattleTheme instance plays.
        SceneManager.LoadScene(Game.Match);
        Game.Frames(2);
        var battleMusic = Assert.Single(Game.FindAll<BGM>()).GetComponent<AudioSource>();
        Assert.True(menuMusic == null);
        Assert.True(battleMusic.isPlaying);
        Assert.Equal("BattleTheme", battleMusic.clip.name);
    }
}
