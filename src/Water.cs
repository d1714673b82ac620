/*
 * Runs water cells that spread into nearby empty cells and affect what they touch. Each registers
 * in a static list and ticks on a coroutine at random intervals. A tick fills the cell below,
 * spreads a shallow "small water" sideways when there is support, or turns small water into full
 * water where flows meet. A tick that changes nothing clears isExposed, and later ticks do no work
 * until it is set again. While something is inside the trigger, inWater flags are set on swimmers
 * and chasers, and rigidbodies get an upward push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Water : MonoBehaviour
{
  [SerializeField]
  private float density;
  public bool isExposed = true;

  private FirstPersonMovement person;

  void Start()
  {
    // The cell is added here and removed in OnDestroy.
    Water.blocks.Add(this);
    StartCoroutine(WaterSpreadRoutine());
  }

  private IEnumerator WaterSpreadRoutine(){
    while (true) {
      // Random waits of 0.25 to 1 seconds keep many cells from all ticking in the same frame.
      yield return new WaitForSeconds(Random.Range(0.25f, 1f));
      WaterTick();
    }
  }

  void OnDestroy(){
    Water.blocks.Remove(this);
  }

  void OnTriggerStay(Collider coll)
  {
    person = coll.gameObject.GetComponent<FirstPersonMovement>();
    if(person != null){
      person.inWater = true;
    }

    Rigidbody body = coll.gameObject.GetComponent<Rigidbody>();
    if(body != null){
      // Pushes up with density times 15 while the body rises slower than density.
      if (body.velocity.y < density) {
        body.AddForce(new Vector3(0, density*15, 0));
      }
    }

    ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
    if(enemy != null){
      enemy.inWater = true;
    }
  }

  private static List<Water> blocks = new List<Water>();
  void OnTriggerExit(Collider coll)
  {
    person = coll.gameObject.GetComponent<FirstPersonMovement>();
    if(person != null){
      person.inWater = false;
    }

    ChasingEnemy enemy = coll.gameObject.GetComponent<ChasingEnemy>();
    if(enemy != null){
      enemy.inWater = false;
    }
  }

  /// <summary>
  /// Only the last person seen in a trigger event is cleared here.
  /// </summary>
  void OnDisable(){
    if(person != null){
      person.inWater = false;
    }
  }

  private void WaterTick(){
    if(!isExposed)
      return;

    Block thisBlock = this.GetComponentInParent<Block>();
    if(thisBlock == null)
      return;

    // The loop runs from the end, so the cell below is tried first, then -x, -z, +x and +z, and i
    // also sets the rotation 90*i of placed small water.
    Vector3[] directions = new Vector3[] { new Vector3(0, 0, 1), new Vector3(1, 0, 0), new Vector3(0, 0, -1), new Vector3(-1, 0, 0), new Vector3(0, -1, 0)};

    for (int i = directions.Length - 1; i >= 0; i--){
      Vector3 nextDir = directions[i];
      Block advance = thisBlock.GetAdjacent(nextDir);
      // An inactive adjacent block counts as an empty cell. The first one found ends the tick even
      // if nothing is placed, so isExposed stays true and the tick tries again later.
      if(advance != null && !advance.gameObject.activeSelf){
        //block found
        if(nextDir.y == -1){
          // Water that can fall always makes a full water cell below.
          advance.Place("water");
        }
        else{

          // Small water does not spread sideways. Full water spreads when it stands on solid
          // ground that isn't water, or when the target cell has something under it other than
          // small water.
          if((thisBlock.typeName != "small water")){
            Block below = thisBlock.GetAdjacent(new Vector3(0, -1, 0));
            Block belowAdvance = advance.GetAdjacent(new Vector3(0, -1, 0));
            if (below != null && below.typeName != "water" && below.typeName != "small water" && below.gameObject.activeSelf){
              advance.Place("small water", 90 * i);
              Debug.Log("case 1");
            }
            else if(belowAdvance != null && belowAdvance.gameObject.activeSelf && belowAdvance.typeName != "small water"){
              Debug.Log("case 2");
              advance.Place("small water", 90 * i);
            }

          }
        }
        return;
      }
      if(advance != null && advance.typeName == "small water" && thisBlock.typeName != "small water"){
          // A small water block that faces another way is where flows meet, so it becomes full
          // water. The angle read back is rounded, as it can come back a little off whole degrees.
          if(Mathf.RoundToInt(advance.transform.rotation.eulerAngles.y) % 360 != 90 * i){
            Vector3 rot = advance.transform.rotation.eulerAngles;
            Debug.Log("" + rot.y + "/" + (90 * i));
            advance.Place("water");
            return;
          }
      }
      // Small water resting on small water fills the lower cell to full water.
      if (nextDir.y == -1 && advance != null && thisBlock.typeName == "small water" && advance.typeName == "small water"){
        advance.Place("water");
        return;
      }
    }
    // Reached only when no neighbour needed a change, so the cell stops spreading.
    isExposed = false;
  }
}
