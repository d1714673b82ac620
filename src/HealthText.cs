/*
 * Shows the registered player's health as text each frame, and shows nothing until one is set.
 */
using UnityEngine;
using TMPro;

public class HealthText : MonoBehaviour
{

  TMP_Text text;
  public static Player player;

  void Start()
  {
    text = this.GetComponent<TMP_Text>();
  }

  // Update is called once per frame
  void Update()
  {
    if(player != null){
      text.text = "Health: " + player.GetHealth();
    }
  }
}
