/*
 * Generates a level layout on a grid of 16 by 16 tile sectors. PathBuilder supplies the path's
 * sector coordinates. Every other cell in the rectangle spanning the path and the origin, plus a
 * one-sector margin, becomes a non-path sector. Each path sector receives tiles whose walkable
 * cross opens toward its neighbors. CreateLevel then hands the sectors to AssetBuilder for scenery
 * and the exit, and the tiles kept in tileList serve the later walkable-position queries,
 * including AssetBuilder's large-obstacle placement.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BoardBuilder: MonoBehaviour
{
    public int sectorsConnectedMin;
    public int sectorMinObstacles;
    public int sectorMaxObstacles;
    public int countTillCurve;
    public int forksPerIteration;
    public int forkIterations;
    public int maxForkLength;
    public int curveMin;
    public int curveMax;
    public PathBuilder pathBuilder;
    public AssetBuilder assetBuilder;
    public GameObject tilePrefab;
    public GameObject wallPrefab;
    public GameObject obstaclePrefab;
    public GameObject exitPrefab;
    public GameObject[] obstacleAssets;
    public GameObject[] streetPrefabs;
    public GameObject[] wallPrefabs;
    /// <summary>
    /// Sector size in tiles; CreateTiles derives its layout unit as width / 8, which is 2 here.
    /// </summary>
    int sectorWidth = 16;
    int sectorHeight = 16;
    List<Sector> sectorList = new List<Sector>();
    List<Tile> tileList = new List<Tile>();
    List<Tile> obstacleList = new List<Tile>();
    
    /// <summary>
    /// The order matters: tiles must exist before CreateDoodads, because obstacles use each
    /// sector's tiles and large obstacles use tileList. CreateExit must follow CreateDoodads,
    /// because the wall builder fills its candidate list. The path starts from sector (0, 0).
    /// </summary>
    public void CreateLevel(int minSectors)
    {
        // Path creation
        List<Vector2> path = pathBuilder.CreatePath(minSectors, Vector2.zero, curveMin, curveMax, maxForkLength, forkIterations, forksPerIteration, countTillCurve);
        // Sector list creation
        sectorList = BuildSectors(minSectors, path);
        // Tile creation
        tileList = CreateTileBoard(sectorList, sectorWidth, sectorHeight);
        // Assets
        assetBuilder.CreateDoodads(sectorList, sectorMinObstacles, sectorMaxObstacles, sectorWidth, sectorHeight);
        assetBuilder.CreateExit();
    }

    /// <summary>
    /// Path sectors come first in the returned list, followed by filler sectors for the remaining
    /// grid cells. Neighbor setup runs only for path sectors and only after all sectors exist, so
    /// it is given the complete list.
    /// </summary>
    public List<Sector> BuildSectors(int minSectors, List<Vector2> path)
    {
        List<Sector> newSectorList = new List<Sector>();
        //Used to store the basic sectors
        foreach (Vector2 point in path)
        {
            Sector path_sector = new Sector();
            path_sector.Setup(true, sectorWidth, sectorHeight, point);
            newSectorList.Add(path_sector);
        }
        //Used to store the sectors in between to act as walls
        foreach(Vector2 point in GetFullVectorList(path))
        {
            // List.Contains compares Vector2 values with Equals, so a cell counts as path only
            // when its coordinates match exactly.
            if (!path.Contains(point))
            {
                Sector non_path_sector = new Sector();
                non_path_sector.Setup(false, sectorWidth, sectorHeight, point);
                newSectorList.Add(non_path_sector);
            }
        }
        //Used to find the connecting sectors
        foreach(Sector sector in newSectorList)
        {
            if(sector.pathSegment)
            {
                sector.SetupNeighbors(newSectorList);
            }
        }
        return newSectorList;
    }

    #region Utility
    /// <summary>
    /// Returns every integer cell of the rectangle spanning the path and the origin, widened by one
    /// cell on each side. Because the bounds start at 0, the origin is always inside. Example: x
    /// from 0 to 2 and y from -1 to 1 give xMin -1, xMax 4 (exclusive), yMin -2 and yMax 3, so 5 by
    /// 5 = 25 cells.
    /// </summary>
    private List<Vector2> GetFullVectorList(List<Vector2> path)
    {
        List<Vector2> fullList = new List<Vector2>();
        int xMin = 0;
        int xMax = 0;
        int yMin = 0;
        int yMax = 0;
        foreach (Vector2 vec in path)
        {
            if (vec.x < xMin)
            {
                xMin = (int)vec.x;
            }
            if (vec.x > xMax)
            {
                xMax = (int)vec.x;
            }
            if (vec.y < yMin)
            {
                yMin = (int)vec.y;
            }
            if (vec.y > yMax)
            {
                yMax = (int)vec.y;
            }
        }
        xMin--;
        yMin--;
        xMax += 2;
        yMax += 2;
        for (int x = xMin; x < xMax; x++)
        {
            for (int y = yMin; y < yMax; y++)
            {
                fullList.Add(new Vector2(x, y));
            }
        }
        return fullList;
    }

    /// <summary>
    /// Only path sectors get tiles; the per-sector arrays are flattened into one list.
    /// </summary>
    List<Tile> CreateTileBoard(List<Sector> sectors, int widthSector, int heightSector)
    {
        List<Tile> tileList = new List<Tile>();
        //Loop through all sectors, call relevant tile creation
        foreach(Sector sector in sectors)
        {
            if (sector.pathSegment)
            {
                bool[] neighbors = sector.GetNeighborDirections(sectors);
                Tile[,] newTiles = CreateTiles(sector, neighbors, widthSector, heightSector);
                foreach (var tile in newTiles)
                {
                    tileList.Add(tile);
                }
            }
        }
        //Then return the full board set
        return tileList;
    }

    /// <summary>
    /// Tiles start unwalkable at world coordinates startPos * size + local index; then a center
    /// square and up to four bars toward neighboring sectors become walkable. With width 16 the
    /// unit is 2: the center covers cells 4 to 11 on both axes, the left bar x 0 to 5, right x 12
    /// to 15, top y 12 to 15 and bottom y 0 to 3.
    /// </summary>
    Tile[,] CreateTiles(Sector sector, bool[] neighbors, int width, int height)
    {
        //For a given sector, create the walkable portion + pass back to full tile list
        Tile[,] tileSector = new Tile[width, height];
        for(int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                //Create tile object, initially world position tile
                int xPos = (int)(sector.startPos.x * width) + x;
                int yPos =(int)(sector.startPos.y * height) + y;
                Tile newTile = new Tile();
                newTile.Setup(new Vector2(xPos, yPos));
                newTile.walkable = false;
                tileSector[x, y] = newTile;
                // Every tile, walkable or not, is also registered with its sector through AddTile.
                sector.AddTile(newTile);
            }
        }
        //Center from (2 - 6) on both axes, width 8
        int smallWidth = width / 8;
        for (int x = 2 * smallWidth; x < 6*smallWidth; x++)
        {
            for(int y = 2 * smallWidth; y < 6 *smallWidth; y++)
            {
                tileSector[x, y].walkable = true;
            }
        }
        //Check left neighbor
        //Left bar with height from (2 - 6), width from (0 - 3)
        if (neighbors[0])
        {
            for(int x = 0; x < 3*smallWidth; x++)
            {
                for(int y = 2*smallWidth; y < 6*smallWidth; y++)
                {
                    tileSector[x, y].walkable = true;
                }
            }
        }
        //Check Top neighbor
        //Top bar from (6 - 8) for y, x span is from (2 -6)
        if (neighbors[1])
        {
            for(int x = 2*smallWidth; x < 6*smallWidth; x++)
            {
                for(int y = 6*smallWidth;  y < 8*smallWidth; y++)
                {
                    tileSector[x, y].walkable = true;
                }
            }
        }
        //Check right neighbor
        //Right bar with height from (2-6), width (6 - 8)
        if(neighbors[2])
        {
            for(int x = 6*smallWidth; x < 8*smallWidth; x++)
            {
                for(int y = 2*smallWidth; y < 6*smallWidth; y++)
                {
                    tileSector[x, y].walkable = true;
                }
            }
        }
        //{Check bottom neighbor}
        //Bottom bar with height from (0 - 2), width from (2-6)
        if (neighbors[3])
        {
            for(int x = 2*smallWidth; x < 6*smallWidth; x++)
            {
                for(int y = 0; y < 2*smallWidth; y++)
                {
                    tileSector[x, y].walkable = true;
                }
            }
        }
        return tileSector;
    }
    #endregion
    /// <summary>
    /// Builds a fresh list on each call by scanning every tile, so the result follows the current
    /// walkable flags.
    /// </summary>
    public List<Vector2> GetWalkablePositions()
    {
        List<Vector2> walkables = new List<Vector2>();
        foreach(Tile tile in tileList)
        {
            if(tile.walkable)
            {
                walkables.Add(tile.pos);
            }
        }
        return walkables;
    }

    // Used to get random walkable positions, mainly for monster spawn and player spawn
    public Vector2 GetRandomWalkable()
    {
        // Uniform pick over all walkable tile positions.
        List<Vector2> walkables = GetWalkablePositions();
        int pos = Random.Range(0, walkables.Count);
        return walkables[pos];
    }

    // Used to check random walkable positions' neighbors to determine whether we can spawn obstacles in a full gap surrounded by obstacles
    public bool HasWalkableNeighbors(Vector2 pos, int minNeighbors)
    {
        // Counts how many of the eight surrounding cells, diagonals included, are walkable
        // positions and compares the count with minNeighbors, so a minNeighbors of 0 always
        // returns true. Each neighbor coordinate is truncated to an int after the offset is added.
        List<Vector2> walkables = GetWalkablePositions();
        int count = 0;
        for (int x = -1; x < 2; x++)
        {
            for (int y = -1; y < 2; y++)
            {
                if (x == 0 && y == 0)
                {
                    continue; // don't check itself
                }
                int xPos = (int)(x + pos.x);
                int yPos = (int)(y + pos.y);
                // Each lookup scans the walkable list until the first match, so one call costs up
                // to eight scans of it.
                foreach (Vector2 vec in walkables)
                {
                    if (vec == new Vector2(xPos, yPos))
                    {
                        count++;
                        break;
                    }
                }
            }
        }
        if (count >= minNeighbors)
        {
            return true;
        }
        return false;
    } 
}
