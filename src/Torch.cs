using UnityEngine;

public class Torch : MonoBehaviour
{
  // Start is called before the first frame update
  void Start()
  {
    this.delay = 0;
  }

  // Update is called once per frame
  void Update()
  {
    this.delay += Time.deltaTime;
    if(this.delay > wait){
      this.delay = 0;
      // Heals 1 every wait seconds while the player is within distance.
      if(Vector3.Distance(this.transform.position,Overlord.player.transform.position) <= distance){
        Overlord.player.Heal(1);
      }
    }
  }

  [SerializeField]
  private float wait = 2; //seconds
  [SerializeField]
  private float distance = 3;
  private float delay = 0;
}
