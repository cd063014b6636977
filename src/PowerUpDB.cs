/*
 * Holds power-up tuning values and prefabs, and picks a random type name.
 */
using UnityEngine;

public class PowerUpDB : MonoBehaviour
{
    public float speedBonus;
    public float speedBonusTime;
    public int explosionDamage;
    public float explosionRadius;

    public int healthBonus;
    public float detectionReduction;
    public float detectionBonusTime;
    public float timeBonus;

    public int treasureAmount;
    public string[] powerUpTypes;

    public GameObject[] prefabs;

    public string GetPowerUpType()
    {
        // The upper bound is exclusive, so each entry is equally likely; the array must not be
        // empty.
        int roll = Random.Range(0, powerUpTypes.Length);
        return powerUpTypes[roll];
    }

}
