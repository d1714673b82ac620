/*
 * Flies forward at a fixed speed. On its first hit by collision or trigger, it destroys itself,
 * passes any struck block to TerroristManager.Bomb with 6, and adds five points.
 */
using UnityEngine;

public class Meteor : MonoBehaviour
{
  [SerializeField]
  private float speed;
  // Start is called before the first frame update
  void Start()
  {
    deleted = false;
  }

  // Update is called once per frame
  void Update()
  {
    // Velocity is set again each frame, so gravity or bounces never change its course.
    this.GetComponent<Rigidbody>().velocity = this.transform.forward * speed;
  }

  void OnCollisionEnter(Collision coll)
  {
    Collide(coll.gameObject);
  }

  void OnTriggerEnter(Collider coll)
  {
    Collide(coll.gameObject);
  }

  private bool deleted = false;

  private void Collide(GameObject hitObj){
    // Destroy only takes effect at the end of the frame, so this flag stops a second contact in
    // the same frame from scoring or bombing again.
    if(deleted)
      return;

    Object.Destroy(this.gameObject);
    Block target = hitObj.GetComponentInParent<Block>();
    if (target != null) {
      TerroristManager.Bomb(target,6);
    }

    ScoreManager.AddScore(5);
    deleted = true;
  }
}
