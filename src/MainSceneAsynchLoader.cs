using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainSceneAsynchLoader : MonoBehaviour
{
  [SerializeField]
  private int buildIndex;

    // Start is called before the first frame update
    void Start()
    {
      StartCoroutine(LoadScene());
    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Waits for the asynchronous load to finish while this scene keeps running frames.
    /// </summary>
    private IEnumerator LoadScene(){
      AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(buildIndex);
      while(!asyncLoad.isDone){
        yield return null;
      }
    }
}
