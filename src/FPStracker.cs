/*
 * Once per second it shows the current frame's FPS and the mean of these one-per-second samples,
 * not of every frame.
 */
using UnityEngine;
using TMPro;

public class FPStracker : MonoBehaviour
{
    TMP_Text text;
    int cnt = 0;
    float totalFPS;
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    void Update(){
        timer += Time.deltaTime;
        if(timer > 1){
            totalFPS += 1/Time.deltaTime;
            cnt ++;
            text.text = "FPS: " + ((int) (1/Time.deltaTime)).ToString() + "\n Average FPS: " + ((int)(totalFPS/cnt)).ToString();    
            timer = 0;
        }
    }
}
