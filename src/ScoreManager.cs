/*
 * Keeps one static score. Start loads it from score_data unless OverwriteMode is set or the file
 * is missing or doesn't parse. Every change is written straight back to the file.
 */
using System.IO;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
  private static int score;
  private static string savePath;
    void Start()
    {
      savePath = Application.persistentDataPath + "/score_data";
      int points;
      if(Overlord.OverwriteMode == false && File.Exists(savePath) && int.TryParse(File.ReadAllText(savePath), out points)){
        score = points;
      }
      else {
        // Start then writes the file, so a missing or unreadable one is replaced with 0.
        score = 0;
      }

      Save();
    }

    void Update()
    {
    }

    public static void AddScore(int number){
      score += number;
      Save();
    }

    public static int GetScore(){
      return score;
    }

    private static void Save(){
      string save = score.ToString();
      File.WriteAllText(savePath, save);
    }
}
