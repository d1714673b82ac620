/*
 * Hides the other canvases and pauses the game while this panel shows; Begin restores them,
 * resumes the game and hides the panel.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
  [SerializeField]
  private GameObject[] rivalCanvases;
    // Start is called before the first frame update
    void Start()
    {
      foreach(GameObject g in rivalCanvases){
        g.SetActive(false);
      }
      Overlord.Pause();
    }

    public void Begin()
    {
      foreach(GameObject g in rivalCanvases){
        g.SetActive(true);
      }
      Overlord.Resume();
      this.gameObject.SetActive(false);
    }
}
