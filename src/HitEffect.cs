/*
 * Flashes the screen image to 0.2 alpha on Hit, then fades it by one alpha unit a second, so a
 * flash lasts about 0.2 seconds.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{
  UnityEngine.UI.Image img;

  void Start()
  {
    img = this.GetComponent<UnityEngine.UI.Image>();
  }

  // Update is called once per frame
  void Update()
  {
    img.color = new Color(img.color.r,img.color.g,img.color.b,img.color.a - Time.deltaTime);
  }

  public void Hit(){
    img.color = new Color(img.color.r,img.color.g,img.color.b, 0.2f);
  }
}
