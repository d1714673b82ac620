/*
 * On start, puts this object and its Player component into the static fields other scripts read.
 */
using UnityEngine;

public class PlayerIdentifier : MonoBehaviour
{
  void Start()
  {
    Enemy.target = this.gameObject;
    HealthText.player = this.GetComponent<Player>();
    Overlord.player = this.GetComponent<Player>();
  }

  void Update()
  {
  }
}
