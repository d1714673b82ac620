/*
 * Record of the player's position, health and saved clock time, written as JSON.
 */
using UnityEngine;

public class PlayerData
{
  public Vector3 position;
  public int health;
  public float time;
}
