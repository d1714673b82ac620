/*
 * Serializable record of an enemy's position, health and type name.
 */
using UnityEngine;

[System.Serializable]
public class EnemyData
{
  public Vector3 position;
  public float health;
  public string type;
}
