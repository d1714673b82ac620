/*
 * Handles the player's tool each frame. The scroll wheel or number keys pick the equipped slot,
 * and the held model is rebuilt to match. The left mouse button mines a block or hits an enemy, at
 * a rate set by the weapon stats. The right mouse button places the equipped block on the face
 * aimed at, and E triggers an Interactable. The static block list and instance let other code look
 * up block prefabs by name and read the equipped item name, once Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Miner : MonoBehaviour {
  /// <summary>
  /// Shared by every caller of GetBlock and filled from instanceBlocks in Start.
  /// </summary>
  private static List<GameObject> blocks;
  public List<GameObject> instanceBlocks;

  private static Miner instance;

  public LayerMask handLayer;

  private PlayerInventory inventory;

  [SerializeField]
  private GameObject equippedObjectViewer;
  private GameObject equippedObjectMeshes;
  public void Start () {
    equippedItem = "";
    blocks = instanceBlocks;
    inventory = transform.root.gameObject.GetComponentInChildren<PlayerInventory>();
    instance = this;
  }

  void awake(){
    blocks = instanceBlocks;
  }

  /// <summary>
  /// Linear search by GameObject name that returns the first match, or null when none matches.
  /// </summary>
  public static GameObject GetBlock(string name){
    foreach (GameObject b in blocks) {
      if(b.name == name){
        return b;
      }
    }
    return null;
  }

  /// <summary>
  /// Kept as a float so small scroll steps add up before the index changes: an axis value of 0.1
  /// times scrollSpeed 2 adds 0.2, so five such steps move one slot.
  /// </summary>
  private float equippedValue = 1.0f;
  private string equippedItem;

  private double itemCounter;

  [SerializeField]
  private float scrollSpeed = 2.0f;


  [SerializeField]
  private LayerMask buildLayers;

  private float timeSinceLastAttack = 0f;

  void Update () {
    // The timer keeps counting while paused, so an attack can fire at once after resuming.
    timeSinceLastAttack += Time.deltaTime;

    if (Overlord.paused)
      return;

    //cycle through items in inventory
    if(inventory.GetItemCount() == 0){
      // The string "null" means empty-handed here, and attacks and placing test for it.
      equippedItem = "null";
    }
    else {
      equippedValue += Input.GetAxisRaw("Mouse ScrollWheel") * this.scrollSpeed;
      // Scrolling wraps around: with 3 items, a value of 2.8 plus 0.4 gives 3.2, which resets to
      // 0, and a value below 0 goes to the last slot.
      if(equippedValue >= inventory.GetItemCount()){
        equippedValue = 0;
      }
      if(equippedValue < 0){
        equippedValue = inventory.GetItemCount() - 1;
      }
      // Number keys 1 to 9 set slots 0 to 8 directly, after the wrap check.
      if (Input.GetKeyDown("1")){
        equippedValue = 0;
      }
      if (Input.GetKeyDown("2")){
        equippedValue = 1;
      }
      if (Input.GetKeyDown("3")){
        equippedValue = 2;
      }
      if (Input.GetKeyDown("4")){
        equippedValue = 3;
      }
      if (Input.GetKeyDown("5")){
        equippedValue = 4;
      }
      if (Input.GetKeyDown("6")){
        equippedValue = 5;
      }
      if (Input.GetKeyDown("7")){
        equippedValue = 6;
      }
      if (Input.GetKeyDown("8")){
        equippedValue = 7;
      }
      if (Input.GetKeyDown("9")){
        equippedValue = 8;
      }

      equippedItem = inventory.GetItem((int)equippedValue);
    }
    // Runs every frame, so the held model is destroyed and built again each frame.
    SwitchEquippedItem();

    //attack/mine
    if(Input.GetMouseButton(0)){

      Vector3 attackStats;
      // Stats give damage in x and the least number of seconds between attacks in z; an empty hand
      // does 1 damage with no cooldown.
      if (equippedItem == "null") {
        attackStats = new Vector3(1, 0, 0);
      }
      else {
        GameObject b = GetBlock(equippedItem);
        attackStats = b.GetComponent<Weapon>().GetStats();
      }
      if (timeSinceLastAttack > attackStats.z) {
        timeSinceLastAttack = 0;
        equippedObjectViewer.GetComponent<HeldObject>().Attack();
        RaycastHit hit;
        // Casts 10 units straight ahead against buildLayers, counting triggers too.
        if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, buildLayers, QueryTriggerInteraction.Collide)){

          Block target = hit.transform.gameObject.GetComponentInParent<Block>();
          if (target != null) {
            // A non-empty alternate is what the player receives in place of the mined block's own
            // type. It is read before Mine hides the block and its children.
            string alternative = target.GetComponentInChildren<BlockDetails>().alternate;
            target.Mine();
            if (alternative.Length > 0){
              inventory.AddItem(alternative);
            }
            else {
              inventory.AddItem(target.typeName);
            }
          }
          else {
            // Enemy is looked up on the hit object itself, while Block is also searched in its
            // parents.
            Enemy e = hit.transform.gameObject.GetComponent<Enemy>();
            if(e != null){
              Debug.Log("take that!");
              e.PlayerDamage(attackStats.x);
            }
          }

        }
      }
    }

    //place block
    if (Input.GetMouseButtonDown(1) && equippedItem != "null"){
      RaycastHit hit;
      if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, buildLayers, QueryTriggerInteraction.Collide)){
        Block target = hit.transform.gameObject.GetComponentInParent<Block>();
        if(target != null){
          Vector3 tNorm = hit.normal;
          // Using the hit face's normal gives the cell next to the block on the side the player
          // aimed at.
          Block adj = target.GetAdjacent(tNorm);
          if(adj != null && adj.IsCellClear()){
            // The item is removed from the inventory before the block is placed in the cell.
            inventory.RemoveItem(equippedItem);

            // The direction from the new cell to the player is rounded to the nearest quarter
            // turn: 100 degrees gives (100+45)/90 = 1, so 90, and 320 gives 365/90 = 4, so 360,
            // the same as 0.
            Quaternion lookRot = Quaternion.LookRotation(this.transform.position - adj.transform.position);
            double lookAngle = lookRot.eulerAngles.y;
            int constDirection = ((int)lookAngle + 45)/90;
            constDirection *= 90;
            adj.Place(equippedItem, constDirection);
          }
        }
      }
    }

    if(Input.GetKeyDown("e")){
      RaycastHit hit;
      if (Physics.Raycast(transform.position, transform.forward, out hit, 10f, buildLayers, QueryTriggerInteraction.Collide)){
        Interactable inter = hit.transform.gameObject.GetComponentInChildren<Interactable>();
        if(inter != null){
          inter.Action.Invoke();
        }
      }
    }
  }

  /// <summary>
  /// Shows the equipped item as a quarter-scale copy of its mesh under the viewer, moving every
  /// part onto the Hand layer, and hides the viewer when empty-handed.
  /// </summary>
  void SwitchEquippedItem(){
    if(equippedItem == "null"){
      equippedObjectViewer.gameObject.SetActive(false);
    }
    else {
      equippedObjectViewer.gameObject.SetActive(true);

      // The equipped name has to match a block in the list, since the result is used without a
      // null check.
      GameObject cell = GetBlock(equippedItem);
      GameObject meshRoot = cell.GetComponentInChildren<MeshUnifier>().meshRoot;

      Object.Destroy(equippedObjectMeshes);
      equippedObjectMeshes = Object.Instantiate(meshRoot, equippedObjectViewer.transform.position, equippedObjectViewer.transform.rotation);
      equippedObjectMeshes.transform.SetParent(equippedObjectViewer.transform);
      equippedObjectMeshes.transform.localScale /= 4f;

      Transform[] trans = equippedObjectMeshes.GetComponentsInChildren<Transform>();
      foreach (Transform n in trans) {
        n.gameObject.layer = LayerMask.NameToLayer("Hand");
      }
    }
  }

  public int GetEquippedIndex(){
    return (int) equippedValue;
  }

  /// <summary>
  /// Reads the instance saved in Start; Extracter.SetItem uses it to pick its item.
  /// </summary>
  public static string GetEquippedItemName(){
    return instance.equippedItem;
  }
}
