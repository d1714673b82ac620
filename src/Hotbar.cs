using UnityEngine;

/// <summary>
/// Holds no behavior.
/// </summary>
public class Hotbar : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
