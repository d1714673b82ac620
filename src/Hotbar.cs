/*
 * Shows the equipped inventory item and up to two neighbours on each side as sprites, refreshed
 * every frame. Indexes count item types, as the inventory's GetItem does, counting out from the
 * miner's equipped index. A neighbour cell is hidden when its index falls below zero or reaches
 * the number of item types, and every cell is hidden when the inventory is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hotbar : MonoBehaviour
{
  [SerializeField]
  private Image centerCell;
  [SerializeField]
  private Image plus1;
  [SerializeField]
  private Image plus2;
  [SerializeField]
  private Image minus1;
  [SerializeField]
  private Image minus2;

  [SerializeField]
  private GameObject player;
  private PlayerInventory inventory;
  private Miner miner;

  void Start()
  {
        miner = player.GetComponentInChildren<Miner>();
        inventory = player.GetComponent<PlayerInventory>();
  }

  void Update()
  {
    if(inventory.GetItemCount() > 0){
      centerCell.enabled = true;

      int index = miner.GetEquippedIndex();
      string item = inventory.GetItem(index);
      Sprite i = inventory.GetBlockPreview(item);
      centerCell.sprite = i;
    }
    else{
      centerCell.enabled = false;
    }

    // With 4 item types and index 1 equipped, minus1 shows type 0, minus2 hides at -1, and plus1
    // and plus2 show types 2 and 3.
    if(inventory.GetItemCount() > 0){
      int index1 = miner.GetEquippedIndex()-1;
      if(index1 >= 0){
        minus1.enabled = true;

        string item = inventory.GetItem(index1);
        Sprite i = inventory.GetBlockPreview(item);
        minus1.sprite = i;
      }
      else{
        minus1.enabled = false;
      }

      int index2 = miner.GetEquippedIndex()-2;
      if(index2 >= 0){
        minus2.enabled = true;

        string item = inventory.GetItem(index2);
        Sprite i = inventory.GetBlockPreview(item);
        minus2.sprite = i;
      }
      else{
        minus2.enabled = false;
      }
      int index3 = miner.GetEquippedIndex()+1;
      if(index3 < inventory.GetItemCount()){
        plus1.enabled = true;

        string item = inventory.GetItem(index3);
        Sprite i = inventory.GetBlockPreview(item);
        plus1.sprite = i;
      }
      else{
        plus1.enabled = false;
      }
      int index4 = miner.GetEquippedIndex()+2;
      if(index4 < inventory.GetItemCount()){
        plus2.enabled = true;

        string item = inventory.GetItem(index4);
        Sprite i = inventory.GetBlockPreview(item);
        plus2.sprite = i;
      }
      else{
        plus2.enabled = false;
      }

    }
    else{
      minus1.enabled = false;
      minus2.enabled = false;
      plus1.enabled = false;
      plus2.enabled = false;
      centerCell.enabled = false;
    }
  }
}
