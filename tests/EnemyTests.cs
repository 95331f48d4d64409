/*
 * Checks enemy movement against the grid: a ball bouncing off a wall, a heavy ball breaking inner
 * walls but not the border, and a harvester eating walls. Wall and Filled write and count grid
 * cells over inclusive rectangles, so a test can build walls and then measure how many are left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Matches the exact type, so a subclass such as BallsHeavy is not taken for a plain Balls.
    /// </summary>
    static T One<T>() where T : Balls => Object.FindObjectsOfType<T>().First(b => b.GetType() == typeof(T));

    static void Wall(int x0, int x1, int y0, int y1)
    {
        for (int x = x0; x <= x1; x++)
            for (int y = y0; y <= y1; y++)
                Play.Board.Grid[x, y] = BaseMap.CM_FILLED;
    }

    /// <summary>
    /// Both ends are inclusive: Filled(0, 2, 3, 44) counts 3 columns by 42 rows, 126 cells.
    /// </summary>
    static int Filled(int x0, int x1, int y0, int y1) =>
        Enumerable.Range(x0, x1 - x0 + 1).Sum(x => Enumerable.Range(y0, y1 - y0 + 1).Count(y => Play.Board.Grid[x, y] == BaseMap.CM_FILLED));

    [Fact]
    public void ABallBouncesOffAWall()
    {
        Play.Level(1);
        var ball = One<Balls>();
        ball.transform.position = new Vector3(5.5f, 1, 20.5f);
        ball.velocity = new Vector3(-1, 0, 0.1f);
        Play.Seconds(1);
        Assert.True(ball.velocity.x > 0);
        Assert.True(ball.transform.position.x >= 3.5f);
    }

    [Fact]
    public void AHeavyBallBreaksInnerWallsButNotTheBorder()
    {
        Play.Level(10);
        var heavy = One<BallsHeavy>();
        heavy.transform.position = new Vector3(5.5f, 1, 20.5f);
        heavy.velocity = new Vector3(-1, 0, 0);
        Play.Seconds(0.5f);
        // The three border columns, rows 3 to 44, must stay whole after the heavy ball hits them.
        Assert.Equal(3 * 42, Filled(0, 2, 3, 44));

        Wall(20, 24, 18, 24);
        heavy.transform.position = new Vector3(17.5f, 1, 21.5f);
        heavy.velocity = new Vector3(1, 0, 0);
        Play.Seconds(0.5f);
        // The wall is 5 by 7, 35 cells, so any fewer means the ball broke some.
        Assert.True(Filled(20, 24, 18, 24) < 35);
    }

    [Fact]
    public void AHarvesterEatsTheWallsInItsWay()
    {
        Play.Level(20);
        var p = One<Harvester>().transform.position;
        // Truncating world x and z gives the grid cell the harvester stands in.
        int x = (int)p.x, y = (int)p.z;
        Wall(x - 3, x + 3, y - 3, y + 3);
        int before = Filled(x - 3, x + 3, y - 3, y + 3);
        Play.Seconds(1);
        Assert.True(Filled(x - 3, x + 3, y - 3, y + 3) < before);
    }
}
