/*
 * Hands its TextMeshPro text to Spawner's static loadingText.
 */
using UnityEngine;
using TMPro;

public class LoadingText: MonoBehaviour
{
    TMP_Text text;
    void Start()
    {
        text = GetComponent<TMP_Text>();
        Spawner.loadingText = text;
    }

    
}
