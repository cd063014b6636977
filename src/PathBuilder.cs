/*
 * Generates the tiles of a branching path as a list of Vector2 offsets from the origin. A main
 * walk climbs upward, turns left or right after a random number of steps, then turns back up, so
 * it never moves down. Forks are further walks started from random tiles already on the path. The
 * direction and step countdown are fields shared by GetPathVectors and PickNextPathVector, and
 * both are reset at the start of each walk.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PathBuilder : MonoBehaviour
{
    private Vector2 pathDir;
    private int curveCountdown;

    public List<Vector2> CreatePath(int minSectors, Vector2 startPosition, int curveMin, int curveMax, int forkLengthMax, int forkIterations, int forksPerIteration, int countTillCurve){
        List<Vector2> path = GetPathVectors(Vector2.zero, minSectors, curveMin, curveMax, countTillCurve);

        for(int i=0; i<forkIterations; i++){
           
            for(int j=0; j<forksPerIteration; j++){
                // Fork starts can be tiles added by earlier forks, because path grows inside the
                // loop.
                Vector2 forkPos = path[Random.Range(0, path.Count)];
                // The int Random.Range excludes forkLengthMax, and a length of 0 or 1 yields only
                // the start tile.
                List<Vector2> newFork = GetPathVectors(forkPos, Random.Range(0, forkLengthMax), curveMin, curveMax, countTillCurve);

                foreach (Vector2 fork in newFork){
                    // New tiles are appended; the first tile already on the path, other than the
                    // start, ends the fork, so a fork joins the path without running along it.
                    if (!path.Contains(fork)){
                        path.Add(fork);
                    }else if (forkPos != fork){
                        break;       
                    }
                
                }
            }
            
            
        }
        return path;
    }

    private List<Vector2> GetPathVectors(Vector2 startVector, int minLength, int curvesMin, int curvesMax, int countTillCurve){

        List<Vector2> output = new List<Vector2>();

        // The number of steps between turns is drawn from curvesMin up to curvesMax minus one.
        countTillCurve = Random.Range(curvesMin, curvesMax);
        curveCountdown = countTillCurve; 
        pathDir = Vector2.up;

        output.Add(startVector);
        while(output.Count < minLength){
            Vector2 last = output[output.Count - 1];
            Vector2 current = PickNextPathVector(last, pathDir, curvesMin, curvesMax, curveCountdown);
            output.Add(current);
            // With a countdown of 3, the walk takes three upward steps; the fourth call sees 0,
            // turns, redraws (say 2) and steps twice sideways before turning back up. A draw of 0
            // sends the countdown below zero, after which the walk never turns.
            curveCountdown--;
        }

        return output;
    }

    private Vector2 PickNextPathVector(Vector2 last, Vector2 dir, int minCurve, int maxCurve, int countTillCurve){

        if(countTillCurve == 0){
            // From left or right, the walk always goes back up; from up, the side is a coin flip.
            if(dir == Vector2.right || dir == Vector2.left){
                pathDir = Vector2.up;
            }else{
                float dirChoice = Random.Range(0f, 1f);
                if(dirChoice > 0.5f){
                    pathDir = Vector2.right;
                }else{
                    pathDir = Vector2.left;
                }
            }

            countTillCurve = Random.Range(minCurve, maxCurve);
            curveCountdown = countTillCurve;
        }
       
        Vector2 output = new Vector2(last.x + (int)pathDir.x, last.y + (int)pathDir.y);
        return output;
    }
    

    

}
