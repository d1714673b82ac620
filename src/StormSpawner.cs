/*
 * At night, spawns the first prefab every rate seconds at height 50 over a random point in the
 * world square. Each one is aimed at a random point at height -50 that can lie up to 2 units past
 * the edges.
 */
using UnityEngine;

public class StormSpawner : MonoBehaviour
{
  [SerializeField]
  private GameObject[] thingies;
  [SerializeField]
  private float rate;

  private float delay;

  public float worldScale;
  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    delay += Time.deltaTime;

    // Delay keeps growing during the day, so the first spawn comes as soon as night begins.
    if (Overlord.IsNight()){
      if(delay > rate){
        delay = 0;
        Vector3 startPos = new Vector3(Random.Range(0f, worldScale), 50f, Random.Range(0f, worldScale));
        Vector3 targetPos = new Vector3(Random.Range(-2f, worldScale + 2), -50, Random.Range(-2f, worldScale + 2));

        Object.Instantiate(thingies[0], startPos, Quaternion.LookRotation((targetPos-startPos).normalized));
      }
    }
  }
}
