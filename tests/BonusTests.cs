/*
 * Checks bonus drops and their effects by driving the game through Play: a time bonus that appears
 * when the clock runs low, the timing of drops, how long a speed bonus lasts, and an enemy
 * destroying a bonus. Lying collects every live Bonus each time it is read, so a picked-up or
 * smashed bonus drops out of it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests
{
    static Bonus[] Lying => Object.FindObjectsOfType<Bonus>();

    [Fact]
    public void ATimeBonusDropsNearTheEndAndTheCraftPicksItUp()
    {
        Play.Level(1, still: true);
        // With only 14 seconds left, a time bonus is expected to appear on the very next frame.
        Player.TimeLeft = 14;
        Play.Frames(1);
        var bonus = Assert.Single(Lying.OfType<TimeBonus>());
        Play.Do("up");
        var p = Play.Craft.transform.position;
        // After "up" the craft moves along +z, so this puts the bonus two cells ahead of it, in
        // its path.
        bonus.transform.position = new Vector3(p.x, 2, p.z + 2);
        Play.Seconds(0.5f);

        // The engine's == treats a destroyed object as null, so this means the craft picked the
        // bonus up.
        Assert.True(bonus == null);
        Assert.True(Player.TimeLeft > 20);
        // The label shows the time rounded to whole seconds: 24.6 gives "25".
        Assert.Equal(Player.TimeLeft.ToString("0"), Play.Craft.TimeText.text);
    }

    [Fact]
    public void TimedDropsComeEveryThreeToSixSecondsOneAtATime()
    {
        Play.Menu(("ShowHelp", 1));
        Play.Do("level 1");
        Play.Until(() => Object.FindObjectOfType<BonusController>() != null, 1);
        var controller = Object.FindObjectOfType<BonusController>();
        // Zip pairs each cached bonus with the next one, so consecutive drop ranges must join end
        // to start with no gap.
        Assert.True(controller.Cache.Zip(controller.Cache.Skip(1), (a, b) => a.To == b.From).All(x => x));
        // At 60 frames a second, nothing may drop within 174 frames, but something must drop
        // within 192.
        Assert.False(Play.Until(() => Lying.Length > 0, 2.9f));
        Assert.True(Play.Until(() => Lying.Length > 0, 3.2f));
        Assert.Single(Lying);
    }

    [Fact]
    public void ASpeedBonusLastsTenSeconds()
    {
        Play.Level(1, still: true);
        var speed = Object.FindObjectOfType<BonusController>().Cache.OfType<AcceletateBonus>().Single();
        speed.Get();
        Play.Frames(1);
        Assert.Equal(1.25f, Player.PlayerSpeed.Value);
        Play.Seconds(9.5f);
        Assert.Equal(1.25f, Player.PlayerSpeed.Value);
        Play.Seconds(1);
        Assert.Equal(1f, Player.PlayerSpeed.Value);
    }

    [Fact]
    public void AnEnemySmashesABonus()
    {
        Play.Level(1, still: true);
        var ball = Object.FindObjectsOfType<Balls>().First();
        var life = Object.FindObjectOfType<BonusController>().Cache.OfType<LifeBonus>().Single();
        // A copy of the cached life bonus is put 5 units above a ball, so the ball's path meets
        // it.
        var bonus = Object.Instantiate(life, ball.transform.position + new Vector3(0, 5, 0), Quaternion.identity);
        Play.Seconds(1);
        Assert.True(bonus == null);
        // Lives stay at 3: the smashed bonus gave the craft nothing.
        Assert.Equal("3", Play.Lives);
    }
}
