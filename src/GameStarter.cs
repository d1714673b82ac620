/*
 * Menu buttons load a scene, either continuing from saved files or with OverwriteMode set so that
 * loaders ignore them. Start hides the continue button when the saved player has no health left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class GameStarter : MonoBehaviour
{
  [SerializeField]
  private int sceneIndex;
  [SerializeField]
  private GameObject continueButton;
  public void LoadLoadingScene(){
    Overlord.OverwriteMode = false;
    SceneManager.LoadScene(sceneIndex);
  }

  public void LoadLoadingSceneAndReset(){
    Overlord.OverwriteMode = true;
    SceneManager.LoadScene(sceneIndex);
  }

  public void LoadRegularScene(int buildIndex){
    SceneManager.LoadScene(buildIndex);
  }

  private void Start(){
    string savePath = Application.persistentDataPath + "/PlayerData.savedata";
    if (continueButton != null && File.Exists(savePath)) {
      string saved = File.ReadAllText(savePath);
      PlayerData data = JsonUtility.FromJson<PlayerData>(saved);

      // Player saves -1 health after a fall and can save zero or less after damage, so those saves
      // can't be continued.
      if(data != null && data.health <= 0){
        continueButton.SetActive(false);
      }
    }
  }
}
