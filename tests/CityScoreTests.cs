/*
 * Checks the city: its health bar, smoke and fire that each start once at a damage threshold,
 * parts that join late or leave, tile scrolling and replacement, the score recorded at game end
 * and the end screen's input delay. Playing lists isPlaying for each particle system with a given
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using City;
using Score;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CityScoreTests
{
    static bool[] Playing(string effect) => Game.FindAll<ParticleSystem>().Where(p => p.name == effect).Select(p => p.isPlaying).ToArray();

    [Fact]
    public void EachDamageEventFiresOnceAtItsThresholdAndZeroHpLoses()
    {
        var city = Game.StartMatch<CityRoot>();
        var slider = city.Get<Slider>("m_slider");
        Assert.Equal(0f, slider.value);
        city.DoDamage();
        // Each hit takes 0.2. The bar shows the damage, 0.2, while health reads 0.8, so the fifth
        // hit reaches 0.
        Assert.Equal(0.2f, slider.value, 4);
        Assert.Equal(0.8f, city.GetHealthPercentage());
        Assert.DoesNotContain(true, Playing("Smoke"));

        city.DoDamage();
        Assert.Equal(Enumerable.Repeat(true, 5), Playing("Smoke"));
        Assert.DoesNotContain(true, Playing("Fire"));
        // Stopping the smoke by hand shows that the third and fourth hits do not start it again.
        // Fire is playing by the fourth hit.
        foreach (var smoke in Game.FindAll<ParticleSystem>().Where(p => p.name == "Smoke"))
            smoke.Stop();
        city.DoDamage();
        city.DoDamage();
        Assert.DoesNotContain(true, Playing("Smoke"));
        Assert.Equal(Enumerable.Repeat(true, 5), Playing("Fire"));

        city.DoDamage();
        Game.Frames(1);
        Assert.Equal("LoosingScreen", Host.Scene);
    }

    [Fact]
    public void PartsRegisterAtStartCatchUpAndLeaveOnDestroy()
    {
        var city = Game.StartMatch<CityRoot>();
        var parts = city.Get<List<CityPartDamage>>("m_currentCityParts");
        Assert.Equal(5, parts.Count);
        city.DoDamage();
        city.DoDamage();

        // A tile spawned after two hits registers in its first frame and catches up: its smoke
        // plays and its fire does not.
        var late = Game.Spawn(Game.Find<CityScrolling>().cityConfig.tileSet[0].cityTile, 20, 0);
        Game.Frames(1);
        Assert.Equal(6, parts.Count);
        Assert.Equal(new[] { true, false }, late.GetComponentsInChildren<ParticleSystem>().Select(p => p.isPlaying));
        Object.Destroy(late);
        Game.Frames(1);
        Assert.Equal(5, parts.Count);
    }

    [Fact]
    public void TilesScrollByCitySpeedAndOnePastTheCutoffIsReplacedAtTheTop()
    {
        Game.StartMatch<CityRoot>();
        var scrolling = Game.Find<CityScrolling>();
        var tiles = scrolling.Get<List<CityTuple>>("_activeTiles");
        var first = tiles[0].cityTile;
        Assert.Equal(-6.01f, first.transform.position.y, 3);
        Assert.Equal(new[] { 4f, 4f, 4f, 4f }, tiles.Zip(tiles.Skip(1), (a, b) => b.cityTile.transform.position.y - a.cityTile.transform.position.y).Select(d => (float)System.Math.Round(d, 3)));
        Game.Frames(10);
        // 0.1 over 10 frames (0.2 s) is 0.5 units a second.
        Assert.Equal(-6.11f, first.transform.position.y, 3);

        scrolling.cityConfig.citySpeed = 10;
        // At speed 10, 21 frames (0.42 s) move the first tile about 4.2 lower, near -10.3. It is
        // gone, and the list still holds tiles 4 apart.
        Game.Frames(21);
        Assert.True(first == null);
        var ys = tiles.Select(t => t.cityTile.transform.position.y).ToArray();
        Assert.Equal(new[] { 4f, 4f, 4f, 4f }, ys.Zip(ys.Skip(1), (a, b) => (float)System.Math.Round(b - a, 3)));
        Assert.All(tiles, t => Assert.Matches("^(Houses|Towers)\\(Clone\\)$", t.cityTile.name));
    }

    [Fact]
    public void GameFinishedRecordsTheScoreAndTheWinningScreenShowsIt()
    {
        // Starting the match resets this 99 to 0.
        ScoreData.TimePassed = 99;
        var city = Game.StartMatch<CityRoot>();
        Assert.Equal(0f, ScoreData.TimePassed);
        Game.Find<BossBehaviour>().OnBossHit(25);
        city.DoDamage();
        // With the start frame, these make 50 frames, the 1 s recorded. The boss at 100 - 25 = 75
        // and the city at 80 are stored too.
        Game.Frames(49);

        Game.Find<ScoreSetter>().GameFinished(true);
        Game.Frames(2);
        Assert.Equal("WinningScreen", Host.Scene);
        Assert.Equal(1f, ScoreData.TimePassed, 3);
        Assert.Equal((75f, 80f), (ScoreData.BossHealthLeft, ScoreData.CityPercentageHealthLeft));
        Assert.Equal($"Congratulations !! \n You managed to defeat the boss in {ScoreData.TimePassed}s. \n The city has 80% hp left. ",
            Game.Find<TextMeshProUGUI>().text);
    }

    [Fact]
    public void EndScreenIgnoresAForTheFirstSecondThenLoadsTheConfiguredScene()
    {
        Game.Boot(Game.Lose);
        // Pad 2's A stays down throughout. After 49 frames (0.98 s) the screen is still shown, and
        // 3 more load MainMenu.
        Host.Pad(2, a: true);
        Game.Frames(49);
        Assert.Equal("LoosingScreen", Host.Scene);
        Game.Frames(3);
        Assert.Equal("MainMenu", Host.Scene);
    }
}
