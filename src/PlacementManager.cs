using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The park's grid: places and removes blocks for gold, looks up cells and their neighbours, and
/// picks the amusements that visitors walk to.
/// </summary>
public class PlacementManager : Singleton<PlacementManager>
{
    /// <summary>
    /// The blocks around a cell: Get(x, y) for offsets from -1 to 1, and the four sides.
    /// </summary>
    public class NeighborResult
    {
        public BlockStructure T;
        public BlockStructure B;
        public BlockStructure L;
        public BlockStructure R;

        private BlockStructure[,] _blocks = new BlockStructure[3, 3];

        public NeighborResult(PlacementManager placementManager, int x, int y)
        {
            for (int xProc = -1; xProc <= 1; xProc++)
            {
                for (int yProc = -1; yProc <= 1; yProc++)
                {
                    _blocks[xProc + 1, yProc + 1] = placementManager.GetBlock(x + xProc, y + yProc);
                }
            }

            T = Get(0, 1);
            B = Get(0, -1);
            L = Get(-1, 0);
            R = Get(1, 0);
        }

        public BlockStructure Get(int x, int y)
        {
            return _blocks[x + 1, y + 1];
        }
    }

    /// <summary>
    /// Cell (x, y) stands at world (x * BlockSize, 0, y * BlockSize).
    /// </summary>
    public int BlockSize = 1;
    public int GridWidth = 32;
    public int GridHeight = 32;
    public int Gold = 1000;

    #region Fields

    private BlockStructure[,] _grid;
    private List<BlockStructure> _blocks = new List<BlockStructure>();
    private int _spentGold;
    private bool _hasEntrance;
    private Vector3 _parkEntrance;

    // The four sides of a cell: top, bottom, left, right.
    private static readonly int[,] _sides = { { 0, 1 }, { 0, -1 }, { -1, 0 }, { 1, 0 } };

    #endregion

    #region Properties

    /// <summary>
    /// What placing has cost since the last ResetSpentGold.
    /// </summary>
    public int SpentGold { get { return _spentGold; } }

    public bool HasEntrance { get { return _hasEntrance; } }

    public Vector3 ParkEntrance { get { return _parkEntrance; } }

    #endregion

    #region Public Methods

    public void AddGold(int amount)
    {
        Gold += amount;
    }

    public void ResetSpentGold()
    {
        _spentGold = 0;
    }

    /// <summary>
    /// The block covering this cell; null when it is empty or outside the grid.
    /// </summary>
    public BlockStructure GetBlock(int x, int y)
    {
        if (_grid == null || x < 0 || y < 0 || x >= GridWidth || y >= GridHeight)
            return null;

        return _grid[x, y];
    }

    public NeighborResult GetNeighbors(int x, int y)
    {
        return new NeighborResult(this, x, y);
    }

    /// <summary>
    /// Places a copy of the prefab at the cell for its Cost, or returns null when a cell of its
    /// footprint is taken or outside the grid, or the gold is short. Roads beside a new amusement
    /// are reshaped and learn the way to it.
    /// </summary>
    public BlockStructure Place(BlockStructure prefab, int x, int y)
    {
        int left, bottom, width, height;
        Footprint(prefab, x, y, out left, out bottom, out width, out height);

        if (Gold < prefab.Cost)
            return null;

        for (int i = left; i < left + width; i++)
        {
            for (int j = bottom; j < bottom + height; j++)
            {
                if (i < 0 || j < 0 || i >= GridWidth || j >= GridHeight || GetBlock(i, j) != null)
                    return null;
            }
        }

        if (_grid == null)
            _grid = new BlockStructure[GridWidth, GridHeight];

        BlockStructure block = UnityEngineExtensions.Instantiate<BlockStructure>(this, prefab.gameObject);
        block.transform.position = new Vector3(x * BlockSize, 0, y * BlockSize);

        for (int i = left; i < left + width; i++)
        {
            for (int j = bottom; j < bottom + height; j++)
            {
                _grid[i, j] = block;
            }
        }

        _blocks.Add(block);
        Gold -= block.Cost;
        _spentGold += block.Cost;

        if (block.name.Contains("Entrance"))
        {
            _hasEntrance = true;
            _parkEntrance = block.transform.position;
        }

        block.Placed(x, y);

        if (!(block is Road))
        {
            List<Road> roads = new List<Road>();
            for (int i = left; i < left + width; i++)
            {
                for (int j = bottom; j < bottom + height; j++)
                {
                    for (int side = 0; side < 4; side++)
                    {
                        int roadX = i + _sides[side, 0];
                        int roadY = j + _sides[side, 1];
                        Road road = GetBlock(roadX, roadY) as Road;

                        if (road != null && !roads.Contains(road))
                        {
                            roads.Add(road);
                            road.ShapeRoad(roadX, roadY);
                            road.AssignPathToObject(block);
                        }
                    }
                }
            }
        }

        return block;
    }

    /// <summary>
    /// Clears the footprint of the block at this cell, lets it reshape and re-route its
    /// neighbours, then destroys it.
    /// </summary>
    public void Remove(int x, int y)
    {
        BlockStructure block = GetBlock(x, y);
        if (block == null)
            return;

        for (int i = 0; i < GridWidth; i++)
        {
            for (int j = 0; j < GridHeight; j++)
            {
                if (_grid[i, j] == block)
                    _grid[i, j] = null;
            }
        }

        _blocks.Remove(block);
        if (block.name.Contains("Entrance"))
            _hasEntrance = false;
        block.Deleted(x, y);
        Destroy(block.gameObject);
    }

    public BlockStructure RandomAmusement()
    {
        return RandomAmusement(block => true);
    }

    public BlockStructure RandomFoodAmusement()
    {
        return RandomAmusement(block => block.GivesFood());
    }

    public BlockStructure RandomHappinessAmusement()
    {
        return RandomAmusement(block => block.GivesHappy());
    }

    public BlockStructure RandomSanitaryAmusement()
    {
        return RandomAmusement(block => block.SanitaryGain > 0);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// A MegaBlockStructure covers Width by Height cells, the given cell being its cell ParentX,
    /// ParentY; any other block covers one cell.
    /// </summary>
    private static void Footprint(BlockStructure block, int x, int y, out int left, out int bottom, out int width, out int height)
    {
        MegaBlockStructure mega = block as MegaBlockStructure;

        left = mega != null ? x - mega.ParentX : x;
        bottom = mega != null ? y - mega.ParentY : y;
        width = mega != null ? mega.Width : 1;
        height = mega != null ? mega.Height : 1;
    }

    /// <summary>
    /// A random placed block, neither a road nor the entrance, that fits; null when there is none.
    /// </summary>
    private BlockStructure RandomAmusement(System.Predicate<BlockStructure> fits)
    {
        List<BlockStructure> found = _blocks.FindAll(block => !(block is Road) && !block.name.Contains("Entrance") && fits(block));

        if (found.Count == 0)
            return null;

        return found[Random.Range(0, found.Count)];
    }

    #endregion
}
