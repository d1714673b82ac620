/*
 * Serializable snapshot of an extracter's item, elapsed delay and cycle length.
 */
using UnityEngine;

[System.Serializable]
public class ExtracterData
{
  public string itemGenerating;
  public float delay;
  public float spawnTime;
}
