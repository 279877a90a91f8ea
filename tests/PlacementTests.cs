/*
 * Places blocks through PlacementManager.Place on a park built from an empty map and checks the
 * grid. The tests cover road models and yaw chosen from neighbouring cells, each road's direction
 * toward each attraction, multi-cell footprints, removal, and the gold rules. Cells are (x, y)
 * pairs. Place returns null when placement is refused, and several assertions use that as the
 * signal. Road shape is read back from the active child model and the Y Euler angle.
 */
using UnityEngine;
using Xunit;
using Dir = Road.ConnectDirection;

/// <summary>
/// Building the park through PlacementManager, with the example's blank prefabs.
/// </summary>
public class PlacementTests : HostTest
{
    /// <summary>
    /// Set in the constructor after the empty park is built. xUnit makes a new instance of the
    /// class for each test, so every test starts on its own empty park.
    /// </summary>
    private readonly PlacementManager _placement;

    public PlacementTests()
    {
        Program.BuildPark(new string[0]);
        _placement = PlacementManager.Instance;
    }

    private BlockStructure Place(char kind, int x, int y)
    {
        return _placement.Place(Program.Blocks[kind], x, y);
    }

    private Road RoadAt(int x, int y)
    {
        return (Road)_placement.GetBlock(x, y);
    }

    /// <summary>
    /// Takes the first active model among Up, T and Cross, falls back to L when none is active, and
    /// appends the yaw, giving strings such as "T 270".
    /// </summary>
    private string Shape(int x, int y)
    {
        Road road = RoadAt(x, y);
        string model = road.Up.activeSelf ? "Up" : road.T.activeSelf ? "T" : road.Cross.activeSelf ? "Cross" : "L";
        return model + " " + road.transform.localEulerAngles.y;
    }

    [Fact]
    public void RoadsTakeTheirModelAndYawFromTheirSides()
    {
        // A lone road shows Up at 90 and has no direction to pick. Neighbours on both sides in x
        // turn it to Up 0, a third at (2, 3) makes it T 270, and a fourth makes it a Cross.
        Place('#', 2, 2);
        Assert.Equal("Up 90", Shape(2, 2));
        Assert.Equal(Dir.None, RoadAt(2, 2).RandomDirection());
        Place('#', 1, 2);
        Place('#', 3, 2);
        Assert.Equal("Up 0", Shape(2, 2));
        Place('#', 2, 3);
        Assert.Equal("T 270", Shape(2, 2));
        Assert.Equal("Up 90", Shape(2, 3));
        Place('#', 2, 1);
        Assert.StartsWith("Cross", Shape(2, 2));

        // Adding (1, 3) forms corners: L 270 there, L 0 at (2, 3) and L 180 at (1, 2). The ride at
        // (3, 3) also counts as a side, turning (3, 2) to L 90 and (2, 3) to T 90.
        Place('#', 1, 3);
        Assert.Equal("L 270", Shape(1, 3));
        Assert.Equal("L 0", Shape(2, 3));
        Assert.Equal("L 180", Shape(1, 2));
        Place('R', 3, 3);
        Assert.Equal("L 90", Shape(3, 2));
        Assert.Equal("T 90", Shape(2, 3));
        // L has no model of its own here; it is what remains when Up, T and Cross are all
        // inactive.
        Assert.All(new[] { RoadAt(1, 2).Up, RoadAt(1, 2).T, RoadAt(1, 2).Cross }, model => Assert.False(model.activeSelf));
    }

    [Fact]
    public void RoadsLearnTheWayToAnAttractionWhicheverIsPlacedFirst()
    {
        // Each order places roads at x 0 to 2 and a ride at x 3 in a different sequence, on rows
        // 0, 2 and 4 so the rows never touch, and every order must end with the same directions.
        // The road beside the ride answers None yet still holds a path entry, so None there means
        // the ride is adjacent, not unreachable.
        string[] orders = { "012R", "R210", "R012" };
        for (int row = 0; row < orders.Length; row++)
        {
            int y = row * 2;
            BlockStructure ride = null;
            foreach (char step in orders[row])
            {
                if (step == 'R')
                    ride = Place('R', 3, y);
                else
                    Place('#', step - '0', y);
            }

            Assert.Equal(Dir.Right, RoadAt(0, y).DirectionToAmusement(ride));
            Assert.Equal(Dir.Right, RoadAt(1, y).DirectionToAmusement(ride));
            Assert.Equal(Dir.None, RoadAt(2, y).DirectionToAmusement(ride));
            Assert.True(RoadAt(2, y).AmusementPaths.ContainsKey(ride));
        }
    }

