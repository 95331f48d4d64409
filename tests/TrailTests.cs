/*
 * Checks trail drawing and steering: a trail closed into a wall fills the side with no enemies,
 * scores and rebuilds the meshes, and taps steer the craft or stop it.
 */
using UnityEngine;
using Xunit;

public class TrailTests
{
    [Fact]
    public void ClosingATrailIntoTheWallFillsTheSideWithoutEnemies()
    {
        Play.Level(1);
        Play.Do("up");
        // Five seconds of moving up from column 32 reach the far wall and close the trail.
        Play.Seconds(5);

        var board = Play.Board;
        Assert.Empty(Play.Craft.Way);
        Assert.Equal(BaseMap.CM_FILLED, board.Grid[32, 20]);
        Assert.Equal(BaseMap.CM_FILLED, board.Grid[10, 20]);
        // The left side, with no enemies, is filled; the right side stays empty.
        Assert.Equal(BaseMap.CM_EMPTY, board.Grid[50, 20]);
        Assert.True(Player.Score > 1000);
        Assert.StartsWith("69", board.PersentText.text);
        Assert.NotEmpty(board.TrisDynamic.m.triangles);
        Assert.NotEmpty(board.TrisGap.m.triangles);

        var walls = new GameObject("Walls");
        walls.AddComponent<MeshFilter>();
        walls.AddComponent<GapMesh>().GenerateMesh(board.Grid, board.MaxX, board.MaxY, BaseMap.CM_EMPTY, BaseMap.CM_FILLED);
        Play.Frames(1);
        // A GapMesh built on a new object from the grid also yields triangles.
        Assert.NotEmpty(walls.GetComponent<MeshFilter>().mesh.triangles);
    }

    [Fact]
    public void ATouchSteersTheCraftAndATouchOnItStopsItOnAWall()
    {
        Play.Level(1, still: true);
        // A tap at x 50 along the bottom row sends the craft right along the wall.
        Play.Do("tap 50 0.5");
        Play.Seconds(0.5f);
        var p = Play.Craft.transform.position;
        Assert.True(p.x > 35);
        Assert.Equal(50, TouchInput.hitPoint.x, 1);

        // Tapping half a cell right of the craft stops it where it is.
        Play.Do($"tap {p.x + 0.5f} {p.z}");
        var stopped = Play.Craft.transform.position;
        Play.Seconds(0.5f);
        Assert.Equal(stopped.x, Play.Craft.transform.position.x, 1);

        Play.Do("tap 40 30");
        Play.Seconds(0.5f);
        // A tap inside the board turns the craft off the wall, upward.
        Assert.True(Play.Craft.transform.position.z > 3);
    }
}
