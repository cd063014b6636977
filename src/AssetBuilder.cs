/*
 * Dresses an already laid-out sector grid with scene objects. Each path sector gets a road center
 * piece with edge pieces, a ring of wall segments with gaps on its open sides, and a few small
 * obstacles on walkable tiles, while each non-path sector gets one filler prefab. Large obstacles
 * are then scattered over walkable positions taken from the BoardBuilder on the same GameObject.
 * Every placement check is a physics overlap query against objects tagged Obstacle, Exit or Wall,
 * so what is already placed limits what comes next. Qualifying wall pieces are collected in
 * exitSegments, so CreateExit must run after CreateDoodads.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBuilder : MonoBehaviour
{
    /// <summary>
    /// Used by index in CreateStreetTiles: 0 is the edge piece, and 1, 2, 3, 4 and 5 are the center
    /// pieces for one open side, two opposite open sides, three, four, and two adjacent open sides,
    /// so at least six entries are needed.
    /// </summary>
    public GameObject[] streetPrefabs;
    public GameObject[] wallPrefabs;
    public GameObject[] obstacleAssets;
    public GameObject[] largeObstacles;
    /// <summary>
    /// Filled by CreateWallAssets with wall instances that may become the exit; CreateExit picks
    /// one of them at random and destroys it.
    /// </summary>
    public List<GameObject> exitSegments;
    public GameObject exitPrefab;
    public GameObject nonSectorPrefab;
    /// <summary>
    /// Overwritten in AddLargeObstacles with the BoardBuilder component on this same GameObject, so
    /// a value set in the Inspector does not survive that call.
    /// </summary>
    public BoardBuilder board;

    // Used to instantiate doodads on individual sectors like road assets and walls
    public void CreateDoodads(List<Sector> sectorList, int minObstacles, int maxObstacles, int width, int height)
    {
        foreach (Sector sector in sectorList)
        {
            if (sector.pathSegment)
            {
                // Direction codes used here and in the wall builder are 0 left, 1 top, 2 right, 3
                // bottom; possibleConnections holds the closed sides, so a code missing from it
                // marks a side the road passes through.
                CreateStreetTiles(sector, sector.sectorTiles, sector.possibleConnections, streetPrefabs);
                CreateWallAssets(sector, sector.sectorTiles, sector.possibleConnections, wallPrefabs);
                // At most twenty random picks; rejected picks count against this limit, so fewer
                // obstacles than requested can end up placed.
                AddObstacles(sector, minObstacles, maxObstacles, 20);
            }
            else
            {
                CreateNonSector(sector, nonSectorPrefab);
            }
        }
        // One large-obstacle attempt per sector in the list, filler sectors included.
        AddLargeObstacles(sectorList.Count);
    }

    // Handling non-path sectors
    public void CreateNonSector(Sector sector, GameObject nonSectorPref)
    {
        // Places the filler one unit down and left of the sector's exact middle; for width and
        // height 16 and startPos (1, 2) this gives (23, 39, 0).
        Vector3 pos = new Vector3(sector.startPos.x * sector.width + sector.width / 2 - 1, sector.startPos.y * sector.height + sector.height/2 - 1, 0);
        Instantiate(nonSectorPref, pos, Quaternion.identity);
    }
    
    // Creates the exit on a random wall segment
    public void CreateExit()
    {
        // Int Random.Range excludes the upper bound, so every index of the list can be chosen and
        // none past it.
        int pos = Random.Range(0, exitSegments.Count);
        GameObject exitWall = exitSegments[pos];
        // The exit copies the wall's position and rotation, so it faces the same way as the
        // segment it replaces.
        GameObject exitObj = Instantiate(exitPrefab, exitWall.transform.position, exitWall.transform.rotation);
        exitObj.name = "Shelter";
        // Removes obstacles whose colliders touch a sphere of radius 10 around the exit; walls are
        // left alone except the replaced one.
        Collider[] colliders = Physics.OverlapSphere(exitWall.transform.position, 10);
        foreach(Collider col in colliders)
        {
            if (col.gameObject.CompareTag("Obstacle"))
            {
                Destroy(col.gameObject);
            }
        }
        // Unity carries out Destroy at the end of the frame; the destroyed segment's entry stays
        // in exitSegments.
        Destroy(exitWall);
    }

    // List based instantiation of large SHS assets
    void AddLargeObstacles(int number)
    {
        // Needs a BoardBuilder on the same GameObject; GetRandomWalkable below reads that
        // component's tile list.
        board = this.GetComponent<BoardBuilder>();
        for (int i = 0; i < number; i++)
        {
            // Each large obstacle gets up to ten random positions; if all ten are blocked, that
            // obstacle is skipped.
            int attempts = 10;
            while (attempts > 0)
            {
                bool horizontalSpot = true;
                bool verticalSpot = true;
                Vector2 pos = board.GetRandomWalkable();
                // OverlapBox takes half extents, so this tests a 3 by 6 footprint that is tall
                // along y; horizontalSpot stays true only if nothing tagged Obstacle, Exit or Wall
                // touches it.
                Collider[] colliders = Physics.OverlapBox(new Vector3(pos.x, pos.y), new Vector3(1.5f, 3, 2));
                foreach (Collider col in colliders)
                {
                    if (col.gameObject.CompareTag("Obstacle") || col.gameObject.CompareTag("Exit") || col.gameObject.CompareTag("Wall"))
                    {
                        horizontalSpot = false;
                    }
                }
                // The same test on a 6 by 3 footprint, wide along x, decides verticalSpot.
                Collider[] colliders2 = Physics.OverlapBox(new Vector3(pos.x, pos.y), new Vector3(3, 1.5f, 2));
                foreach (Collider col2 in colliders2)
                {
                    if (col2.gameObject.CompareTag("Obstacle") || col2.gameObject.CompareTag("Exit") || col2.gameObject.CompareTag("Wall"))
                    {
                        verticalSpot = false;
                    }
                }
                // Both footprints free: a coin flip picks the orientation. Only the tall one free:
                // vertical is true and the object keeps its spawn rotation. Only the wide one
                // free: vertical is false and it is turned 90 degrees about z. Setting attempts to
                // 0 ends the loop after a placement.
                if (horizontalSpot && verticalSpot)
                {
                    float coin = Random.Range(0f, 1f);
                    if (coin > 0.5)
                    {
                        InstantiateLargeObstacle(new Vector3(pos.x, pos.y, 0), true);
                    }
                    else
                    {
                        InstantiateLargeObstacle(new Vector3(pos.x, pos.y, 0), false);
                    }
                    attempts = 0;
                }
                else if (horizontalSpot)
                {
                    InstantiateLargeObstacle(new Vector3(pos.x, pos.y, 0), true);
                    attempts = 0;
                }
                else if (verticalSpot)
                {
                    InstantiateLargeObstacle(new Vector3(pos.x, pos.y, 0), false);
                    attempts = 0;
                }
                else
                {
                    attempts -= 1;
                }
            }
        }
    }

    // instantiation logic for large SHS
    private void InstantiateLargeObstacle(Vector3 pos, bool vertical)
    {
        // Roughly half the instances are uncentered, which adds a second 90 degree turn about a
        // world axis in the board plane and moves them 0.6 toward negative z.
        bool centered = true;
        float coin = Random.Range(0f, 1f);
        if (coin > 0.5)
        {
            centered = false;
        }
        int prefabIndex = Random.Range(0, largeObstacles.Length);
        GameObject obj = Instantiate(largeObstacles[prefabIndex], pos, Quaternion.identity);
        if (!vertical)
        {
            // Rotating around the object's own position changes only its rotation, not where it
            // sits.
            obj.transform.RotateAround(obj.transform.position, Vector3.forward, 90);
        }
        if (!centered)
        {
            if (!vertical)
            {
                // A horizontal object is tilted about world x, a vertical one about world y;
                // either tilt comes after any turn about z.
                obj.transform.RotateAround(obj.transform.position, Vector3.right, 90);
            }
            else
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.up, 90);
            }
            Vector3 newPos = pos;
            // AddLargeObstacles always passes z = 0, so uncentered objects end at z = -0.6.
            newPos.z -= 0.6f;
            obj.transform.position = newPos;
        }
    }
 
    // In sector obstacle add method
    void AddObstacles(Sector sector, int min, int max, int iterations)
    {
        // Int Random.Range excludes max, so min 2 and max 5 yield 2 to 4; the clamp keeps the
        // target between 0 and the sector's tile count.
        int number = Mathf.Clamp(Random.Range(min, max), 0, sector.sectorTiles.Count);
        List<Tile> walkables = new List<Tile>();
        foreach (Tile tile in sector.sectorTiles)
        {
            if (tile.walkable)
            {
                walkables.Add(tile);
            }
        }
        int placed = 0;
        // Each iteration picks one remaining walkable tile; a tile rejected by the overlap test
        // stays in the list and can be picked again, so iterations caps the total tries.
        for (int i = 0; i < iterations; i++)
        {
            if (placed >= number)
            {
                break;
            }
            if (walkables.Count > 0)
            {
                int index = Random.Range(0, walkables.Count);
                if (InstantiateObstacle(walkables[index], obstacleAssets) != null)
                {
                    // A tile that now holds an obstacle is marked unwalkable and dropped from the
                    // candidates, so it cannot be chosen twice.
                    walkables[index].walkable = false;
                    walkables[index].obstacle = true;
                    walkables.Remove(walkables[index]);
                    placed++;
                }
            }
        }
    }

    // Instantiates an obstacle, returns the instance or null if the spot is taken
    private GameObject InstantiateObstacle(Tile tile, GameObject[] prefs)
    {
        GameObject instance = null;
        Vector3 tmpPos = new Vector3(tile.pos.x, tile.pos.y, 0);
        bool isValid = true; // used to check for candidates for invalid positions
                            // Checking for existing objects on the tile candidate position
        Collider[] collisionColliders = Physics.OverlapBox(tmpPos, new Vector3(2, 2, 2));
        // Half extents of 2 make a 4 by 4 by 4 box around the tile center; any Obstacle, Exit or
        // Wall collider inside it rejects the tile and the method returns null.
        foreach (Collider col in collisionColliders)
        {
            if (col.gameObject.CompareTag("Obstacle") || col.gameObject.CompareTag("Exit") || col.gameObject.CompareTag("Wall"))
            {
                isValid = false;
                break;
            }
        }
        if (isValid)
        {
            GameObject prefab = prefs[Random.Range(0, prefs.Length)];
            instance = Instantiate(prefab, tmpPos, Quaternion.identity);
            // Int Random.Range excludes 179, so the spin about z is a whole number of degrees from
            // -179 to 178.
            instance.transform.RotateAround(tmpPos, Vector3.forward, Random.Range(-179, 179));
        }
        return instance;
    }

    // Street tile logic, based primarily on the amount of road patha connected to the sector
    private void CreateStreetTiles(Sector sector, List<Tile> sectorTiles, List<int> closedConnections, GameObject[] prefs)
    {
        // The road layout depends on how many sides are open, count = 4 minus the closed sides.
        // The center piece is turned clockwise by xOffset degrees, and one edge piece is placed
        // offset units from the middle toward each open side. Left is -offset on x and top is
        // +offset on y.
        float xOffset = 0;
        float[] rotations;
        // For startPos (1, 0) and size 16 the middle is (23.5, 7.5); another 0.5 is taken off
        // before instantiation, giving (23, 7).
        Vector2 sectorMid = new Vector2((sector.startPos.x * sector.width + sector.width / 2) - 0.5f, (sector.startPos.y * sector.height + sector.height / 2) - 0.5f); //Minus 0.5 f because of Quad Pivot
        Vector2[] translations;
        GameObject centerPref = null;
        GameObject edgePref = prefs[0];
        // For width 16, offset = 8 - 2 = 6, so edge pieces sit six units from the sector middle.
        int offset = sector.width / 2 - sector.width / 8;
        int count = 4 - closedConnections.Count;
        rotations = new float[count];
        translations = new Vector2[count];
        if (count == 4)
        {
            centerPref = prefs[4];
            rotations[0] = 0;
            rotations[1] = 90;
            rotations[2] = 180;
            rotations[3] = 270;
            translations[0] = sectorMid + new Vector2(-offset, 0);
            translations[1] = sectorMid + new Vector2(0, offset);
            translations[2] = sectorMid + new Vector2(offset, 0);
            translations[3] = sectorMid + new Vector2(0, -offset);
        }
        // With three open sides, the one closed code sets xOffset: closed bottom 90, closed left
        // 180, closed top 270, and closed right keeps 0. The edges are listed clockwise, starting
        // with the side after the closed one.
        if (count == 3)
        {
            centerPref = prefs[3];
            if (closedConnections.Contains(3))
            {
                xOffset = 90;
                rotations[0] = 0;
                rotations[1] = 90;
                rotations[2] = 180;
                translations[0] = sectorMid + new Vector2(-offset, 0);
                translations[1] = sectorMid + new Vector2(0, offset);
                translations[2] = sectorMid + new Vector2(offset, 0);
            }
            if (closedConnections.Contains(0))
            {
                xOffset = 180;
                rotations[0] = 90;
                rotations[1] = 180;
                rotations[2] = 270;
                translations[0] = sectorMid + new Vector2(0, offset);
                translations[1] = sectorMid + new Vector2(offset, 0);
                translations[2] = sectorMid + new Vector2(0, -offset);
            }
            if (closedConnections.Contains(1))
            {
                xOffset = 270;
                rotations[0] = 180;
                rotations[1] = 270;
                rotations[2] = 0;
                translations[0] = sectorMid + new Vector2(offset, 0);
                translations[1] = sectorMid + new Vector2(0, -offset);
                translations[2] = sectorMid + new Vector2(-offset, 0);
            }
            if (closedConnections.Contains(2))
            {
                rotations[0] = 270;
                rotations[1] = 0;
                rotations[2] = 90;
                translations[0] = sectorMid + new Vector2(0, -offset);
                translations[1] = sectorMid + new Vector2(-offset, 0);
                translations[2] = sectorMid + new Vector2(0, offset);
            }
        }
        if (count == 2)
        {
            // Two opposite closed sides use the straight piece prefs[2]: closed top and bottom
            // leave left and right open with xOffset 90, otherwise top and bottom are open with
            // xOffset 0.
            if ((closedConnections.Contains(1) && closedConnections.Contains(3)) || (closedConnections.Contains(0) && closedConnections.Contains(2)))
            {
                centerPref = prefs[2];
                if (closedConnections.Contains(1))
                {
                    xOffset = 90;
                    rotations[0] = 0;
                    rotations[1] = 0;
                    translations[0] = sectorMid + new Vector2(-offset, 0);
                    translations[1] = sectorMid + new Vector2(offset, 0);
                }
                else
                {
                    rotations[0] = 90;
                    rotations[1] = 90;
                    translations[0] = sectorMid + new Vector2(0, offset);
                    translations[1] = sectorMid + new Vector2(0, -offset);
                }
            }
            else
            {
                // Two adjacent closed sides use the corner piece prefs[5]; xOffset is 0 for open
                // left and top, 90 for top and right, 180 for right and bottom, 270 for bottom and
                // left.
                centerPref = prefs[5];
                if (closedConnections.Contains(3) && closedConnections.Contains(2))
                {
                    xOffset = 0;
                    rotations[0] = 0;
                    rotations[1] = 90;
                    translations[0] = sectorMid + new Vector2(-offset, 0);
                    translations[1] = sectorMid + new Vector2(0, offset);
                }
                if (closedConnections.Contains(0) && closedConnections.Contains(3))
                {
                    xOffset = 90;
                    rotations[0] = 90;
                    rotations[1] = 0;
                    translations[0] = sectorMid + new Vector2(0, offset);
                    translations[1] = sectorMid + new Vector2(offset, 0);
                }
                if (closedConnections.Contains(0) && closedConnections.Contains(1))
                {
                    xOffset = 180;
                    rotations[0] = 0;
                    rotations[1] = 90;
                    translations[0] = sectorMid + new Vector2(offset, 0);
                    translations[1] = sectorMid + new Vector2(0, -offset);
                }
                if (closedConnections.Contains(1) && closedConnections.Contains(2))
                {
                    xOffset = 270;
                    rotations[0] = 90;
                    rotations[1] = 0;
                    translations[0] = sectorMid + new Vector2(0, -offset);
                    translations[1] = sectorMid + new Vector2(-offset, 0);
                }
            }
        }
        if (count == 1)
        {
            // One open side uses prefs[1]; xOffset is 0, 90, 180 or 270 for an open left, top,
            // right or bottom side, and the single edge piece goes on that side.
            centerPref = prefs[1];
            if(!closedConnections.Contains(0))
            {
                xOffset = 0;
                rotations[0] = 0;
                translations[0] = sectorMid + new Vector2(-offset, 0);
            }
            if (!closedConnections.Contains(1))
            {
                xOffset = 90;
                rotations[0] = 90;
                translations[0] = sectorMid + new Vector2(0, offset);
            }
            if (!closedConnections.Contains(2))
            {
                xOffset = 180;
                rotations[0] = 0;
                translations[0] = sectorMid + new Vector2(offset, 0);
            }
            if (!closedConnections.Contains(3))
            {
                xOffset = 270;
                rotations[0] = 90;
                translations[0] = sectorMid + new Vector2(0, -offset);
            }
        }
        sectorMid.x -= 0.5f;
        sectorMid.y -= 0.5f;
        GameObject mid = Instantiate(centerPref, sectorMid, Quaternion.identity);
        // A negative angle about z turns the center clockwise by xOffset.
        mid.transform.RotateAround(mid.transform.position, Vector3.forward, -xOffset);
        for (int i = 0; i < rotations.Length; i++)
        {
            translations[i].x -= 0.5f;
            translations[i].y -= 0.5f;
            GameObject obj = Instantiate(edgePref, translations[i], Quaternion.identity);
            // Edge pieces get 90 added to their listed angle, so a left edge (0) ends at 90 and a
            // top edge (90) at 180.
            obj.transform.RotateAround(obj.transform.position, Vector3.forward, rotations[i] + 90);
        }
    }

    // Building logic for walls, collider version
    private void CreateWallAssets(Sector sector, List<Tile> sectorTiles, List<int> closedConnections, GameObject[] prefs)
    {
        // Wall segments sit on the border cells of a 4 by 4 grid spaced width = sector width / 4
        // apart, shifted 3 units down and left of the sector origin. For a 16-wide sector at
        // startPos (0, 0) the corners are (1, 1), (1, 13), (13, 1) and (13, 13).
        int width = sector.width / 4;
        Vector2 worldPos = new Vector2(sector.startPos.x * sector.width, sector.startPos.y * sector.height) - new Vector2(3, 3);
        bool[] spawnPos;
        float[] rotations;
        Vector2[] offsets;
        spawnPos = new bool[12];
        rotations = new float[12];
        offsets = new Vector2[12];
        for (int i = 0; i < spawnPos.Length; i++)
        {
            spawnPos[i] = true;
        }
        for (int i = 0; i < rotations.Length; i++)
        {
            rotations[i] = 0;
        }
        // Slots 0 to 3 form the left column and 8 to 11 the right column; 4 and 6 are the bottom
        // row and 5 and 7 the top row, so the corners are 0, 3, 8 and 11.
        offsets[0] = new Vector2(width, width) + worldPos;
        offsets[1] = new Vector2(width, width * 2) + worldPos;
        offsets[2] = new Vector2(width, width * 3) + worldPos;
        offsets[3] = new Vector2(width, width * 4) + worldPos;
        offsets[4] = new Vector2(width * 2, width) + worldPos;
        offsets[5] = new Vector2(width * 2, width * 4) + worldPos;
        offsets[6] = new Vector2(width * 3, width) + worldPos;
        offsets[7] = new Vector2(width * 3, width * 4) + worldPos;
        offsets[8] = new Vector2(width * 4, width) + worldPos;
        offsets[9] = new Vector2(width * 4, width * 2) + worldPos;
        offsets[10] = new Vector2(width * 4, width * 3) + worldPos;
        offsets[11] = new Vector2(width * 4, width * 4) + worldPos;


        // Each angle is applied as a clockwise turn about z: left column 90, bottom 0, top 180,
        // right column 270.
        rotations[0] = 90;
        rotations[1] = 90;
        rotations[2] = 90;
        rotations[3] = 90;
        rotations[4] = 0;
        rotations[5] = 180;
        rotations[6] = 0;
        rotations[7] = 180;
        rotations[8] = 270;
        rotations[9] = 270;
        rotations[10] = 270;
        rotations[11] = 270;

        // An open side drops its two middle slots, leaving a gap for the road; the corner slots
        // are built in every sector.
        if (!closedConnections.Contains(0))
        {
            spawnPos[1] = false;
            spawnPos[2] = false;
        }
        if (!closedConnections.Contains(1))
        {
            spawnPos[5] = false;
            spawnPos[7] = false;
        }
        if (!closedConnections.Contains(2))
        {
            spawnPos[9] = false;
            spawnPos[10] = false;
        }
        if (!closedConnections.Contains(3))
        {
            spawnPos[4] = false;
            spawnPos[6] = false;
        }
        for (int i = 0; i < spawnPos.Length;i++)
        {
            if (spawnPos[i])
            {
                GameObject prefab = prefs[Random.Range(0, prefs.Length)];
                Vector3 tmpPos = new Vector3(offsets[i].x, offsets[i].y, 0);
                GameObject instance = Instantiate(prefab, tmpPos, Quaternion.identity);
                instance.transform.RotateAround(instance.transform.position, Vector3.forward, -rotations[i]);

                // Only non-corner segments qualify as exit candidates, and only outside the sector
                // at (0, 0) and more than 30 units from the world origin.
                if (i != 0 && i != 3 && i != 8 && i != 11 && sector.startPos != Vector2.zero && Vector3.Distance(instance.transform.position, Vector3.zero) > 30)
                {
                    exitSegments.Add(instance);
                }


            }
        }
        // Once the road and walls exist, the sector's tile objects are destroyed; the Tile entries
        // stay in sectorTiles, and AddObstacles still reads them.
        foreach (Tile tile in sectorTiles)
        {
            Destroy(tile.tileObject);
        }
    }
}