    [Fact]
    public void BigRideCoversItsFootprintAndIsReachedFromAnySide()
    {
        // M placed at cell (3, 3) stands at world (3, 0, 3) and also covers (2, 2), (2, 3) and (3,
        // 2), so its footprint reaches toward lower x and y. Roads touching any side get a path
        // with None, and (0, 2), one step out, points Right.
        Place('#', 1, 2);
        Place('#', 4, 3);
        BlockStructure bigRide = Place('M', 3, 3);
        Place('#', 2, 4);
        Place('#', 0, 2);

        Assert.Equal(new Vector3(3, 0, 3), bigRide.transform.position);
        Assert.All(new[] { _placement.GetBlock(2, 2), _placement.GetBlock(2, 3), _placement.GetBlock(3, 2) }, block => Assert.Same(bigRide, block));
        Assert.Null(_placement.GetBlock(1, 1));
        foreach (Road road in new[] { RoadAt(1, 2), RoadAt(4, 3), RoadAt(2, 4) })
        {
            Assert.True(road.AmusementPaths.ContainsKey(bigRide));
            Assert.Equal(Dir.None, road.DirectionToAmusement(bigRide));
        }
        Assert.Equal(Dir.Right, RoadAt(0, 2).DirectionToAmusement(bigRide));
    }

    [Fact]
    public void RemovingARoadReshapesItsNeighboursAndReroutes()
    {
        // Eight roads form a ring around the empty cell (1, 1), with the ride outside it at (3,
        // 1).
        int[,] ring = { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 2, 1 }, { 2, 2 }, { 1, 2 }, { 0, 2 }, { 0, 1 } };
        for (int i = 0; i < ring.GetLength(0); i++)
            Place('#', ring[i, 0], ring[i, 1]);
        BlockStructure ride = Place('R', 3, 1);
        Place('E', 6, 6);
        Assert.True(_placement.HasEntrance);
        Assert.Equal("L 180", Shape(0, 0));
        Assert.Equal(Dir.Top, RoadAt(0, 0).DirectionToAmusement(ride));
        Assert.Equal(Dir.Left, RoadAt(2, 0).DirectionToAmusement(ride));

        // Removing (0, 1) breaks the ring, so the corners at (0, 0) and (0, 2) keep one neighbour
        // each and show Up 0. Both routes change: (0, 0) now heads Right and (2, 0) Top. Removing
        // the block at (6, 6) clears HasEntrance.
        _placement.Remove(0, 1);
        _placement.Remove(6, 6);
        Host.Step(Frame);

        Assert.Null(_placement.GetBlock(0, 1));
        Assert.False(_placement.HasEntrance);
        Assert.Equal("Up 0", Shape(0, 0));
        Assert.Equal("Up 0", Shape(0, 2));
        Assert.Equal(Dir.Right, RoadAt(0, 0).DirectionToAmusement(ride));
        Assert.Equal(Dir.Top, RoadAt(2, 0).DirectionToAmusement(ride));
    }

    [Fact]
    public void CuttingARoadDropsTheWayBeyondTheGap()
    {
        BlockStructure ride = Place('R', 0, 0);
        for (int x = 1; x <= 4; x++)
            Place('#', x, 0);

        // The road at (1, 0) still touches the ride and keeps its path, while (3, 0) and (4, 0),
        // cut off beyond the gap, lose theirs.
        _placement.Remove(2, 0);

        Assert.True(RoadAt(1, 0).AmusementPaths.ContainsKey(ride));
        Assert.False(RoadAt(3, 0).HasPath() || RoadAt(4, 0).HasPath());
    }

    [Fact]
    public void PlacingIsRefusedOnTakenOrOutsideCellsAndShortGold()
    {
        Assert.NotNull(Place('#', 0, 0));
        Assert.NotNull(Place('M', 5, 5));
        // From 1000 gold, a road at 10 and M at 300 leave 690, and SpentGold sums them to 310.
        Assert.Equal(1000 - 10 - 300, _placement.Gold);
        Assert.Equal(310, _placement.SpentGold);

        // The refusals are a taken cell, (4, 4) inside the footprint of M at (5, 5), x of -1 or
        // GridWidth, M at (0, 3) whose footprint would reach x -1, and 5 gold against a cost of
        // 10. None of them change SpentGold.
        Assert.Null(Place('#', 0, 0));
        Assert.Null(Place('#', 4, 4));
        Assert.Null(Place('#', -1, 0));
        Assert.Null(Place('#', _placement.GridWidth, 0));
        Assert.Null(Place('M', 0, 3));
        _placement.Gold = 5;
        Assert.Null(Place('#', 9, 9));
        Assert.Equal(310, _placement.SpentGold);

        _placement.ResetSpentGold();
        Assert.Equal(0, _placement.SpentGold);
    }
}
