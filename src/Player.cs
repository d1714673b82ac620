/*
 * Holds the player's health. It saves position, health and the Overlord clock as JSON on damage,
 * on falls and through periodic saves, and Start restores them unless OverwriteMode is set. Health
 * at or below zero, or a fall below minY, loads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class Player : MonoBehaviour, PeriodicSaver
{
  [SerializeField]
  private int health;
  private int maxHealth;

  public static string dataPath;

  private PlayerData data;

  [SerializeField]
  private int minY;

  [SerializeField]
  private HitEffect hitEffect;

  public int saveCount { get; set; }
  // Start is called before the first frame update
  void Start()
  {
    dataPath = Application.persistentDataPath + "/PlayerData.savedata";
    // The cap is taken from the inspector value before Load, so a lower saved health does not
    // lower it.
    maxHealth = health;

    Load();
  }

  // Update is called once per frame
  void Update()
  {
    ((PeriodicSaver)this).TrySave();
    if (health <= 0){
      SceneManager.LoadScene(1);
    }

    if (this.transform.position.y < minY){
      // Falling under minY is treated as death on the next frame, and saved as Damage saves.
      this.health = -1;
      Save();
    }
  }

  public void Damage(int damage){
    health -= damage;
    hitEffect.Hit();
    Save();
  }

  public void Heal(int amount){
    // Healing stops at maxHealth.
    health += amount;
    if(health > maxHealth){
      health = maxHealth;
    }
  }

  public int GetHealth(){
    return health;
  }

  public void Save(){
    data.position = transform.position;
    data.health = this.health;
    data.time = Overlord.GetRawTime();

    string save = JsonUtility.ToJson(data);
    File.WriteAllText(dataPath, save);
  }

  private void Load(){
    if(File.Exists(dataPath) && !Overlord.OverwriteMode){
      string saved = File.ReadAllText(dataPath);
      PlayerData data = JsonUtility.FromJson<PlayerData>(saved);

      // The CharacterController is turned off during the move, because an enabled controller can
      // override a position set directly on the transform.
      this.GetComponent<CharacterController>().enabled = false;
      this.transform.position = data.position;
      this.GetComponent<CharacterController>().enabled = true;

      this.health = data.health;
      Overlord.SetRawTime(data.time);

      this.data = data;
    }
    else{
      data = new PlayerData();
    }
  }
}
