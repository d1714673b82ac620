/*
 * Registers its GameObject as the camera Chunk uses for visibility.
 */
using UnityEngine;

public class CameraRegisteration: MonoBehaviour
{
    void Start()
    {
       Chunk.mainCamera = gameObject;
    }



}
