/*
 * Models one cell of a grid of sectors, keyed by startPos, holding its tiles and links to adjacent
 * path sectors. Setup must run first because it allocates the four-entry neighbors and pathways
 * arrays and fills possibleConnections with 0 to 3. The arrays are indexed 0 left, 1 top (+y), 2
 * right and 3 bottom (-y). SetupNeighbors then scans the full sector list to mark adjacent path
 * sectors and remove those directions from possibleConnections.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sector
{

    public int width;
    public int height;

    public Sector[] neighbors;
    public bool[] pathways;

    public Vector2 startPos;
    
    public bool pathSegment;

    public List<int> possibleConnections = new List<int>();
    public List<Tile> sectorTiles = new List<Tile>();

    public void Setup(bool segment, int _width, int _height, Vector2 start) {
        pathSegment = segment;
        width = _width;
        height = _height;
        startPos = start;
        neighbors = new Sector[4];
        // Each Setup call appends another 0 to 3, and List.Remove drops only one copy per
        // direction.
        possibleConnections.Add(0);
        possibleConnections.Add(1);
        possibleConnections.Add(2);
        possibleConnections.Add(3);
        pathways = new bool[4];
    }

    public void AddTile(Tile tile) {
        sectorTiles.Add(tile);
    }

    public Vector2 GetStartPos() {
        return startPos;
    }

    public bool SectorAtPositionExists(Vector2 pos, List<Sector> allSectors) {
        bool exists = false;
        foreach(Sector curSec in allSectors) {
            // Only sectors with pathSegment set count as existing.
            if(curSec.pathSegment && curSec.GetStartPos() == pos) {
                exists = true;
            }
        }
        
        return exists;
    }

    public Sector GetSectorAtPosition(Vector2 pos, List<Sector> allSectors) {
        Sector retrieved = null;
        foreach (Sector curSec in allSectors) {
            // Any sector matches here, path or not, and a later match replaces an earlier one, so
            // the last sector at that position is returned; null if none.
            if(curSec.GetStartPos() == pos) {
                retrieved = curSec;
            }
        }

        return retrieved;
    }

    public bool[] GetNeighborDirections(List<Sector> sectors) {
        // Returns the same array that SetupNeighbors fills, not a copy, so later changes show
        // through.
        return pathways;
    }

    public void SetupNeighbors(List<Sector> sectors) {
        Vector2 neighborLeft = new Vector2(startPos.x - 1, startPos.y);
        Vector2 neighborTop = new Vector2(startPos.x, startPos.y + 1);
        Vector2 neighborRight = new Vector2(startPos.x + 1, startPos.y);
        Vector2 neighborBottom = new Vector2(startPos.x, startPos.y - 1);

        bool leftExists = SectorAtPositionExists(neighborLeft, sectors);
        bool topExists = SectorAtPositionExists(neighborTop, sectors);
        bool rightExists = SectorAtPositionExists(neighborRight, sectors);
        bool bottomExists = SectorAtPositionExists(neighborBottom, sectors);
        
        // Example: at (2,3) with path sectors at (1,3) and (2,4), pathways becomes true, true,
        // false, false and possibleConnections keeps 2 and 3.
        if(leftExists) {
            neighbors[0] = GetSectorAtPosition(neighborLeft, sectors);
            pathways[0] = true;
            possibleConnections.Remove(0);
        }
        if(topExists) {
            neighbors[1] = GetSectorAtPosition(neighborTop, sectors);
            pathways[1] = true;
            possibleConnections.Remove(1);
        }
        if(rightExists) {
            neighbors[2] = GetSectorAtPosition(neighborRight, sectors);
            pathways[2] = true;
            possibleConnections.Remove(2);
        }
        if(bottomExists) {
            neighbors[3] = GetSectorAtPosition(neighborBottom, sectors);
            pathways[3] = true;
            possibleConnections.Remove(3);
        }
    }

}
