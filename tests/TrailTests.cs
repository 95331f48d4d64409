using UnityEngine;
using Xunit;

public class TrailTests
{
    [Fact]
    public void ClosingATrailIntoTheWallFillsTheSideWithoutEnemies()
    {
        Play.Level(1);
        Play.Do("up");
        Play.Seconds(5);

        var board = Play.Board;
        Assert.Empty(Play.Craft.Way);
        Assert.Equal(BaseMap.CM_FILLED, board.Grid[32, 20]);
        Assert.Equal(BaseMap.CM_FILLED, board.Grid[10, 20]);
        Assert.Equal(BaseMap.CM_EMPTY, board.Grid[50, 20]);
        Assert.True(Player.Score > 1000);
        Assert.StartsWith("69", board.PersentText.text);
        Assert.NotEmpty(board.TrisDynamic.m.triangles);
        Assert.NotEmpty(board.TrisGap.m.triangles);
    }
}
