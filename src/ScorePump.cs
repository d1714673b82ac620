/*
 * Adds score over time: above one point a second it adds the whole part of sps each second;
 * otherwise it adds one point every 1/sps seconds, so 0.5 gives one point every 2 seconds.
 */
using UnityEngine;

public class ScorePump : MonoBehaviour
{

  [SerializeField]
  private double sps;

  private float delay = 0;

  void Start()
  {

  }

  void Update()
  {
    delay += Time.deltaTime;
    if(sps > 1){
      if(delay > 1){
        delay = 0;
        ScoreManager.AddScore((int)this.sps);
      }
    }
    else{
      if (delay > 1/sps){
        delay = 0;
        ScoreManager.AddScore(1);
      }
    }
  }
}
