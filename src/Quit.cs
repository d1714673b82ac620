/*
 * Button handler that closes the running application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
  public void QuitGame(){
    Application.Quit();
  }
}
