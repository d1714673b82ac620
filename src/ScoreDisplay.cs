/*
 * Writes the current score to its text every frame, with a line break after the label when newLine
 * is set.
 */
using UnityEngine;
using TMPro;

public class ScoreDisplay : MonoBehaviour
{
  TMP_Text text;
  public bool newLine = false;
  void Start()
  {
    text = this.GetComponent<TMP_Text>();
  }

  void Update()
  {
    if(newLine){
      text.text = "Score: \n" + ScoreManager.GetScore();
    }
    else{
        text.text = "Score: " + ScoreManager.GetScore();
    }
  }

}
