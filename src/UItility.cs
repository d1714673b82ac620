/*
 * Flips the active state of the passed GameObject.
 */
using UnityEngine;

public class UItility : MonoBehaviour
{
    public void Toggle(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }
}
