/*
 * Holds one grid tile's position, flags and scene objects, with list lookups by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile
{

    public Vector2 pos;
    public bool walkable; // not necessarily walkable, but included in the sector and "should be walkable"
    public bool obstacle;

    public GameObject tileObject;
    public GameObject obstacleObject;

    public void Setup(Vector2 position) {
        pos = position;
    }

    /// <summary>
    /// Reads the flag of the last tile in the list at that position, or false when none matches;
    /// the instance's own fields are not read.
    /// </summary>
    public bool TileIsWalkable(Vector2 pos, List<Tile> tileList) {
        bool isWalkable = false;
        foreach(Tile curTile in tileList) {
            if(curTile.pos == pos) {
                isWalkable = curTile.walkable;
            }
        }
        return isWalkable;
    }

    public Tile GetTileAtPosition(Vector2 pos, List<Tile> tileList) {
        Tile retrieved = null;
        foreach(Tile curTile in tileList) {
            if(curTile.pos == pos) {
                retrieved = curTile;
            }
        }
        return retrieved;
    }
}
