using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Road : BlockStructure
{
    [Flags]
    public enum ConnectDirection
    {
        None = 0,
        Top = 1,
        Left = 2,
        Right = 4,
        Bottom = 8
    }

    private int _x;
    private int _y;

    public GameObject Up;
    public GameObject T;
    public GameObject Cross;
    public GameObject L;

    #region Fields

    private ConnectDirection _connectDirections;
    private List<ConnectDirection> _availableDirections;
    private Dictionary<BlockStructure, ConnectDirection> _pathToAmusement;
    private static List<BlockStructure> _walkedBlocks;
    private static List<BlockStructure> _assignedBlocks;

    #endregion

    #region Properties

    /// <summary>
    /// Available directions from this road on.
    /// </summary>
    public ConnectDirection ConnectDirections { get { return _connectDirections; } }

    /// <summary>
    /// Path to the amusements and the directions were to cowolk.
    /// </summary>
    public Dictionary<BlockStructure, ConnectDirection> AmusementPaths { get { return _pathToAmusement; } }

    #endregion
    
    #region Public Methods

    /// <summary>
    /// Builds this road's path table from its four edge neighbours: every amusement a neighbouring
    /// road already knows is reached by stepping towards that neighbour, and each neighbour is
    /// reshaped to join this tile.
    /// </summary>
    public override void Placed(int x, int y)
    {
        // The table is recreated on every placement, so a road placed again starts with no known
        // amusements.
        _pathToAmusement = new Dictionary<BlockStructure, ConnectDirection>();

        // Stored before any walking, because WalkRoadTo and AssignPathToObject look up neighbours
        // from these coordinates.
        _x = x;
        _y = y;

        PlacementManager.NeighborResult result = ShapeRoad(x, y);

        for (int xProc = -1; xProc <= 1; xProc++)
        {
            for (int yProc = -1; yProc <= 1; yProc++)
            {
                // Keeps only the four edge offsets where exactly one of x and y is zero; diagonals
                // and the centre are skipped.
                if (Math.Abs(xProc) != Math.Abs(yProc))
                {
                    BlockStructure neighbor = result.Get(xProc, yProc);

                    if (neighbor != null)
                    {
                        if (neighbor is Road)
                        {
                            Road neighborRoad = (Road)neighbor;

                            // Keys are copied to an array because the walk below can reassign
                            // entries on roads while they are being read.
                            BlockStructure[] paths = neighborRoad.AmusementPaths.Keys.ToArray();
                            for (int i = 0; i < paths.Length; i++)
                            {
                                // The first neighbour that offers an amusement decides the
                                // direction; later neighbours offering the same one are ignored.
                                if (!_pathToAmusement.ContainsKey(paths[i]))
                                {
                                    ConnectDirection direction = DirectionFromOffset(xProc, yProc);
                                    _pathToAmusement.Add(paths[i], direction);

                                    // Follows the stored directions towards the amusement and
                                    // reassigns paths from the road it reaches, so the roads it
                                    // spreads to are updated to include this tile.
                                    Road goalPath = WalkRoadTo(paths[i]);
                                    if(goalPath != null)
                                        goalPath.AssignPathToObject(paths[i]);
                                }
                            }

                            // The neighbour is reshaped at its own grid position so its model now
                            // connects towards this tile.
                            neighborRoad.ShapeRoad(x + xProc, y + yProc);
                        }
                        else // is going to be an amusement 
                        {
                            // A non-road neighbour is taken as an amusement and this road becomes
                            // the root of a flood fill towards it.
                            AssignPathToObject(neighbor);
                        }
                    }
                }
            }
        }

        // The base call comes last, after shaping and path assignment.
        base.Placed(x, y);
    }

    /// <summary>
    /// Maps an edge offset to a direction, with y of +1 being Top; any other offset, diagonals
    /// included, gives None.
    /// </summary>
    public ConnectDirection DirectionFromOffset(int x, int y)
    {
        if (x == 0 && y == 1)
        {
            return ConnectDirection.Top;
        }
        else if (x == 1 && y == 0)
        {
            return ConnectDirection.Right;
        }
        else if (x == -1 && y == 0)
        {
            return ConnectDirection.Left;
        }
        else if (x == 0 && y == -1)
        {
            return ConnectDirection.Bottom;
        }

        return ConnectDirection.None;
    }

    /// <summary>
    /// Returns the direction to this amusement.
    /// </summary>
    /// <param name="amusement">Amusement to find the direction to.</param>
    /// <returns>Direction to amusement from this road.</returns>
    public ConnectDirection DirectionToAmusement(BlockStructure amusement)
    {
        // None means both "unknown amusement" and "adjacent to it", since the root road of a flood
        // fill stores None.
        if (_pathToAmusement.ContainsKey(amusement))
            return _pathToAmusement[amusement];

        return ConnectDirection.None;
    }

    /// <summary>
    /// Before removal, each known amusement is walked to and reassigned from there, and adjacent
    /// roads are reshaped; the same work is repeated once per adjacent road.
    /// </summary>
    public override void Deleted(int x, int y)
    {
        PlacementManager.NeighborResult result = PlacementManager.Instance.GetNeighbors(x, y);

        for (int xProc = -1; xProc <= 1; xProc++)
        {
            for (int yProc = -1; yProc <= 1; yProc++)
            {
                if (Math.Abs(xProc) != Math.Abs(yProc))
                {
                    BlockStructure neighbor = result.Get(xProc, yProc);

                    if (neighbor != null && neighbor is Road)
                    {
                        BlockStructure[] amusementPaths = AmusementPaths.Keys.ToArray();
                        for (int i = 0; i < amusementPaths.Length; i++)
                        {
                            // The neighbour's roads forget the way, and only those still joined to
                            // the road next to the amusement learn it again.
                            Road goalPath = WalkRoadTo(amusementPaths[i]);
                            ((Road)neighbor).RemovePathToObject(amusementPaths[i]);
                            if(goalPath != null && goalPath != this)
                                goalPath.AssignPathToObject(amusementPaths[i]);
                        }

                        ((Road)neighbor).ShapeRoad(x + xProc, y + yProc);
                    }
                }
            }
        }

        base.Deleted(x, y);
    }

    /// <summary>
    /// True if this roads has a path to any amusement.
    /// </summary>
    /// <returns>True if this roads has a path to any amusement.</returns>
    public bool HasPath()
    {
        // Empty table means no amusement is reachable through this road.
        return _pathToAmusement.Count != 0;
    }

    /// <summary>
    /// Finds the next road on the path to this amusement.
    /// </summary>
    /// <param name="amusement">Amusement that ist searched.</param>
    /// <returns>Next Road on the way to this amusement.</returns>
    private Road WalkRoadTo(BlockStructure amusement)
    {
        // init the list of blocks walked on initially
        if (_walkedBlocks == null)
            _walkedBlocks = new List<BlockStructure>();
        else
            _walkedBlocks.Clear();

        return WalkRoadTo(amusement, true);
    }

    /// <summary>
    /// Finds the next road on the path to this amusement.
    /// Will not go on any road that has already been touched while searching for this path.
    /// </summary>
    /// <param name="amusement">Amusement that ist searched.</param>
    /// <param name="allowGiveUp">Can this iteration return null if it is not able to link to an amusement.</param>
    /// <returns>Next Road on the way to this amusement.</returns>
    private Road WalkRoadTo(BlockStructure amusement, bool allowGiveUp)
    {
        // A None direction marks the road next to the amusement, or one with no entry at all, and
        // ends the walk there.
        ConnectDirection direction = DirectionToAmusement(amusement);

        if (direction == ConnectDirection.None)
        {
            return this;
        }

        switch (direction)
        {
            case ConnectDirection.Left:

                BlockStructure leftBlock = PlacementManager.Instance.GetBlock(_x - 1, _y);
                // With allowGiveUp set, a road already visited stops the walk and null is
                // returned, which prevents endless loops on circular roads.
                if (!allowGiveUp || !_walkedBlocks.Contains(leftBlock))
                {
                    // A missing or non-road block in the stored direction also ends the walk with
                    // null.
                    if (leftBlock != null && leftBlock is Road)
                    {
                        Road left = (Road)leftBlock;

                        _walkedBlocks.Add(left);
                        return left.WalkRoadTo(amusement, true);
                    }
                }

                break;

            case ConnectDirection.Right:

                BlockStructure rightBlock = PlacementManager.Instance.GetBlock(_x + 1, _y);
                if (!allowGiveUp || !_walkedBlocks.Contains(rightBlock))
                {
                    if (rightBlock != null && rightBlock is Road)
                    {
                        Road right = (Road)rightBlock;

                        _walkedBlocks.Add(right);
                        return right.WalkRoadTo(amusement, true);
                    }
                }

                break;

            case ConnectDirection.Top:

                BlockStructure topBlock = PlacementManager.Instance.GetBlock(_x, _y + 1);
                if (!allowGiveUp || !_walkedBlocks.Contains(topBlock))
                {
                    if (topBlock != null && topBlock is Road)
                    {
                        Road top = (Road)topBlock;

                        _walkedBlocks.Add(top);
                        return top.WalkRoadTo(amusement, true);
                    }
                }

                break;

            case ConnectDirection.Bottom:

                BlockStructure bottomBlock = PlacementManager.Instance.GetBlock(_x, _y - 1);
                if (!allowGiveUp || !_walkedBlocks.Contains(bottomBlock))
                {
                    if (bottomBlock != null && bottomBlock is Road)
                    {
                        Road bottom = (Road)bottomBlock;

                        _walkedBlocks.Add(bottom);
                        return bottom.WalkRoadTo(amusement, true);
                    }
                }

                break;
        }

       // Reached when a step is refused; callers skip reassignment on null.
       return null;
   }

    /// <summary>
    /// Assigns a path to this amusement to all connected roads.
    /// </summary>
    /// <param name="amusement">Amusement he is going to assign.</param>
    public void AssignPathToObject(BlockStructure amusement)
    {
        // Static visited list shared by all roads; it is cleared for each new flood fill.
        if (_assignedBlocks == null)
            _assignedBlocks = new List<BlockStructure>();
        else
            _assignedBlocks.Clear();

        // The starting road gets None, marking it as the road next to the amusement.
        AssignPathToObject(amusement, ConnectDirection.None);
    }


    /// <summary>
    /// Assigns a path to this amusement to all connected roads.
    /// Will not go on a road that is already assigned while assigning a path for this amusement.
    /// </summary>
    /// <param name="amusement">Amusement he is going to assign.</param>
    /// <param name="toNext">Direction to the next amusement this road is linked to.</param>
    private void AssignPathToObject(BlockStructure amusement, ConnectDirection toNext)
    {
        // Overwrites any older direction, so the latest fill from a root decides the route.
        if (_pathToAmusement.ContainsKey(amusement))
            _pathToAmusement[amusement] = toNext;
        else
            _pathToAmusement.Add(amusement, toNext);
        
        // Marked before recursing so a neighbour never spreads back to this road.
        _assignedBlocks.Add(this);

        PlacementManager.NeighborResult result = PlacementManager.Instance.GetNeighbors(_x, _y);

        // Each neighbour is told to step back towards this road, for example the road above stores
        // Bottom.
        if (result.T && result.T is Road && !_assignedBlocks.Contains(result.T))
            ((Road)result.T).AssignPathToObject(amusement, ConnectDirection.Bottom);
        if (result.R && result.R is Road && !_assignedBlocks.Contains(result.R))
            ((Road)result.R).AssignPathToObject(amusement, ConnectDirection.Left);
        if (result.L && result.L is Road && !_assignedBlocks.Contains(result.L))
            ((Road)result.L).AssignPathToObject(amusement, ConnectDirection.Right);
        if (result.B && result.B is Road && !_assignedBlocks.Contains(result.B))
            ((Road)result.B).AssignPathToObject(amusement, ConnectDirection.Top);
    }

    /// <summary>
    /// Removes the path to this amusement from this road and every road joined to it that knows it.
    /// </summary>
    /// <param name="amusement">Amusement whose path is removed.</param>
    private void RemovePathToObject(BlockStructure amusement)
    {
        if (!_pathToAmusement.Remove(amusement))
            return;

        PlacementManager.NeighborResult result = PlacementManager.Instance.GetNeighbors(_x, _y);
        foreach (BlockStructure side in new[] { result.T, result.R, result.L, result.B })
        {
            if (side is Road)
                ((Road)side).RemovePathToObject(amusement);
        }
    }

    /// <summary>
    /// Updates the list of available directions to turn to with the current model.
    /// </summary>
    public void RefreshAvailableDirections()
    {
        // Capacity 4 covers every possible side.
        if (_availableDirections == null)
            _availableDirections = new List<ConnectDirection>(4);
        else
            _availableDirections.Clear();

        if (HasDirection(ConnectDirection.Left))
            _availableDirections.Add(ConnectDirection.Left);
        if (HasDirection(ConnectDirection.Right))
            _availableDirections.Add(ConnectDirection.Right);
        if (HasDirection(ConnectDirection.Top))
            _availableDirections.Add(ConnectDirection.Top);
        if (HasDirection(ConnectDirection.Bottom))
            _availableDirections.Add(ConnectDirection.Bottom);
    }

    /// <summary>
    ///  Returns a random direction to turn to depending on the available directions on this road.
    /// </summary>
    /// <returns>A random direction to turn to depending on the available directions on this road.</returns>
    public ConnectDirection RandomDirection()
    {
        // Before any ShapeRoad, or with no side to turn to, None is returned.
        if (_availableDirections != null && _availableDirections.Count > 0)
        {
            int directionIndex = UnityEngine.Random.Range(0, _availableDirections.Count);
            return _availableDirections[directionIndex];
        }

        return ConnectDirection.None;
    }

    public bool HasDirection(ConnectDirection direction)
    {
        // True only if every bit of direction is set, so None always returns true.
        return (_connectDirections & direction) == direction;
    }
    
    /// <summary>
    /// Picks the model from how many of the four sides hold a block (two opposite sides give a
    /// straight, two adjacent an L, three a T, four a cross, zero or one a straight) and sets its
    /// yaw. Any block counts, amusements too.
    /// </summary>
    public PlacementManager.NeighborResult ShapeRoad(int x, int y)
    {
        PlacementManager.NeighborResult result = PlacementManager.Instance.GetNeighbors(x, y);

        int sidesCount = CountSides(result);

        bool up = false, t = false, cross = false, l = false;

        switch (sidesCount)
        {
            case 2:
                if ((result.T && result.B) || (result.L && result.R))
                {
                    up = true;
                }
                else
                {
                    l = true;
                }
                break;
            case 3:
                t = true;
                break;
            case 4:
                cross = true;
                break;
            default:
                up = true;
                break;
        }

        // Connection flags are rebuilt from scratch so that sides that have been removed are
        // cleared.
        _connectDirections = ConnectDirection.None;
        if (result.T) { _connectDirections |= ConnectDirection.Top; }
        if (result.B) { _connectDirections |= ConnectDirection.Bottom; }
        if (result.L) { _connectDirections |= ConnectDirection.Left; }
        if (result.R) { _connectDirections |= ConnectDirection.Right; }

        RefreshAvailableDirections();

        Up.SetActive(up);
        T.SetActive(t);
        Cross.SetActive(cross);
        L.SetActive(l);

        if (up)
        {
            if (result.L || result.R)
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 90, 0);
            }
        }

        if (l)
        {
            // With R plus T or B the later check wins; L plus T and no B or R falls to 90 degrees;
            // L with B gives 0.
            if (result.R)
            {
                if (result.T)
                {
                    transform.localEulerAngles = new Vector3(0, 180, 0);
                }
                if(result.B)
                {
                    transform.localEulerAngles = new Vector3(0, 270, 0);
                }
            }
            else if (result.B)
            {
                if (result.L)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 90, 0);
            }
        }

        if (t)
        {
            // The T piece is rotated by which side is missing: no L gives 0, no T gives 90, no R
            // gives 180, no B gives 270.
            if (result.L)
            {
                if (result.T)
                {
                    if(result.R)
                    {
                        transform.localEulerAngles = new Vector3(0, 270, 0);
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(0, 180, 0);
                    }
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0, 90, 0);
                }
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        return result;
    }

    /// <summary>
    /// Any non-null block counts as a side, amusements included.
    /// </summary>
    private static int CountSides(PlacementManager.NeighborResult result)
    {
        int count = 0;
        if(result.T) { count++; }
        if(result.R) { count++; }
        if(result.L) { count++; }
        if(result.B) { count++; }

        return count;
    }

    #endregion
}
