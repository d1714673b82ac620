/*
 * Runs a placed machine that drops its chosen item one unit above itself every spawnTime seconds
 * and adds a point for each drop. While it runs, an indicator bar grows with the elapsed time.
 * SetItem takes the player's equipped item from Miner and sets the cycle from that block's value.
 * UpdateDisp shows a fifth-scale copy of the item's mesh. The item, elapsed delay and cycle length
 * go to a JSON file named by the machine's position, and Start loads them back.
 */
using UnityEngine;
using System.IO;

public class Extracter : MonoBehaviour
{
  private GameObject generating;
  public string itemGenerating;
  public float delay;
  public float spawnTime;

  [SerializeField]
  private GameObject indicator;
  private Vector3 indicatorPosition;
  private float indicatorY;

  private string keyCode;
  private string dataPath;
  private ExtracterData data;

  [SerializeField]
  private GameObject dispLoc;

  private GameObject dispMesh;

  void Start()
  {
    data = new ExtracterData();

    delay = 0;
    itemGenerating = "empty";
    this.indicatorPosition = indicator.transform.position;
    indicatorY = indicator.transform.localScale.y;

    // The save key is built from truncated coordinates joined by underscores, so (1,23,4) and
    // (12,3,4) give "EXTR_1_23_4" and "EXTR_12_3_4".
    keyCode = "EXTR_" + ((int)this.transform.position.x) + "_" + ((int)this.transform.position.y) + "_" + ((int)this.transform.position.z);
    // Save writes into this folder, so it has to exist first; the call does nothing if it already
    // does.
    Directory.CreateDirectory(Application.persistentDataPath + "/Extracters");
    // Load builds dataPath from keyCode, and Save in Update writes to that path, so this order
    // matters.
    Load();
    UpdateDisp();
  }

  void Update()
  {
    if (itemGenerating != "empty") {
      delay += Time.deltaTime;
      // Delay resets to 0, not by subtracting spawnTime, so time past the threshold is dropped and
      // drops come every spawnTime seconds plus up to a frame.
      if(delay > spawnTime){
        delay = 0;
        Overlord.Drop(itemGenerating, this.transform.position + new Vector3(0, 1, 0));
        ScoreManager.AddScore(1);
      }
      // Height goes from 0 to the full indicatorY as delay goes from 0 to spawnTime, and the shift
      // keeps the bottom edge fixed: with indicatorY 2 at half time, height 1 and shift -1 + 0.5 =
      // -0.5 along up.
      indicator.transform.localScale = new Vector3(indicator.transform.localScale.x, indicatorY*delay/spawnTime, indicator.transform.localScale.z);
      indicator.transform.position = indicatorPosition + indicator.transform.up * ((-indicatorY/2)+(indicator.transform.localScale.y/2));

    }

    // Runs every frame, even with no item set, so the file keeps the delay as it grows.
    Save();
  }

  public void SetItem(){
    itemGenerating = Miner.GetEquippedItemName();
    generating = Miner.GetBlock(itemGenerating);
    // A block value of 3 gives a 30-second cycle, because delay counts in seconds.
    spawnTime = generating.GetComponentInChildren<BlockDetails>().value*10;
    UpdateDisp();
  }

  private void Load(){
    dataPath = Application.persistentDataPath + "/Extracters/" + keyCode;
    // With OverwriteMode set, the file is ignored, so the defaults from Start stay and the next
    // Save replaces the file.
    if(File.Exists(dataPath) && !Overlord.OverwriteMode){
      string saved = File.ReadAllText(dataPath);
      this.data = JsonUtility.FromJson<ExtracterData>(saved);

      this.itemGenerating = data.itemGenerating;
      this.delay = data.delay;
      this.spawnTime = data.spawnTime;
    }
  }

  private void Save(){
    data.itemGenerating = this.itemGenerating;
    data.delay = this.delay;
    data.spawnTime = this.spawnTime;
    string save = JsonUtility.ToJson(data);
    File.WriteAllText(dataPath, save);
  }

  private void UpdateDisp(){
    GameObject cell = Miner.GetBlock(itemGenerating);
    // When no block has that name, the current display is left as it is.
    if(cell == null)
      return;
    GameObject meshRoot = cell.GetComponentInChildren<MeshUnifier>().meshRoot;

    // The previous copy is removed before a new one is made, so only one model sits under dispLoc.
    Object.Destroy(dispMesh);
    dispMesh = Object.Instantiate(meshRoot, dispLoc.transform.position, Quaternion.identity);
    dispMesh.transform.localScale /= 5f;
    dispMesh.transform.SetParent(dispLoc.transform);


  }
}
