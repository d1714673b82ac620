using UnityEngine;

/// <summary>
/// Counts elapsed seconds in whole steps of pace.
/// </summary>
public class SaveCaptain : MonoBehaviour
{
    private static double delay;
    public static int count = 0;
    static double pace = 1;
    // Start is called before the first frame update
    void Start()
    {
        count = 0;
    }

    // Update is called once per frame
    void Update()
    {
        delay += Time.deltaTime;
        if(delay > pace)
        {
            delay = 0;
            count ++;
        }
    }
}
